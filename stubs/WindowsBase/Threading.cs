// Stand-in for WPF's WindowsBase (see WindowsBase.csproj): its dispatcher, a message queue per thread.
using System.Collections.Generic;
using System.Threading;

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        private static readonly Dictionary<Thread, Dispatcher> Dispatchers = new Dictionary<Thread, Dispatcher>();

        private Dispatcher(Thread thread)
        {
            Thread = thread;
        }

        public Thread Thread { get; }

        public static Dispatcher CurrentDispatcher => FromThread(Thread.CurrentThread, true);

        public static Dispatcher FromThread(Thread thread) => FromThread(thread, false);

        private static Dispatcher FromThread(Thread thread, bool create)
        {
            lock (Dispatchers)
            {
                Dispatcher dispatcher;
                if (!Dispatchers.TryGetValue(thread, out dispatcher) && create)
                    Dispatchers.Add(thread, dispatcher = new Dispatcher(thread));
                return dispatcher;
            }
        }

        public bool CheckAccess() => Thread == Thread.CurrentThread;

        public void VerifyAccess()
        {
            if (!CheckAccess())
                throw new InvalidOperationException("The calling thread cannot access this object because a different thread owns it.");
        }
    }

    public abstract class DispatcherObject
    {
        protected DispatcherObject()
        {
            Dispatcher = Dispatcher.CurrentDispatcher;
        }

        public Dispatcher Dispatcher { get; }

        public bool CheckAccess() => Dispatcher == null || Dispatcher.CheckAccess();

        public void VerifyAccess() => Dispatcher?.VerifyAccess();
    }
}
