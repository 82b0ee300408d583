using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using HarmonyLib;

namespace Brarovo.Common.HarmonyPatcher
{
    /// <summary>
    /// Runtime patches of framework code. The calendar patch makes every culture whose default
    /// calendar is not Gregorian (ar-SA with Umm al-Qura, for example) use its optional Gregorian
    /// calendar, so dates read and print the same on every terminal.
    /// </summary>
    public static class HarmonyPatcher
    {
        private const string HarmonyId = "Brarovo.Common.HarmonyPatcher.CultureCalendar";

        private static readonly object Sync = new object();

        /// <summary>
        /// Read-only formats are copied once, so repeated reads return the same instance.
        /// </summary>
        private static readonly ConditionalWeakTable<DateTimeFormatInfo, DateTimeFormatInfo> GregorianCopies = new ConditionalWeakTable<DateTimeFormatInfo, DateTimeFormatInfo>();

        private static bool calendarPatched;

        /// <summary>
        /// Patches the getters of CultureInfo.Calendar and CultureInfo.DateTimeFormat; a second
        /// call does nothing.
        /// </summary>
        public static void DoPatchingForCultureCalendar()
        {
            lock (Sync)
            {
                if (calendarPatched)
                {
                    return;
                }

                var harmony = new Harmony(HarmonyId);
                harmony.Patch(
                    AccessTools.PropertyGetter(typeof(CultureInfo), nameof(CultureInfo.Calendar)),
                    postfix: new HarmonyMethod(typeof(HarmonyPatcher), nameof(CalendarPostfix)));
                harmony.Patch(
                    AccessTools.PropertyGetter(typeof(CultureInfo), nameof(CultureInfo.DateTimeFormat)),
                    postfix: new HarmonyMethod(typeof(HarmonyPatcher), nameof(DateTimeFormatPostfix)));
                calendarPatched = true;
            }
        }

        private static void CalendarPostfix(CultureInfo __instance, ref Calendar __result)
        {
            if (__result is GregorianCalendar)
            {
                return;
            }

            __result = FindGregorian(__instance) ?? __result;
        }

        private static void DateTimeFormatPostfix(CultureInfo __instance, ref DateTimeFormatInfo __result)
        {
            if (__result == null || __result.Calendar is GregorianCalendar)
            {
                return;
            }

            var gregorian = FindGregorian(__instance);
            if (gregorian == null)
            {
                return;
            }

            if (!__result.IsReadOnly)
            {
                __result.Calendar = gregorian;
                return;
            }

            __result = GregorianCopies.GetValue(__result, format =>
            {
                var copy = (DateTimeFormatInfo)format.Clone();
                copy.Calendar = gregorian;
                return DateTimeFormatInfo.ReadOnly(copy);
            });
        }

        private static Calendar FindGregorian(CultureInfo culture)
        {
            return culture.OptionalCalendars.OfType<GregorianCalendar>().FirstOrDefault();
        }
    }
}
