/*
 * Narrows a courier search model to external couriers for a binding. Any other value passes
 * through unchanged.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Brarovo.Framework.Common.Search;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search;

namespace IxteMex.Common.Ui.ValueConverters
{
    internal class ExternalCourierServiceFilterConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returning the input unchanged lets the converter sit on bindings whose source is not
            // yet a search model.
            if (!(value is IStringSearchModel<Brarovo.CashServer.Services.Data.ICourier, CourierSearchModel> searchModel))
            {
                return value;
            }
            // The query is deferred, so it reads SourceItems only when the target enumerates it.
            // Each match gets a score delegate that returns 0, which gives every courier equal
            // rank.
            return
                from courier in searchModel.SourceItems
                where courier.IsExternalCourier
                select new CourierSearchModel(
                    new SearchMatches<Brarovo.CashServer.Services.Data.ICourier>(courier),
                    _ => 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
