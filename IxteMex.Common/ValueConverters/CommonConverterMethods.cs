/*
 * Turns a date into a localized Today, Yesterday or Tomorrow label relative to a given day, with
 * useParens choosing the parenthesized resource variant.
 */
using System;
using Brarovo.Common;
using IxteMex.Common.MVCFramework.ModelInterfaces.TimeManagement;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common;
using Brarovo.CashServer.Services;


namespace IxteMex.Common.ValueConverters
{
	/// <summary>
	/// Общие методы для конвертера даты для маленького календаря под комбобоксом
	/// </summary>
	internal static class CommonConverterMethods
	{
		public static string GetDateDescription(DateTime dateTime, DateTime today, bool useParens)
		{
			// Times are dropped on both sides, so 23:59 yesterday still counts as Yesterday.
			today = today.Date;

		    if (dateTime.Date == today)
		    {
		        return useParens ? CommonUILocalResources.TodayParen : CommonUILocalResources.Today;
		    }
		    if (dateTime.Date == today.AddDays(-1))
		    {
		        return useParens ? CommonUILocalResources.YesterdayParen : CommonUILocalResources.Yesterday;
		    }
		    if (dateTime.Date == today.AddDays(1))
		    {
		        return useParens ? CommonUILocalResources.TomorrowParen : CommonUILocalResources.Tomorrow;
		    }
		
            // Any other day, e.g. two days ahead, returns null rather than a label.
            return null;
		}

	}


}
