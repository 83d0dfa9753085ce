// Stands in for MvvmCross's commands.
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace MvvmCross.Commands
{
    public interface IMvxCommand : ICommand
    {
        void Execute();
    }

    public abstract class MvxCommandBase : IMvxCommand
    {
        /// <summary>
        /// CanExecute always gives true and handlers added to CanExecuteChanged are dropped in this
        /// stub, unlike MvvmCross, whose commands can take a can-execute function and raise this
        /// event.
        /// </summary>
        public event EventHandler CanExecuteChanged { add { } remove { } }
        public bool CanExecute(object parameter) => true;
        public void Execute() => Execute(null);
        public void Execute(object parameter) => Run(parameter);

        protected abstract void Run(object parameter);
    }

    public class MvxCommand : MvxCommandBase
    {
        private readonly Action _execute;
        public MvxCommand(Action execute) { _execute = execute; }
        protected override void Run(object parameter) => _execute();
    }

    public class MvxCommand<T> : MvxCommandBase
    {
        private readonly Action<T> _execute;
        public MvxCommand(Action<T> execute) { _execute = execute; }
        public void Execute(T parameter) => Execute((object)parameter);
        protected override void Run(object parameter) => _execute((T)parameter);
    }

    public class MvxAsyncCommand : MvxCommandBase
    {
        private readonly Func<Task> _execute;
        public MvxAsyncCommand(Func<Task> execute) { _execute = execute; }
        protected override async void Run(object parameter)
        {
            try { await _execute(); }
            catch (Exception e) { Console.WriteLine(e); }
        }
    }

    public class MvxAsyncCommand<T> : MvxCommandBase
    {
        private readonly Func<T, Task> _execute;
        public MvxAsyncCommand(Func<T, Task> execute) { _execute = execute; }
        protected override async void Run(object parameter)
        {
            try { await _execute((T)parameter); }
            catch (Exception e) { Console.WriteLine(e); }
        }
    }
}
