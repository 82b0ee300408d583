/*
 * Applies a culture to localization resources and threads, and maps the configured culture to a
 * locale name.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;

using Brarovo.Common;
using Brarovo.Data;
using Brarovo.Framework.Localization;
using Brarovo.Framework.Properties;

namespace Brarovo.CashServer.Services.Helpers
{
	public static class CultureHelper
	{
		public static void UpdateCulture(CultureInfo culture)
		{
			if (culture == null)
			{
				throw new ArgumentNullException(nameof(culture));
			}

			// ar-SA is swapped for the Gregorian Arabic culture before anything is set, so every
			// setting below gets the substitute.
			if (culture.Name == "ar-SA")
			{
				culture = new GregorianArabicCulture();
			}

			Localizer.Culture = culture;
			Thread.CurrentThread.CurrentUICulture = culture;
			Thread.CurrentThread.CurrentCulture = culture;
			// The default thread cultures also reach threads started after this call, which the
			// current-thread settings above do not.
			CultureInfo.DefaultThreadCurrentUICulture = culture;
			CultureInfo.DefaultThreadCurrentCulture = culture;
			CurrencyResources.Culture = culture;
		}

		public static string GetCurrentLanguageName()
		{
			var currentCultureInfo = ServiceFactory.Instance.Config.CashServerConfig.LocalizationCultureInfo;
			// SingleOrDefault throws if two locales share the culture name. With no match, the
			// RU_RU name is returned.
			BrarovoLocale brarovoLocale = BrarovoLocale.VALUES.SingleOrDefault(locale => locale.CultureName == currentCultureInfo.Name);
			return brarovoLocale == null ? BrarovoLocale.RU_RU.Name : brarovoLocale.Name;
		}
	}
}
