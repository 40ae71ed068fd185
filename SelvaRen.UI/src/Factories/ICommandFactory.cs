using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace SelvaRen.UI.Factories
{
    /// <summary>
    /// Makes the commands of the view models; a null canExecute means always enabled.
    /// </summary>
    public interface ICommandFactory
    {
        ICommand CreateCommand(Action execute);

        ICommand CreateCommand(Action execute, Func<bool> canExecute);

        ICommand CreateAsyncCommand(Func<Task> execute, Func<bool> canExecute);

        ICommand CreateAsyncCommand<T>(Func<T, Task> execute, Predicate<T> canExecute);
    }
}
