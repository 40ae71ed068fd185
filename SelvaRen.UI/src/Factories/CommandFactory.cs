/*
 * Builds the view models' commands from CommunityToolkit.Mvvm relay commands, so a null canExecute
 * gives a command that is always enabled.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;

namespace SelvaRen.UI.Factories
{
    /// <summary>
    /// CommunityToolkit.Mvvm's relay commands.
    /// </summary>
    public class CommandFactory : ICommandFactory
    {
        public ICommand CreateCommand(Action execute) => new RelayCommand(execute);

        /// <summary>
        /// Branching keeps a null predicate out of the toolkit constructor, and the one-argument
        /// form is always executable.
        /// </summary>
        public ICommand CreateCommand(Action execute, Func<bool> canExecute) =>
            canExecute == null ? new RelayCommand(execute) : new RelayCommand(execute, canExecute);

        /// <summary>
        /// The toolkit's async command also reports itself disabled while its task is still
        /// running, unless concurrent runs are allowed.
        /// </summary>
        public ICommand CreateAsyncCommand(Func<Task> execute, Func<bool> canExecute) =>
            canExecute == null ? new AsyncRelayCommand(execute) : new AsyncRelayCommand(execute, canExecute);

        public ICommand CreateAsyncCommand<T>(Func<T, Task> execute, Predicate<T> canExecute) =>
            canExecute == null ? new AsyncRelayCommand<T>(execute) : new AsyncRelayCommand<T>(execute, canExecute);
    }
}
