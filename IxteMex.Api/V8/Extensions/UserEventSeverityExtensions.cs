extern alias IxteMexApiV8;
using System.Collections.Generic;
using Brarovo.Data;
using FrontApi = IxteMexApiV8::IxteMex.Api.Data.JournalEvents.Severity;

namespace IxteMex.Api.V8.Extensions
{
    /// <summary>
    /// Методы-расширения для <see cref="UserEventSeverity"/>.
    /// </summary>
    internal static class UserEventSeverityExtensions
    {
        /// <summary>
        /// Конвертировать серьёзность события из публичного API в серверную серьёзность.
        /// </summary>
        /// <param name="severity">Серьёзность.</param>
        /// <returns>Серверная версия серьёзности.</returns>
        public static UserEventSeverity FromApi(this FrontApi severity)
        {
            // The mapping runs only from the API to the server. A severity missing from the table
            // throws KeyNotFoundException.
            return ApiToFront[severity];
        }

        /// <summary>
        /// Add an entry when the API adds a severity level, or callers using the new level will
        /// fail.
        /// </summary>
        private static readonly IReadOnlyDictionary<FrontApi, UserEventSeverity> ApiToFront =
            new Dictionary<FrontApi, UserEventSeverity>
                {
                    { FrontApi.High, UserEventSeverity.HIGH },
                    { FrontApi.Middle, UserEventSeverity.MIDDLE },
                    { FrontApi.Low, UserEventSeverity.LOW },
                };
    }
}
