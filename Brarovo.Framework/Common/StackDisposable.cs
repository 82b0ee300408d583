using System;
using System.Collections.Generic;

namespace Brarovo.Framework.Common
{
    /// <summary>
    /// Disposes what was pushed onto it in the reverse order, so a resource goes before those it was
    /// made from. A resource pushed after disposal is disposed at once.
    /// </summary>
    public sealed class StackDisposable : IDisposable
    {
        private readonly Stack<IDisposable> disposables = new Stack<IDisposable>();

        public bool IsDisposed { get; private set; }

        public void Push(IDisposable disposable)
        {
            if (disposable == null)
                throw new ArgumentNullException(nameof(disposable));
            lock (disposables)
            {
                if (!IsDisposed)
                {
                    disposables.Push(disposable);
                    return;
                }
            }
            disposable.Dispose();
        }

        public void Dispose()
        {
            IDisposable[] toDispose;
            lock (disposables)
            {
                if (IsDisposed)
                    return;
                IsDisposed = true;
                toDispose = disposables.ToArray();
                disposables.Clear();
            }
            List<Exception> errors = null;
            foreach (var disposable in toDispose)
            {
                try
                {
                    disposable.Dispose();
                }
                catch (Exception e)
                {
                    (errors ?? (errors = new List<Exception>())).Add(e);
                }
            }
            if (errors != null)
                throw new AggregateException(errors);
        }
    }
}
