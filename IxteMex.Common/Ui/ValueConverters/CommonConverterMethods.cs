/*
 * Gives a relative-day word (today, yesterday or tomorrow) for a date, either plain or in its
 * parenthesised resource variant, and null for any other day.
 */
using System;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.Ui.ValueConverters
{
    internal static class CommonConverterMethods
    {
        public static string GetDateDescription(DateTime dateTime, DateTime today, bool useParens)
        {
            // Both arguments are cut to their date part, so any two times on the same day match,
            // while 23:59 yesterday still counts as yesterday.
            var date = dateTime.Date;
            today = today.Date;

            if (useParens)
            {
                if (date == today)
                    return CommonUILocalResources.TodayParen;
                if (date == today.AddDays(-1))
                    return CommonUILocalResources.YesterdayParen;
                if (date == today.AddDays(1))
                    return CommonUILocalResources.TomorrowParen;
            }
            else
            {
                if (date == today)
                    return CommonUILocalResources.Today;
                if (date == today.AddDays(-1))
                    return CommonUILocalResources.Yesterday;
                if (date == today.AddDays(1))
                    return CommonUILocalResources.Tomorrow;
            }

            // Dates more than one day away from today give null, and callers must supply their own
            // text for them.
            return null;
        }
    }
}
