/*
 * Runs work on the calling thread and sends progress messages to an observer only when that thread
 * is the main one. There, the work runs while the dispatcher keeps pumping messages.
 */
using System;
using System.Reactive;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;

namespace Brarovo.CashServer.Services.Helpers
{
    public sealed class ServiceBackgroundRunner : IBackgroundRunner
    {
        public static readonly Action<string> NullAction = null;
        public static readonly Action<string> SilentAction = _ => { };
        /// <summary>
        /// These static fields must keep their order: the constructor rejects null, and
        /// EmptyObserver would still be null for Silent if it were declared after it.
        /// </summary>
        private static readonly IObserver<string> EmptyObserver = Observer.Create(SilentAction);
        public static readonly IBackgroundRunner Silent = new ServiceBackgroundRunner(EmptyObserver);
        private static IMainThreadDispatcher MainThreadDispatcher => DiHelper.Container.Resolve<IMainThreadDispatcher>();
        private const bool IsBackground = true;
        private readonly IObserver<string> messages;

        private ServiceBackgroundRunner(IObserver<string> messages)
        {
            if (messages == null) throw new ArgumentNullException(nameof(messages));

            this.messages = messages;
        }

        public void Run(Action<Action<string>, bool> action, string message)
        {
            // The action overload wraps itself as a function returning Unit, so both overloads
            // share one path.
            Run<Unit>((s, b) =>
            {
                action.Invoke(s.OnNext, b);
                return Unit.Default;
            }, message);
        }

        public T Run<T>(Func<IObserver<string>, bool, T> func, string message)
        {
            if (func == null) throw new ArgumentNullException(nameof(func));

            // Off the main thread the message is not shown and func receives EmptyObserver, so its
            // progress messages are dropped.
            if (MainThreadDispatcher.CheckAccess())
            {
                messages.OnNext(message);
                return MainThreadDispatcher.ExecuteWithMessagePumping(() => func.Invoke(messages, IsBackground));
            }

            return func.Invoke(EmptyObserver, IsBackground);
        }

        public static IBackgroundRunner From(Action<string> changeProgressBarMessage)
        {
            // A null callback returns the shared Silent instance instead of a new runner.
            return changeProgressBarMessage == null ? Silent : new ServiceBackgroundRunner(Observer.Create(changeProgressBarMessage));
        }
    }
}
