/*
 * Builds a price label of the form "price currency/unit" for a product, reading the price list and
 * the configured currency from the ServiceFactory singleton on each call.
 */
using System;
using System.Globalization;
using System.Windows.Data;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common.Currency;

namespace IxteMex.Common.ValueConverters
{
    internal sealed class ProductPriceToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var product = value as IProduct;
            // Anything that is not an IProduct, including null, shows an empty label instead of
            // throwing.
            if (product == null)
                return string.Empty;
            var price = ServiceFactory.Instance.PriceList.GetPrice(product);
            // string.Format gets no provider here, so the current culture shapes the text, not the
            // culture argument.
            return string.Format("{0} {1}/{2}", Framework.Common.Currency.CurrencyHelper.CurrencySpecificMoneyRound(price, false), ServiceFactory.Instance.Config.CorporatedProps.Currency.ShortNameForGui, product.MeasuringUnit.Name);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
