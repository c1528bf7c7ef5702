using System;
using System.Windows.Input;

namespace ZentaTia.Commands
{
    /// <summary>
    /// Command that runs the given action with the command parameter; it can always execute.
    /// </summary>
    public class HandleCommand : ICommand
    {
        private readonly Action<object> _action;

        public HandleCommand(Action<object> action)
        {
            _action = action;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _action(parameter);
        }
    }
}
