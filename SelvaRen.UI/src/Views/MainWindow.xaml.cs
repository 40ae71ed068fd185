using System.Windows;
using SelvaRen.UI.Services;
using SelvaRen.UI.ViewModels.Pages;

namespace SelvaRen.UI.Views
{
    /// <summary>
    /// The add-in's window: one tab per page, each bound to its view model; the release notes are
    /// read when the window opens.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow(
            RuleSetsViewModel ruleSetsViewModel,
            CurrentQueueViewModel currentQueueViewModel,
            SettingsViewModel settingsViewModel,
            IReleaseNotesService releaseNotesService)
        {
            InitializeComponent();
            RuleSetsTab.DataContext = ruleSetsViewModel;
            CurrentQueueTab.DataContext = currentQueueViewModel;
            SettingsTab.DataContext = settingsViewModel;
            Loaded += async (_, _) =>
            {
                await ruleSetsViewModel.LoadRuleSetsAsync();
                ReleaseNotesList.ItemsSource = (await releaseNotesService.GetReleaseNotesAsync()).Releases;
            };
        }
    }
}
