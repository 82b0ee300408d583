extern alias IxteMexApiV6;
using System.Collections.Generic;
using Brarovo.Data;
using DataAPI = IxteMexApiV6::IxteMex.Api.Data;

namespace IxteMex.Api.V6.Extensions {
    internal static class UserEventSeverityExtensions {
        /// <summary>
        /// Only HIGH, MIDDLE and LOW are mapped; any other severity value makes FromApi throw
        /// KeyNotFoundException from the dictionary indexer.
        /// </summary>
        private static readonly IDictionary<DataAPI.JournalEvents.Severity, UserEventSeverity> ApiToFront =
            new Dictionary<DataAPI.JournalEvents.Severity, UserEventSeverity> {
                {DataAPI.JournalEvents.Severity.HIGH, UserEventSeverity.HIGH},
                {DataAPI.JournalEvents.Severity.MIDDLE, UserEventSeverity.MIDDLE},
                {DataAPI.JournalEvents.Severity.LOW, UserEventSeverity.LOW}
             };

        public static UserEventSeverity FromApi(this DataAPI.JournalEvents.Severity severity) => ApiToFront[severity];
    }
}
