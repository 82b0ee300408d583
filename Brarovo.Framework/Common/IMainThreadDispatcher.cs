using System;
using System.Reactive.Concurrency;
using System.Threading.Tasks;

namespace Brarovo.Framework.Common
{
    /// <summary>Runs work on the main (UI) thread of the process.</summary>
    public interface IMainThreadDispatcher
    {
        IScheduler MainThreadScheduler { get; }

        /// <summary>Binds the dispatcher to the calling thread, which becomes the main thread.</summary>
        void CaptureMainThreadContext();

        bool CheckAccess();

        /// <summary>Throws when called from another thread than the main one.</summary>
        void VerifyAccess();

        /// <summary>Queues the action on the main thread and returns at once.</summary>
        void ExecuteAsync(Action action);

        /// <summary>Runs the action on the main thread and waits for it.</summary>
        void Execute(Action action);

        TResult Execute<TResult>(Func<TResult> func);

        /// <summary>Runs the work off the main thread while the main thread keeps pumping its messages.</summary>
        TResult ExecuteWithMessagePumping<TResult>(Func<TResult> func);

        void ExecuteWithMessagePumping(Action action);

        void ExecuteWithMessagePumping(Task task);

        Task<TResult> ExecuteWithMessagePumping<TResult>(Task<TResult> task);

        /// <summary>Makes a fault of the task be thrown on the main thread.</summary>
        void RethrowExceptionToMainThread(Task task);
    }
}
