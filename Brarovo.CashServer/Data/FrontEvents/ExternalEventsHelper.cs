/*
 * Starts an external-source event whose event type is picked by severity from a fixed table. The
 * sender and the caller's own event type become attributes, the optional date goes to the builder,
 * and the builder is returned unsaved.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.Data;

namespace Brarovo.CashServer.Data.FrontEvents
{
    public static class ExternalEventsHelper
    {
        internal static IUserEventBuilder CreateExternalEvent(string sender, UserEventSeverity severity, string eventType, DateTime? date = default(DateTime?)) =>
            new UserEventBuilder(SeverityToEventType[severity], date)
                .SetAttribute("externalEventSender", sender)
                .SetAttribute("externalEventType", eventType);

        /// <summary>
        /// Only these three severities are mapped; any other value makes the lookup in
        /// CreateExternalEvent throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<UserEventSeverity, string> SeverityToEventType =
            new Dictionary<UserEventSeverity, string>
            {
                {UserEventSeverity.HIGH, "externalHighSeverityEvent"},
                {UserEventSeverity.MIDDLE, "externalMiddleSeverityEvent"},
                {UserEventSeverity.LOW, "externalLowSeverityEvent"},
            };
    }
}
