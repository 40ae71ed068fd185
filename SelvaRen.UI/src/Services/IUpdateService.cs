/*
 * Contract for one synchronous call that checks for updates and runs them.
 */
namespace SelvaRen.UI.Services
{
    public interface IUpdateService
    {
        void CheckAndRunUpdates();
    }
}
