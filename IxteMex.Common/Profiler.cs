/*
 * Times named operations and writes the elapsed milliseconds to the log. Start begins a stopwatch.
 * Pause suspends it until the returned handle is disposed. Cancel discards the run, and Dispose
 * logs it once, so the returned IProfiler fits a using block around the timed work.
 */
using System;
using System.Diagnostics;
using System.Reactive.Disposables;
using System.Threading;
using log4net;
using Brarovo.Framework.Common;

namespace IxteMex.Common
{
    public static class Profiler
    {
        private static readonly ILog Log = LogFactory.Instance.GetLogger(typeof(Profiler));

        public static readonly IProfiler Empty = new DummyProfiler();

        public static IProfiler Start(string operation, string comment = null, bool logIfTraceLevelEnabled = false)
        {
            if (operation == null) throw new ArgumentNullException("operation");
            if (string.IsNullOrWhiteSpace(operation)) throw new ArgumentOutOfRangeException("operation", "operation must be nonempty string");

            if (!logIfTraceLevelEnabled)
            {
                return new RealProfiler(operation, comment);
            }

            // With logIfTraceLevelEnabled set, timing happens only when Trace is enabled;
            // otherwise the no-op Empty profiler is returned. The result itself is always written
            // at Debug level.
            return !Log.Logger.IsEnabledFor(log4net.Core.Level.Trace)
                       ? Empty
                       : new RealProfiler(operation, comment);
        }

        private static void ProcessProfilingResults(string operation, string comment, long elapsedMilliseconds)
        {
            // Writes a tab-separated line: a 250 ms run of operation Load with no comment logs
            // 250, a tab, Load and a trailing tab.
            Log.Debug($"{elapsedMilliseconds}\t{operation}\t{comment}");
        }

        private sealed class RealProfiler : IProfiler
        {
            private volatile Stopwatch stopwatch;
            private readonly string operation;
            private readonly string comment;

            internal RealProfiler(string operation, string comment)
            {
                this.operation = operation;
                this.comment = comment;
                stopwatch = Stopwatch.StartNew();
            }

            public void Cancel()
            {
                stopwatch = null;
            }

            public IDisposable Pause()
            {
                 // Reads the field once, so a Cancel or Dispose on another thread can't null it
                 // between the check and Stop. The paused profiler resumes when the returned
                 // handle is disposed.
                 var sw = stopwatch;

                if (sw == null)
                {
                    return Disposable.Empty;
                }

                sw.Stop();
                return Disposable.Create(() => sw.Start());
            }

            public void Dispose()
            {
                 // Exchange makes only the first Dispose log. Later calls, or any call after
                 // Cancel, find null and do nothing.
                 var sw = Interlocked.Exchange(ref stopwatch, null);

                if (sw != null)
                {
                    ProcessProfilingResults(operation, comment, sw.ElapsedMilliseconds);
                }
            }
        }

        private sealed class DummyProfiler : IProfiler
        {
            public void Dispose()
            {
            }
            public void Cancel()
            {
            }
            public IDisposable Pause()
            {
                return Disposable.Empty;
            }
        }
    }
}
