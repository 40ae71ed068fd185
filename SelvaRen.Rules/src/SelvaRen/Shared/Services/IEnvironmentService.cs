/*
 * User and machine facts; LoggingService builds its log path from LocalApplicationDataPath.
 */
namespace SelvaRen.Shared.Services
{
    public interface IEnvironmentService
    {
        string LocalApplicationDataPath { get; }
        string UserDomainName { get; }
        string MachineName { get; }
        string UserName { get; }
    }
}
