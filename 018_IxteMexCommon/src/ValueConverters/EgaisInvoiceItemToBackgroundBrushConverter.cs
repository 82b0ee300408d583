/*
 * Picks a background brush for an incoming invoice line from a two-value multi-binding by
 * comparing the item's actual amount with its stated amount. The first value must be a decimal,
 * but only the item model in the second value is read. Items with nothing counted and nothing
 * expected get no brush, and so does beer with no box marks and nothing counted.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

using IxteMex.Common.MVCFramework.ModelInterfaces.Egais;
using ThemeManager = IxteMex.Common.Ui.Resources.Theme.ThemeManager;

namespace IxteMex.Common.ValueConverters
{
    internal sealed class EgaisInvoiceItemToBackgroundBrushConverter : IMultiValueConverter
    {
        public object Convert(object[] values,
                              Type targetType,
                              object parameter,
                              CultureInfo culture)
        {
            // Any other shape of input yields UnsetValue, so the binding uses its fallback instead
            // of failing at the cast below.
            if (values.Length != 2 || !(values[0] is decimal) || !(values[1] is IEgaisIncomingInvoiceItemInfoModel))
            {
                return DependencyProperty.UnsetValue;
            }

            var productModel = (IEgaisIncomingInvoiceItemInfoModel)values[1];
            
            // Returning null here leaves the background empty; without this check, equal zero
            // amounts would get the notify brush below.
            if (productModel.ActualAmount == 0 && productModel.Amount == 0)
            {
                return null;
            }

            if (productModel.IsBeer && productModel.SourceItem.MarksByBox.IsEmpty() && productModel.ActualAmount == 0)
            {
                return null;
            }


            // For example, actual 5 against stated 5 gives the notify brush, while 3 or 6 against
            // 5 gives the warn brush.
            return productModel.ActualAmount == productModel.Amount ? ThemeManager.Message_Notify_Background
                                                                    : ThemeManager.Message_Warn_Background;
        }

        public object[] ConvertBack(object value,
                                    Type[] targetTypes,
                                    object parameter,
                                    CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
