/*
 * Formats the sum of a prepayment item for display. When the item's type and currency include an
 * additional currency, the text comes from the shared format resource with the additional-currency
 * sum first and the item sum second. Otherwise only the item sum is shown. The value is cast
 * directly, so it must be an IPrepayItemModel.
 */
#region

using System;
using System.Globalization;
using System.Windows.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Prepay;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Attributes.JetBrains;
using IxteMex.Localization.Resources;

#endregion

namespace IxteMex.Common.Ui.ValueConverters
{
	/// <summary>
	/// Converter для суммы <see cref="IPrepayItemModel"/>.
	/// </summary>
	[ValueConversion(typeof(IPrepayItemModel), typeof(string))]
	internal sealed class PrepayItemToMoneyConverter : IValueConverter
	{
		#region Implementation of IValueConverter

		public object Convert(
			[NotNull] object value,
			[NotNull] Type targetType,
			[NotNull] object parameter,
			[NotNull] CultureInfo culture)
		{
			var prepayItemModel = (IPrepayItemModel)value;

			// When no additional currency is set, the null-conditional leaves this null, which
			// selects the single-sum branch.
			var prepaymentCorporatedCurrency = prepayItemModel.TypeAndCurrency.AdditionalCurrency?.ConvertTo();
			return prepaymentCorporatedCurrency == null 
				? prepayItemModel.Sum.MoneyToString() 
				: string.Format(PaymentPageLocalResources.AdditionalAndCurrentCurrencySumFormat,
						prepayItemModel.AdditionalCurrencySum.MoneyToString(prepaymentCorporatedCurrency),
						prepayItemModel.Sum.MoneyToString());
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		#endregion
	}
}
