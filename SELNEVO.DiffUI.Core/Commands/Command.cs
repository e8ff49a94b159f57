using System;
using System.Windows.Input;

namespace SELNEVO.DiffUI.Core.Commands
{
    /// <summary>
    /// A command over an execute and a can-execute delegate.
    /// </summary>
    public class Command : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Func<object, bool> _canExecute;

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Nothing raises CanExecuteChanged on its own. UpdateCanExecute must be called whenever
        /// the result of canExecute may have changed.
        /// </summary>
        public Command(Action<object> execute, Func<object, bool> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public bool CanExecute(object parameter) => _canExecute(parameter);

        public void Execute(object parameter) => _execute(parameter);

        /// <summary>
        /// Tells the bound views to query <see cref="CanExecute"/> again.
        /// </summary>
        public void UpdateCanExecute() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }
}
