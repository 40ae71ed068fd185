using System.Windows;

namespace SelvaRen.UI.Services
{
    /// <summary>
    /// Tells the user of each error or success in a message box.
    /// </summary>
    public class NotificationService : INotificationService
    {
        public void ShowError(string title, string message) =>
            MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Error);

        public void ShowSuccess(string title, string message) =>
            MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Information);
    }
}
