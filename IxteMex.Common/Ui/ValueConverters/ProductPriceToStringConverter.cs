using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using System;
using System.Globalization;
using System.Windows.Data;
using Brarovo.Framework.Common.Currency;

namespace IxteMex.Common.Ui.ValueConverters
{
    /// <summary>
    /// Конвертер цены продукта (с единицей измерения) в строку
    /// </summary>
    internal sealed class ProductPriceToStringConverter : IValueConverter
    {
        #region Public methods

        /// <summary>
        /// Конвертирует цену продукта в строку
        /// </summary>
        /// <param name="value">Цена продукта</param>
        /// <param name="targetType">Неиспользуемый параметр</param>
        /// <param name="parameter">Неиспользуемый параметр</param>
        /// <param name="culture">Неиспользуемый параметр</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything that is not an IProduct, null included, shows as an empty string.
            var product = value as IProduct;
            if (product == null)
                return string.Empty;
            
            // The price is read through the global service factory with both extra arguments null,
            // so it is the general list price.
            var price = ServiceFactory.Instance.PriceList.GetPrice(product, null, null);

            // Gives text such as "12.50 <currency>/kg": the rounded price, the currency short name
            // and the measuring unit.
            return $"{CurrencyHelper.CurrencySpecificMoneyRound(price)} {ServiceFactory.Instance.Config.CorporatedProps.Currency.ShortNameForGui}/{product.MeasuringUnit.Name}";
        }

        #endregion Public methods

        #region Not Implemented barn

        /// <summary>
        /// Операция не поддерживается
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();

        #endregion Not Implemented barn
    }
}
