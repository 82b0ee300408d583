/*
 * A WPF resource dictionary that, outside design mode, asks ThemeManager for the value of each
 * key. It keeps the values in one static cache that every instance shares, and ResetCache empties
 * that cache.
 */
using System.Collections.Generic;
using System.Windows;

namespace IxteMex.Common.Ui.Resources.Theme
{
    /// <summary>
    /// Interaction logic for ThemeResourceDictionary.xaml
    /// </summary>
    public sealed partial class ThemeResourceDictionary : ResourceDictionary
    {
        public ThemeResourceDictionary()
        {
        }

        protected override void OnGettingValue(object key, ref object value, out bool canCache)
        {
            if (ThemeManager.IsInDesignModeStatic)
            {
                base.OnGettingValue(key, ref value, out canCache);
                return;
            }

            // Hits in this cache report canCache as false, so WPF looks up the key here again each
            // time.
            canCache = false;

            if (Cache.TryGetValue(key, out value)) return;

            // Keys must be strings, or the cast throws.
            value = ThemeManager.GetResourceValue((string)key, out canCache);
            // Values that ThemeManager marks as not cacheable are kept in the local cache.
            // Cacheable ones are left to WPF's own caching.
            if (!canCache)
            {
                Cache.Add(key, value);
            }
        }

        private static readonly Dictionary<object, object> Cache = new Dictionary<object, object>();

        public static void ResetCache() => Cache.Clear();
    }
}
