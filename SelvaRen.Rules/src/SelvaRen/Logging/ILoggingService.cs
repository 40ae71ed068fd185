/*
 * Writes one diagnostic message; LoggingService appends it under a lock shared by all its
 * instances.
 */
namespace SelvaRen.Logging
{
    public interface ILoggingService
    {
        void LogDiagnostics(string message);
    }
}
