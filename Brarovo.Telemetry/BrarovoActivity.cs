using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Brarovo.Telemetry
{
    /// <summary>
    /// A traced operation: wraps an <see cref="Activity"/> of the "Brarovo" source. Disposing it
    /// ends the operation. Setters return the same instance so calls can be chained.
    /// </summary>
    public sealed class BrarovoActivity : IDisposable
    {
        private const string FailureReasonTag = "brarovo.failure_reason";

        private readonly Activity activity;

        private BrarovoActivity(Activity activity)
        {
            this.activity = activity;
        }

        /// <summary>
        /// Starts an operation, or returns null when no listener samples it. With
        /// <paramref name="force"/> the operation is started even then, so that its tags and
        /// failure reason are kept for the code below it.
        /// </summary>
        public static BrarovoActivity TryStartActivity(string name, bool force = false)
        {
            var activity = BrarovoTelemetry.ActivitySource.StartActivity(name);
            if (activity == null && force)
            {
                activity = new Activity(name).Start();
            }

            return activity == null ? null : new BrarovoActivity(activity);
        }

        /// <summary>
        /// Marks the operation running on this thread (if any) as failed with this reason.
        /// </summary>
        public static void SetFailureReason(string reason)
        {
            var current = Activity.Current;
            if (current == null)
            {
                return;
            }

            current.SetTag(FailureReasonTag, reason);
            current.SetStatus(ActivityStatusCode.Error, reason);
        }

        public BrarovoActivity SetTag(string key, object value)
        {
            activity.SetTag(key, value);
            return this;
        }

        public BrarovoActivity SetStatus(ActivityStatusCode code, string description = null)
        {
            activity.SetStatus(code, description);
            return this;
        }

        /// <summary>
        /// Adds an event to the operation and counts it as a metric of the same name.
        /// </summary>
        public BrarovoActivity AddMetricEvent(string name, IDictionary<string, object> tags)
        {
            activity.AddEvent(tags == null ? new ActivityEvent(name) : new ActivityEvent(name, tags: new ActivityTagsCollection(tags)));
            BrarovoMetrics.RecordWithTags(name, tags);
            return this;
        }

        public BrarovoActivity AddEvent(ActivityEvent activityEvent)
        {
            activity.AddEvent(activityEvent);
            return this;
        }

        public BrarovoActivity AddMetricEvent(string name)
        {
            return AddMetricEvent(name, null);
        }

        public BrarovoActivity AddMetricEvent(string name, string tagKey, object tagValue)
        {
            return AddMetricEvent(name, new Dictionary<string, object> { [tagKey] = tagValue });
        }

        /// <summary>
        /// Records an exception known only by its parts (e.g. reported by another process), with
        /// the usual exception event tags.
        /// </summary>
        public BrarovoActivity RecordException(string type, string message, string stackTrace)
        {
            activity.AddEvent(new ActivityEvent("exception", tags: new ActivityTagsCollection
            {
                ["exception.type"] = type,
                ["exception.message"] = message,
                ["exception.stacktrace"] = stackTrace
            }));
            return this;
        }

        public void Dispose()
        {
            activity.Dispose();
        }
    }
}
