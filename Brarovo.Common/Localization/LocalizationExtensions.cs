using Brarovo.Data.Properties;

namespace Brarovo.Common.Localization
{
    /// <summary>
    /// Texts of resource ids in the application's language, read from the resources of
    /// Brarovo.Data (<see cref="Resources"/>). An id the resources do not hold stands for itself.
    /// </summary>
    public static class LocalizationExtensions
    {
        public static string GetLocalName(this ILocalizableName name)
        {
            return name.NameResId.GetLocalResourceOrDefault();
        }

        /// <summary>
        /// The text of the resource id (e.g. "EventType_" + an event type), or the id itself.
        /// </summary>
        public static string GetLocalName(this string resourceId)
        {
            return resourceId.GetLocalResourceOrDefault();
        }

        public static string GetLocalShortName(this ILocalizableShortName name)
        {
            return name.ShortNameResId.GetLocalResourceOrDefault();
        }

        /// <summary>
        /// The text of <paramref name="resourceId"/>, or the id itself when the resources hold no
        /// text for it; null stays null.
        /// </summary>
        public static string GetLocalResourceOrDefault(this string resourceId)
        {
            if (resourceId == null)
            {
                return null;
            }
            return Resources.GetString(resourceId) ?? resourceId;
        }
    }
}
