using System;
using System.Windows.Input;

namespace SELNEVO.DiffUI.Core.Commands
{
    /// <summary>
    /// A command that always can execute and runs the given action.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action _execute;

        /// <summary>
        /// Never raised, since CanExecute is always true. Execute ignores its parameter.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        public RelayCommand(Action execute)
        {
            _execute = execute;
        }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => _execute();
    }
}
