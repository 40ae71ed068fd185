/*
 * Autofac module for the UI layer. It registers services and factories behind their interfaces,
 * and page view models and the main window by concrete type. It also decides which of them are
 * shared.
 */
using Autofac;
using SelvaRen.Projectwise;
using SelvaRen.UI.Factories;
using SelvaRen.UI.Services;
using SelvaRen.UI.ViewModels.Pages;
using SelvaRen.UI.Views;
using Wpf.Ui;

namespace SelvaRen.UI
{
    /// <summary>
    /// The window's registrations, beside SelvaRenModule: its services, factories and page view
    /// models, the main window, and ProjectWise.
    /// </summary>
    public class SelvaRenUIModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // SingleInstance means one object per container, shared by every consumer until the
            // container is disposed.
            builder.RegisterType<ContentDialogService>().As<IContentDialogService>().SingleInstance();
            builder.RegisterType<NotificationService>().As<INotificationService>().SingleInstance();
            // Without SingleInstance, each resolve gets its own timer, so separate consumers do
            // not share Tick handlers or intervals.
            builder.RegisterType<TimerService>().As<ITimerService>();
            builder.RegisterType<CommandFactory>().As<ICommandFactory>().SingleInstance();
            builder.RegisterType<DialogViewModelFactory>().As<IDialogViewModelFactory>().SingleInstance();
            builder.RegisterType<DialogViewFactory>().As<IDialogViewFactory>().SingleInstance();
            builder.RegisterType<ReportService>().As<IReportService>().SingleInstance();
            builder.RegisterType<RuleDialogService>().As<IRuleDialogService>().SingleInstance();
            builder.RegisterType<RuleManagementService>().As<IRuleManagementService>().SingleInstance();
            builder.RegisterType<ReleaseNotesService>().As<IReleaseNotesService>().SingleInstance();
            builder.RegisterType<UpdateService>().As<IUpdateService>().SingleInstance();
            builder.RegisterType<ProjectWiseService>().As<IProjectWiseService>().SingleInstance();

            // Registered by concrete type and shared, so each page view model keeps its state for
            // the container's lifetime.
            builder.RegisterType<CurrentQueueViewModel>().SingleInstance();
            builder.RegisterType<SettingsViewModel>().SingleInstance();
            builder.RegisterType<RuleSetsViewModel>().SingleInstance();
            // Registered per dependency, so each Resolve of MainWindow builds a new window.
            builder.RegisterType<MainWindow>();
        }
    }
}
