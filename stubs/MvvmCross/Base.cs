// Stand-in for MvvmCross's main-thread dispatcher, colour converter base and binding attribute
// (MvvmCross is not served here). A console host has no UI thread: work meant for the main
// thread runs at once, on the caller's thread.
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace MvvmCross.Base
{
    public interface IMvxMainThreadAsyncDispatcher
    {
        Task ExecuteOnMainThreadAsync(Action action, bool maskExceptions = true);
    }

    public class MvxMainThreadDispatcher : IMvxMainThreadAsyncDispatcher
    {
        public Task ExecuteOnMainThreadAsync(Action action, bool maskExceptions = true)
        {
            Run(action, maskExceptions);
            return Task.CompletedTask;
        }

        /// <summary>A masked exception is dropped, as MvvmCross drops it after logging.</summary>
        public static void Run(Action action, bool maskExceptions)
        {
            try
            {
                action();
            }
            catch (Exception) when (maskExceptions)
            {
            }
        }
    }
}

namespace MvvmCross.Plugin.Color
{
    /// <summary>The binding that would call a converter is the Android UI's, not built here.</summary>
    public abstract class MvxColorValueConverter<T>
    {
        protected abstract System.Drawing.Color Convert(T value, object parameter, CultureInfo culture);
    }
}

namespace MvvmCross.Binding.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class MvxSetToNullAfterBindingAttribute : Attribute
    {
    }
}
