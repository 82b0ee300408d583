// Stand-in for WPF's WindowsBase (see WindowsBase.csproj): its dispatcher, a message queue per thread.
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace System.Windows.Threading
{
    public enum DispatcherPriority
    {
        Invalid = -1,
        Inactive = 0,
        SystemIdle = 1,
        ApplicationIdle = 2,
        ContextIdle = 3,
        Background = 4,
        Input = 5,
        Loaded = 6,
        Render = 7,
        DataBind = 8,
        Normal = 9,
        Send = 10,
    }

    public enum DispatcherOperationStatus
    {
        Pending = 0,
        Aborted = 1,
        Completed = 2,
        Executing = 3,
    }

    public delegate object DispatcherOperationCallback(object arg);

    public sealed class Dispatcher
    {
        private static readonly Dictionary<Thread, Dispatcher> Dispatchers = new Dictionary<Thread, Dispatcher>();

        // One queue per priority, Send last; Inactive work is never run.
        private readonly Queue<DispatcherOperation>[] queues = new Queue<DispatcherOperation>[(int)DispatcherPriority.Send + 1];
        internal readonly object Sync = new object();
        internal readonly HashSet<DispatcherTimer> Timers = new HashSet<DispatcherTimer>();
        private int frameDepth;
        private volatile bool hasShutdownStarted;
        private volatile bool hasShutdownFinished;

        private Dispatcher(Thread thread)
        {
            Thread = thread;
            for (var i = 0; i < queues.Length; i++)
                queues[i] = new Queue<DispatcherOperation>();
        }

        public Thread Thread { get; }

        public bool HasShutdownStarted => hasShutdownStarted;

        public bool HasShutdownFinished => hasShutdownFinished;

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

        public DispatcherOperation BeginInvoke(Delegate method, params object[] args)
            => BeginInvokeImpl(DispatcherPriority.Normal, method, args);

        public DispatcherOperation BeginInvoke(Delegate method, DispatcherPriority priority, params object[] args)
            => BeginInvokeImpl(priority, method, args);

        public DispatcherOperation BeginInvoke(DispatcherPriority priority, Delegate method)
            => BeginInvokeImpl(priority, method, null);

        public DispatcherOperation BeginInvoke(DispatcherPriority priority, Delegate method, object arg)
            => BeginInvokeImpl(priority, method, new[] { arg });

        public DispatcherOperation BeginInvoke(DispatcherPriority priority, Delegate method, object arg, params object[] args)
            => BeginInvokeImpl(priority, method, Combine(arg, args));

        public object Invoke(DispatcherPriority priority, Delegate method) => InvokeImpl(priority, method, null);

        public void Invoke(Action callback) => InvokeImpl(DispatcherPriority.Send, callback, null);

        private static object[] Combine(object arg, object[] args)
        {
            var all = new object[1 + (args?.Length ?? 0)];
            all[0] = arg;
            args?.CopyTo(all, 1);
            return all;
        }

        internal DispatcherOperation BeginInvokeImpl(DispatcherPriority priority, Delegate method, object[] args)
            => Post(priority, new DispatcherOperation(method, args));

        private DispatcherOperation Post(DispatcherPriority priority, DispatcherOperation operation)
        {
            lock (Sync)
            {
                if (hasShutdownFinished)
                    operation.Complete(DispatcherOperationStatus.Aborted);
                else if (priority != DispatcherPriority.Inactive)
                {
                    queues[(int)priority].Enqueue(operation);
                    Monitor.PulseAll(Sync);
                }
            }
            return operation;
        }

        /// <summary>
        /// Send work on the dispatcher's thread runs inline; other work on that thread waits in a
        /// nested frame behind the higher priorities; from another thread the call is posted and
        /// waited for, and its exception is thrown to the caller.
        /// </summary>
        internal object InvokeImpl(DispatcherPriority priority, Delegate method, object[] args)
        {
            if (priority == DispatcherPriority.Send && CheckAccess())
                return Call(method, args);

            var operation = Post(priority, new DispatcherOperation(method, args) { CatchError = !CheckAccess() });
            if (CheckAccess())
            {
                if (operation.Status == DispatcherOperationStatus.Pending)
                {
                    operation.Frame = new DispatcherFrame();
                    PushFrame(operation.Frame);
                }
            }
            else
            {
                operation.Wait();
                operation.Error?.Throw();
            }
            return operation.Result;
        }

        internal static object Call(Delegate method, object[] args)
        {
            var count = args?.Length ?? 0;
            if (count == 0 && method is Action action)
            {
                action();
                return null;
            }
            if (count <= 1 && method is DispatcherOperationCallback callback)
                return callback(count == 0 ? null : args[0]);
            if (count == 1 && method is SendOrPostCallback post)
            {
                post(args[0]);
                return null;
            }
            return method.DynamicInvoke(args);
        }

        public static void Run() => PushFrame(new DispatcherFrame());

        public static void PushFrame(DispatcherFrame frame)
        {
            var dispatcher = CurrentDispatcher;
            if (dispatcher.hasShutdownFinished)
                throw new InvalidOperationException("Cannot perform requested operation because the Dispatcher shut down.");

            var oldContext = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(dispatcher));
            dispatcher.frameDepth++;
            try
            {
                while (frame.Continue)
                {
                    DispatcherOperation operation;
                    lock (dispatcher.Sync)
                    {
                        operation = dispatcher.Dequeue();
                        if (operation == null)
                        {
                            if (frame.Continue)
                                Monitor.Wait(dispatcher.Sync);
                            continue;
                        }
                    }
                    operation.Invoke();
                }
            }
            finally
            {
                dispatcher.frameDepth--;
                SynchronizationContext.SetSynchronizationContext(oldContext);
                if (dispatcher.frameDepth == 0 && dispatcher.hasShutdownStarted)
                    dispatcher.FinishShutdown();
            }
        }

        private DispatcherOperation Dequeue()
        {
            for (var i = queues.Length - 1; i > (int)DispatcherPriority.Inactive; i--)
                if (queues[i].Count > 0)
                    return queues[i].Dequeue();
            return null;
        }

        internal void Wake()
        {
            lock (Sync)
                Monitor.PulseAll(Sync);
        }

        /// <summary>
        /// Runs on the dispatcher's thread: every frame ends, and the shutdown finishes when the
        /// outermost one has.
        /// </summary>
        public void InvokeShutdown()
        {
            InvokeImpl(DispatcherPriority.Send, (Action)StartShutdown, null);
        }

        private void StartShutdown()
        {
            if (hasShutdownStarted)
                return;
            hasShutdownStarted = true;
            if (frameDepth == 0)
                FinishShutdown();
            else
                Wake();
        }

        private void FinishShutdown()
        {
            if (hasShutdownFinished)
                return;
            List<DispatcherTimer> timers;
            var aborted = new List<DispatcherOperation>();
            lock (Sync)
            {
                hasShutdownFinished = true;
                DispatcherOperation operation;
                while ((operation = Dequeue()) != null)
                    aborted.Add(operation);
                timers = new List<DispatcherTimer>(Timers);
            }
            lock (Dispatchers)
                Dispatchers.Remove(Thread);
            foreach (var operation in aborted)
                operation.Complete(DispatcherOperationStatus.Aborted);
            foreach (var timer in timers)
                timer.Stop();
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

    public class DispatcherFrame : DispatcherObject
    {
        private volatile bool @continue = true;

        public DispatcherFrame()
        {
        }

        /// <summary>
        /// False also once the dispatcher shuts down. Clearing it wakes the loop.
        /// </summary>
        public bool Continue
        {
            get => @continue && !Dispatcher.HasShutdownStarted;
            set
            {
                @continue = value;
                Dispatcher.Wake();
            }
        }
    }

    public class DispatcherOperation
    {
        private readonly Delegate method;
        private readonly object[] args;
        private volatile DispatcherOperationStatus status;

        internal DispatcherOperation(Delegate method, object[] args)
        {
            this.method = method;
            this.args = args;
        }

        internal DispatcherOperationStatus Status => status;

        internal object Result { get; private set; }

        internal ExceptionDispatchInfo Error { get; private set; }

        // Set when the caller waits on another thread: the exception goes to it, not to the loop.
        internal bool CatchError { get; set; }

        // Set when the caller waits on the dispatcher's thread, in this nested frame.
        internal DispatcherFrame Frame { get; set; }

        internal void Invoke()
        {
            status = DispatcherOperationStatus.Executing;
            try
            {
                Result = Dispatcher.Call(method, args);
            }
            catch (Exception e) when (CatchError)
            {
                Error = ExceptionDispatchInfo.Capture(e);
            }
            finally
            {
                Complete(DispatcherOperationStatus.Completed);
            }
        }

        internal void Complete(DispatcherOperationStatus finalStatus)
        {
            lock (this)
            {
                status = finalStatus;
                Monitor.PulseAll(this);
            }
            if (Frame != null)
                Frame.Continue = false;
        }

        internal void Wait()
        {
            lock (this)
                while (status == DispatcherOperationStatus.Pending || status == DispatcherOperationStatus.Executing)
                    Monitor.Wait(this);
        }
    }

    public sealed class DispatcherSynchronizationContext : SynchronizationContext
    {
        private readonly Dispatcher dispatcher;
        private readonly DispatcherPriority priority;

        public DispatcherSynchronizationContext(Dispatcher dispatcher) : this(dispatcher, DispatcherPriority.Normal)
        {
        }

        public DispatcherSynchronizationContext(Dispatcher dispatcher, DispatcherPriority priority)
        {
            this.dispatcher = dispatcher ?? throw new ArgumentNullException(nameof(dispatcher));
            this.priority = priority;
        }

        public override void Post(SendOrPostCallback d, object state)
            => dispatcher.BeginInvokeImpl(priority, d, new[] { state });

        public override void Send(SendOrPostCallback d, object state)
            => dispatcher.InvokeImpl(dispatcher.CheckAccess() ? DispatcherPriority.Send : priority, d, new[] { state });

        public override SynchronizationContext CreateCopy() => new DispatcherSynchronizationContext(dispatcher, priority);
    }

    /// <summary>
    /// Each due time posts Tick to the timer's dispatcher at the timer's priority; the next
    /// interval starts as the tick runs.
    /// </summary>
    public class DispatcherTimer
    {
        private readonly Dispatcher dispatcher;
        private readonly DispatcherPriority priority;
        private readonly Timer timer;
        private TimeSpan interval;
        private bool isEnabled;

        public DispatcherTimer() : this(DispatcherPriority.Background)
        {
        }

        public DispatcherTimer(DispatcherPriority priority) : this(priority, Dispatcher.CurrentDispatcher)
        {
        }

        public DispatcherTimer(DispatcherPriority priority, Dispatcher dispatcher)
        {
            this.priority = priority;
            this.dispatcher = dispatcher ?? throw new ArgumentNullException(nameof(dispatcher));
            timer = new Timer(_ => Due());
        }

        public DispatcherTimer(TimeSpan interval, DispatcherPriority priority, EventHandler callback, Dispatcher dispatcher)
            : this(priority, dispatcher)
        {
            Interval = interval;
            Tick += callback;
            Start();
        }

        public event EventHandler Tick;

        public TimeSpan Interval
        {
            get => interval;
            set
            {
                lock (timer)
                {
                    interval = value;
                    if (isEnabled)
                        timer.Change(interval, Timeout.InfiniteTimeSpan);
                }
            }
        }

        public bool IsEnabled
        {
            get => isEnabled;
            set
            {
                if (value)
                {
                    if (!isEnabled)
                        Start();
                }
                else
                    Stop();
            }
        }

        public void Start()
        {
            // The dispatcher holds running timers, as WPF's does, so that they are not collected.
            lock (dispatcher.Sync)
                dispatcher.Timers.Add(this);
            lock (timer)
            {
                isEnabled = true;
                timer.Change(interval, Timeout.InfiniteTimeSpan);
            }
        }

        public void Stop()
        {
            lock (timer)
            {
                isEnabled = false;
                timer.Change(Timeout.Infinite, Timeout.Infinite);
            }
            lock (dispatcher.Sync)
                dispatcher.Timers.Remove(this);
        }

        private void Due()
        {
            if (isEnabled)
                dispatcher.BeginInvokeImpl(priority, (Action)Fire, null);
        }

        private void Fire()
        {
            lock (timer)
            {
                if (!isEnabled)
                    return;
                timer.Change(interval, Timeout.InfiniteTimeSpan);
            }
            Tick?.Invoke(this, EventArgs.Empty);
        }
    }
}
