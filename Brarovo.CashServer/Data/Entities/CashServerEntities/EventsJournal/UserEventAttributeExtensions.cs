using System;
using System.Linq;
using Brarovo.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.EventsJournal
{
    /// <summary>
    /// Reads the typed attributes a user event carries, as UserEventBuilder.SetAttribute stores
    /// them (numbers, integers and flags in ValueNumber, flags as 1/0). A missing attribute or an
    /// unset value gives null.
    /// </summary>
    public static class UserEventAttributeExtensions
    {
        public static string GetAttributeString(this UserEvent userEvent, string name) => Find(userEvent, name)?.ValueString;

        public static Guid? GetAttributeGuid(this UserEvent userEvent, string name) => Find(userEvent, name)?.ValueGuid;

        public static decimal? GetAttributeDecimal(this UserEvent userEvent, string name) => Find(userEvent, name)?.ValueNumber;

        public static int? GetAttributeInt(this UserEvent userEvent, string name) => (int?)Find(userEvent, name)?.ValueNumber;

        public static DateTime? GetAttributeDateTime(this UserEvent userEvent, string name) => Find(userEvent, name)?.ValueDate;

        public static bool? GetAttributeBoolean(this UserEvent userEvent, string name)
        {
            var value = Find(userEvent, name)?.ValueNumber;
            return value == null ? null : value.Value != decimal.Zero;
        }

        private static UserEventAttribute Find(UserEvent userEvent, string name)
        {
            if (userEvent == null)
                throw new ArgumentNullException(nameof(userEvent));
            return userEvent.Attributes.FirstOrDefault(attribute => attribute.Id != null && attribute.Id.Name == name);
        }
    }
}
