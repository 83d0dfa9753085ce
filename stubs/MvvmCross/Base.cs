// Stands in for MvvmCross's main-thread dispatchers, log and exception types.
using System;
using System.Threading.Tasks;

namespace MvvmCross.Exceptions
{
    public class MvxException : Exception
    {
        public MvxException(string message, Exception inner = null) : base(message, inner) { }
    }
}

namespace MvvmCross.Base
{
    public interface IMvxMainThreadDispatcher
    {
        bool RequestMainThreadAction(Action action, bool maskExceptions = true);
        bool IsOnMainThread { get; }
    }

    public interface IMvxMainThreadAsyncDispatcher
    {
        Task ExecuteOnMainThreadAsync(Action action, bool maskExceptions = true);
        Task ExecuteOnMainThreadAsync(Func<Task> action, bool maskExceptions = true);
    }

    /// <summary>
    /// Runs work on the main thread: inline when already there, else through RequestMainThreadAction.
    /// This base runs everything inline; a platform's dispatcher overrides both members.
    /// </summary>
    public class MvxMainThreadAsyncDispatcher : IMvxMainThreadDispatcher, IMvxMainThreadAsyncDispatcher
    {
        /// <summary>
        /// MvvmCross declares this member and RequestMainThreadAction abstract, so only a platform
        /// dispatcher can exist. Here the base can be used as it is and treats every caller as
        /// being on the main thread.
        /// </summary>
        public virtual bool IsOnMainThread => true;

        public virtual bool RequestMainThreadAction(Action action, bool maskExceptions = true)
        {
            Run(action, maskExceptions);
            return true;
        }

        public Task ExecuteOnMainThreadAsync(Action action, bool maskExceptions = true)
            => ExecuteOnMainThreadAsync(() => { action(); return Task.CompletedTask; }, maskExceptions);

        public Task ExecuteOnMainThreadAsync(Func<Task> action, bool maskExceptions = true)
        {
            if (IsOnMainThread) return Guard(action, maskExceptions);
            var done = new TaskCompletionSource<bool>();
            RequestMainThreadAction(async () =>
            {
                try { await Guard(action, maskExceptions); done.SetResult(true); }
                catch (Exception e) { done.SetException(e); }
            }, false);
            return done.Task;
        }

        private static async Task Guard(Func<Task> action, bool maskExceptions)
        {
            try { await action(); }
            catch (Exception e) when (maskExceptions) { Console.WriteLine(e); }
        }

        protected static void Run(Action action, bool maskExceptions)
        {
            try { action(); }
            catch (Exception e) when (maskExceptions) { Console.WriteLine(e); }
        }
    }
}

namespace MvvmCross.Logging
{
    public interface IMvxLog
    {
        void Error(string format, params object[] args);
    }

    public class MvxConsoleLog : IMvxLog
    {
        public void Error(string format, params object[] args)
            => Console.WriteLine("Error: " + string.Format(format, args));
    }
}
