// Stand-in for MvvmCross's commands (MvvmCross is not served here): sync and async, plain and
// generic, with can-execute. An async command runs once at a time unless told otherwise.
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace MvvmCross.Commands
{
    public interface IMvxCommand : ICommand
    {
        void Execute();
        bool CanExecute();
        void RaiseCanExecuteChanged();
    }

    public interface IMvxCommand<in T> : IMvxCommand
    {
        void Execute(T parameter);
    }

    public interface IMvxAsyncCommand : IMvxCommand
    {
        Task ExecuteAsync(object parameter = null);
    }

    public interface IMvxAsyncCommand<in T> : IMvxAsyncCommand, IMvxCommand<T>
    {
    }

    public abstract class MvxCommandBase : IMvxCommand
    {
        public event EventHandler CanExecuteChanged;

        public abstract bool CanExecute(object parameter);
        public abstract void Execute(object parameter);
        public void Execute() => Execute(null);
        public bool CanExecute() => CanExecute(null);
        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);

        /// <summary>A parameter of another simple type is converted, as a bound text would be.</summary>
        protected static T Cast<T>(object parameter) =>
            parameter is T value ? value
            : parameter is IConvertible && typeof(IConvertible).IsAssignableFrom(typeof(T))
                ? (T)Convert.ChangeType(parameter, typeof(T), System.Globalization.CultureInfo.InvariantCulture)
                : default;
    }

    public class MvxCommand : MvxCommandBase
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public MvxCommand(Action execute, Func<bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public override bool CanExecute(object parameter) => _canExecute?.Invoke() ?? true;

        public override void Execute(object parameter)
        {
            if (CanExecute(parameter)) _execute();
        }
    }

    public class MvxCommand<T> : MvxCommandBase, IMvxCommand<T>
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public MvxCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public override bool CanExecute(object parameter) => _canExecute?.Invoke(Cast<T>(parameter)) ?? true;

        public override void Execute(object parameter)
        {
            if (CanExecute(parameter)) _execute(Cast<T>(parameter));
        }

        public void Execute(T parameter) => Execute((object)parameter);
    }

    /// <summary>
    /// Unlike MvvmCross's async command base, this one has no IsRunning property and no Cancel
    /// method, and it hands its work no cancellation token, so a running execution can only be
    /// awaited, never stopped.
    /// </summary>
    public abstract class MvxAsyncCommandBase : MvxCommandBase, IMvxAsyncCommand
    {
        private readonly bool _allowConcurrentExecutions;
        private int _running;

        protected MvxAsyncCommandBase(bool allowConcurrentExecutions) =>
            _allowConcurrentExecutions = allowConcurrentExecutions;

        protected abstract bool CanExecuteImpl(object parameter);
        protected abstract Task ExecuteImpl(object parameter);

        public override bool CanExecute(object parameter) =>
            (_allowConcurrentExecutions || _running == 0) && CanExecuteImpl(parameter);

        public override void Execute(object parameter)
        {
            if (CanExecute(parameter)) _ = ExecuteAsync(parameter);
        }

        public async Task ExecuteAsync(object parameter = null)
        {
            if (!_allowConcurrentExecutions && _running > 0) return;
            _running++;
            RaiseCanExecuteChanged();
            try
            {
                await ExecuteImpl(parameter);
            }
            finally
            {
                _running--;
                RaiseCanExecuteChanged();
            }
        }
    }

    public class MvxAsyncCommand : MvxAsyncCommandBase
    {
        private readonly Func<Task> _execute;
        private readonly Func<bool> _canExecute;

        public MvxAsyncCommand(Func<Task> execute, Func<bool> canExecute = null, bool allowConcurrentExecutions = false)
            : base(allowConcurrentExecutions)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        protected override bool CanExecuteImpl(object parameter) => _canExecute?.Invoke() ?? true;
        protected override Task ExecuteImpl(object parameter) => _execute();
    }

    public class MvxAsyncCommand<T> : MvxAsyncCommandBase, IMvxAsyncCommand<T>
    {
        private readonly Func<T, Task> _execute;
        private readonly Func<T, bool> _canExecute;

        public MvxAsyncCommand(Func<T, Task> execute, Func<T, bool> canExecute = null, bool allowConcurrentExecutions = false)
            : base(allowConcurrentExecutions)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        protected override bool CanExecuteImpl(object parameter) => _canExecute?.Invoke(Cast<T>(parameter)) ?? true;
        protected override Task ExecuteImpl(object parameter) => _execute(Cast<T>(parameter));

        public void Execute(T parameter) => Execute((object)parameter);
    }
}
