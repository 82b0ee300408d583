using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using log4net;

namespace Brarovo.Framework.Common.Log
{
    /// <summary>
    /// Collects what is traced (System.Diagnostics.Trace) while logging is not configured yet and
    /// writes it to the log afterwards, at the level of each trace event.
    /// </summary>
    public sealed class RedirectingTraceListner : TraceListener
    {
        private readonly object sync = new object();
        private readonly List<KeyValuePair<TraceEventType, string>> deferred = new List<KeyValuePair<TraceEventType, string>>();
        private readonly StringBuilder partialLine = new StringBuilder();

        private RedirectingTraceListner()
            : base(nameof(RedirectingTraceListner))
        {
        }

        public override bool IsThreadSafe => true;

        /// <summary>
        /// Runs <paramref name="action"/> (typically the start-up code that configures logging) with
        /// the trace output collected, then writes the collected output to the log that
        /// <paramref name="getLog"/> gives, also when the action fails.
        /// </summary>
        public static void WithDeferredOutputToLog(Action action, Func<ILog> getLog)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));
            if (getLog == null)
                throw new ArgumentNullException(nameof(getLog));

            var listener = new RedirectingTraceListner();
            Trace.Listeners.Add(listener);
            try
            {
                action();
            }
            finally
            {
                Trace.Listeners.Remove(listener);
                listener.WriteTo(getLog());
                listener.Dispose();
            }
        }

        public override void Write(string message)
        {
            lock (sync)
                partialLine.Append(message);
        }

        public override void WriteLine(string message)
        {
            lock (sync)
            {
                partialLine.Append(message);
                Add(TraceEventType.Information, partialLine.ToString());
                partialLine.Clear();
            }
        }

        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string message)
        {
            if (Filter != null && !Filter.ShouldTrace(eventCache, source, eventType, id, message, null, null, null))
                return;
            lock (sync)
                Add(eventType, message);
        }

        public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string format, params object[] args)
        {
            if (Filter != null && !Filter.ShouldTrace(eventCache, source, eventType, id, format, args, null, null))
                return;
            lock (sync)
                Add(eventType, args == null || args.Length == 0 ? format : string.Format(format, args));
        }

        private void Add(TraceEventType eventType, string message) =>
            deferred.Add(new KeyValuePair<TraceEventType, string>(eventType, message ?? string.Empty));

        private void WriteTo(ILog log)
        {
            List<KeyValuePair<TraceEventType, string>> entries;
            lock (sync)
            {
                if (partialLine.Length > 0)
                {
                    Add(TraceEventType.Information, partialLine.ToString());
                    partialLine.Clear();
                }
                entries = new List<KeyValuePair<TraceEventType, string>>(deferred);
                deferred.Clear();
            }
            if (log == null)
                return;
            foreach (var entry in entries)
            {
                switch (entry.Key)
                {
                    case TraceEventType.Critical:
                        log.Fatal(entry.Value);
                        break;
                    case TraceEventType.Error:
                        log.Error(entry.Value);
                        break;
                    case TraceEventType.Warning:
                        log.Warn(entry.Value);
                        break;
                    case TraceEventType.Information:
                        log.Info(entry.Value);
                        break;
                    default:
                        log.Debug(entry.Value);
                        break;
                }
            }
        }
    }
}
