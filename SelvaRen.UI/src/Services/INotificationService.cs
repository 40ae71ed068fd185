/*
 * Contract for showing the user an error or a success, with a title and a message.
 */
namespace SelvaRen.UI.Services
{
    public interface INotificationService
    {
        void ShowError(string title, string message);

        void ShowSuccess(string title, string message);
    }
}
