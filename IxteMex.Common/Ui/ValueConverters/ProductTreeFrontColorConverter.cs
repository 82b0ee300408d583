#region

using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using ThemeManager = IxteMex.Common.Ui.Resources.Theme.ThemeManager;
using IxteMex.Common.Ui.StandartComponents.Interfaces.MTree;

#endregion

namespace IxteMex.Common.Ui.ValueConverters
{
    /// <summary>
    /// Конвертер цвета текста элемента дерева.
    /// </summary>
    [ValueConversion(typeof(IProductTreeNodeModel), typeof(Brush))]
    internal sealed class ProductTreeFrontColorConverter : IValueConverter
    {
        #region Implementation of IValueConverter

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a tree node model; a null value or any other type throws at the
            // cast or the property read.
            var model = (IProductTreeNodeModel) value;
            // A colour set on the node always wins over the theme default.
            if (model.FrontColor != null)
            {
                return model.FrontColor;
            }
            // Products take the block foreground and other nodes the page-item foreground,
            // matching the background converter's split.
            return model is IProductModel
                ? ThemeManager.Block_Normal_Foreground
                : ThemeManager.PageItem_Normal_Foreground;
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
