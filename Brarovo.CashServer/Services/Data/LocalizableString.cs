/*
 * Holds either a literal string or a resource id and turns it into display text only when Value is
 * read. FromValue and FromResourceId reject null, and FromLocalizableValue builds one or the other
 * from a server LocalizableValue. A null LocalizableValue gives the default struct, whose payload
 * is null and IsResourceId false, so its Value is an empty string.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data
{
    public struct LocalizableString
    {
        public bool IsResourceId { get; }

        /// <summary>
        /// Значение или ID ресурса.
        /// </summary>
        public string ValueOrResourceId { get; }

        /// <summary>
        /// Фактическое значение.
        /// </summary>
        public string Value
        {
            // The resource id is resolved on every read rather than at construction. For a plain
            // value, the null-coalescing covers the default struct, whose payload is null.
            get { return IsResourceId ? ValueOrResourceId.GetLocalResourceOrDefault() : (ValueOrResourceId ?? String.Empty); }
        }

        private LocalizableString(string valueOrResourceId, bool isResourceId)
        {
            ValueOrResourceId = valueOrResourceId;
            IsResourceId = isResourceId;
        }

        public static LocalizableString FromValue(string value)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            return new LocalizableString(value, false);
        }

        public static LocalizableString FromResourceId(string resourceId)
        {
            if (resourceId == null)
                throw new ArgumentNullException("resourceId");

            return new LocalizableString(resourceId, true);
        }

        public static LocalizableString FromLocalizableValue(LocalizableValue localizableValue)
        {
            if (localizableValue == null)
                return new LocalizableString();

            LocalizableValue.EffectiveValue effectiveValue = localizableValue.GetEffectiveValue();
            // A non-null effective ResourceId takes priority. Otherwise the effective Value goes
            // to FromValue, which throws if that value is null as well.
            return effectiveValue.ResourceId == null ? FromValue(effectiveValue.Value) : FromResourceId(effectiveValue.ResourceId);
        }
    }
}
