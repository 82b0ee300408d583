/*
 * Invokes each supplied delegate directly, handing it the message observer and background flag
 * fixed at construction.
 */
using System;

namespace Brarovo.CashServer.Services.Helpers
{
    public sealed class BackgroundRunnerWrapper : IBackgroundRunner
    {
        public BackgroundRunnerWrapper(IObserver<String> messages, Boolean isBackground)
        {
            this.messages = messages;
            this.isBackground = isBackground;
        }

        public void Run(Action<Action<String>, Boolean> action, String message)
        {
            // OnNext is passed as a delegate, so each string the action reports goes straight to
            // the observer.
            action(messages.OnNext, isBackground);
        }

        public T Run<T>(Func<IObserver<String>, Boolean, T> func, String message)
        {
            return func(messages, isBackground);
        }

        private readonly IObserver<String> messages;
        private readonly Boolean isBackground;
    }
}
