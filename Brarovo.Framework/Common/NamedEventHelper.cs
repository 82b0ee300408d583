using System;
using System.IO;
using System.Threading;

namespace Brarovo.Framework.Common
{
    /// <summary>Events named across the processes of the machine (one process signals that it started, another waits).</summary>
    public static class NamedEventHelper
    {
        /// <summary>
        /// The named event, made unsignalled when no process has it yet. With <paramref name="instantSet"/>
        /// a signal is taken instantly: it releases one waiter and the event resets itself; without it
        /// the event stays signalled until reset. Off Windows (Mono keeps a named event inside its
        /// process) the signal is a file named after the event in the temp folder.
        /// </summary>
        public static EventWaitHandle OpenExistingOrCreateNew(string name, bool instantSet = false)
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return new FileSignalledEvent(name, instantSet);
            if (EventWaitHandle.TryOpenExisting(name, out var existing))
                return existing;
            return new EventWaitHandle(false, instantSet ? EventResetMode.AutoReset : EventResetMode.ManualReset, name);
        }

        /// <summary>
        /// Set (not virtual) signals this process's handle; a background thread passes each signal on
        /// as the file, which WaitOne in any process waits for. Closing a handle that did not signal
        /// removes a signal left from before.
        /// </summary>
        private sealed class FileSignalledEvent : EventWaitHandle
        {
            private static readonly TimeSpan PollInterval = TimeSpan.FromMilliseconds(50);
            private readonly string path;
            private readonly bool autoReset;
            private readonly Thread passer;
            private volatile bool signalled;
            private volatile bool closed;

            public FileSignalledEvent(string name, bool autoReset) : base(false, EventResetMode.AutoReset)
            {
                path = Path.Combine(Path.GetTempPath(), name + ".event");
                this.autoReset = autoReset;
                passer = new Thread(PassSignals) { IsBackground = true };
                passer.Start();
            }

            private void PassSignals()
            {
                while (!closed)
                    PassSignal(PollInterval);
            }

            private void PassSignal(TimeSpan wait)
            {
                if (!base.WaitOne(wait))
                    return;
                File.WriteAllText(path, string.Empty);
                signalled = true;
            }

            public override bool WaitOne(TimeSpan timeout)
            {
                var deadline = DateTime.UtcNow + timeout;
                while (!File.Exists(path))
                {
                    if (DateTime.UtcNow >= deadline)
                        return false;
                    Thread.Sleep(PollInterval);
                }
                if (autoReset)
                    File.Delete(path);
                return true;
            }

            protected override void Dispose(bool explicitDisposing)
            {
                if (!closed)
                {
                    closed = true;
                    passer.Join();
                    PassSignal(TimeSpan.Zero);
                    if (!signalled)
                        File.Delete(path);
                }
                base.Dispose(explicitDisposing);
            }
        }
    }
}
