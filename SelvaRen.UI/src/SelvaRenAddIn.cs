/*
 * MicroStation add-in entry point. Run builds an Autofac container from two modules, runs the
 * update check, and then shows the main window. Unloading releases ProjectWise before it disposes
 * the container.
 */
using Autofac;
using Bentley.MstnPlatformNET;
using SelvaRen.Projectwise;
using SelvaRen.Rules;
using SelvaRen.UI.Services;
using SelvaRen.UI.Views;

namespace SelvaRen.UI
{
    /// <summary>
    /// The add-in MicroStation loads: Run builds the container, runs the updater check and shows
    /// the window; unloading cleans up ProjectWise.
    /// </summary>
    [AddIn(MdlTaskID = "SelvaRen")]
    public sealed class SelvaRenAddIn : AddIn
    {
        /// <summary>
        /// Stays null until Run builds it, hence the null-conditional calls on unload.
        /// </summary>
        private IContainer _container;

        private SelvaRenAddIn(nint mdlDesc) : base(mdlDesc)
        {
        }

        protected override int Run(string[] commandLine)
        {
            var builder = new ContainerBuilder();
            builder.RegisterModule<SelvaRenModule>();
            builder.RegisterModule<SelvaRenUIModule>();
            _container = builder.Build();

            // The update check is a synchronous call, so the window appears only after it returns.
            _container.Resolve<IUpdateService>().CheckAndRunUpdates();
            _container.Resolve<MainWindow>().Show();
            return 0;
        }

        protected override void OnUnloading(UnloadingEventArgs eventArgs)
        {
            // Cleanup is resolved before Dispose because a disposed container can no longer
            // resolve services.
            _container?.Resolve<IProjectWiseService>().Cleanup();
            _container?.Dispose();
            base.OnUnloading(eventArgs);
        }
    }
}
