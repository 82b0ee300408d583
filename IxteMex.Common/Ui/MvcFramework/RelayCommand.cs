/*
 * Wraps delegates as WPF ICommand objects: the typed form passes the command parameter to its
 * delegates as T, and the untyped form ignores the parameter. Both forward CanExecuteChanged to
 * CommandManager.RequerySuggested, so WPF decides when to query CanExecute again and the command
 * never raises the event itself.
 */
using System;
using System.Windows.Input;

namespace IxteMex.Common.Ui.MvcFramework
{
    public sealed class RelayCommand<T> : ICommand
    {
        private readonly Action<T> execute;
        private readonly Func<T, bool> canExecute;
        public RelayCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public bool CanExecute(object parameter)
        {
            if (canExecute == null)
            {
                return true;
            }
            // A parameter that is not a T, including null, makes the command unavailable when a
            // predicate exists; e.g. RelayCommand<int> given the string "5" returns false.
            if (parameter is T val)
            {
                return canExecute(val);
            }
            return false;
        }

        public void Execute(object parameter)
        {
            // Checking again here means a direct Execute call also respects the predicate and
            // silently does nothing when it fails.
            if (!CanExecute(parameter))
            {
                return;
            }
            execute((T)parameter);
        }
    }

    public sealed class RelayCommand : ICommand
    {
        private readonly Action execute;
        private readonly Func<bool> canExecute;
        public RelayCommand(Action execute, Func<bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public bool CanExecute(object parameter)
        {
            // The parameter is ignored, and without a predicate the command is always available.
            return canExecute == null || canExecute();
        }

        public void Execute(object parameter)
        {
            if (!CanExecute(parameter))
            {
                return;
            }
            execute();
        }
    }
}
