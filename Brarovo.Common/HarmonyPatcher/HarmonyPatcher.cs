using System;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using HarmonyLib;

namespace Brarovo.Common.HarmonyPatcher
{
    /// <summary>
    /// Runtime patches of framework code. The calendar patch makes every culture whose default
    /// calendar is not Gregorian (ar-SA with Umm al-Qura, for example) use its optional Gregorian
    /// calendar, so dates read and print the same on every terminal. A culture that has no
    /// Gregorian calendar among its optional ones (ar-SA under Mono) keeps its own.
    /// </summary>
    public static class HarmonyPatcher
    {
        private const string HarmonyId = "Brarovo.Common.HarmonyPatcher.CultureCalendar";

        private static readonly object Sync = new object();

        /// <summary>
        /// The calendar each culture reports once patched, found once per culture (the getter is
        /// called often).
        /// </summary>
        private static readonly ConditionalWeakTable<CultureInfo, Calendar> CultureCalendars = new ConditionalWeakTable<CultureInfo, Calendar>();

        /// <summary>
        /// Read-only formats are copied once, so repeated reads return the same instance.
        /// </summary>
        private static readonly ConditionalWeakTable<DateTimeFormatInfo, DateTimeFormatInfo> GregorianCopies = new ConditionalWeakTable<DateTimeFormatInfo, DateTimeFormatInfo>();

        private static bool calendarPatched;

        /// <summary>
        /// Set while a postfix looks up calendars: that lookup reads the patched getters again
        /// (CultureInfo.OptionalCalendars reads Calendar on Mono), and those reads get the
        /// framework's own value.
        /// </summary>
        [ThreadStatic]
        private static bool inPostfix;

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
            if (inPostfix || __result is GregorianCalendar)
            {
                return;
            }

            var original = __result;
            inPostfix = true;
            try
            {
                __result = CultureCalendars.GetValue(__instance, culture => FindGregorian(culture) ?? original);
            }
            finally
            {
                inPostfix = false;
            }
        }

        private static void DateTimeFormatPostfix(CultureInfo __instance, ref DateTimeFormatInfo __result)
        {
            if (inPostfix || __result == null || __result.Calendar is GregorianCalendar)
            {
                return;
            }

            inPostfix = true;
            try
            {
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
            finally
            {
                inPostfix = false;
            }
        }

        /// <summary>
        /// A read-only culture gets a read-only calendar, as the framework's own getter gives.
        /// </summary>
        private static Calendar FindGregorian(CultureInfo culture)
        {
            var gregorian = culture.OptionalCalendars.OfType<GregorianCalendar>().FirstOrDefault();
            return gregorian != null && culture.IsReadOnly ? Calendar.ReadOnly(gregorian) : gregorian;
        }
    }
}
