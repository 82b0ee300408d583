/*
 * Pick the background and foreground brushes for product tree nodes. A node's own colour is used
 * when set; otherwise the theme brush depends on whether the node is a product or another kind of
 * node.
 */
namespace IxteMex.Common.ValueConverters
{
    using System;
    using System.Windows.Data;
    using System.Windows.Media;

    using IxteMex.Common.MVCFramework.ModelInterfaces.Products;
    using ThemeManager = IxteMex.Common.Ui.Resources.Theme.ThemeManager;

    [ValueConversion(typeof(IProductTreeNodeModel), typeof(Brush))]
    internal sealed class ProductTreeBackColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var node = (IProductTreeNodeModel)value;
            // A null BackColor falls back: product nodes get the block background, other nodes the
            // general theme background. A null value throws NullReferenceException here.
            return node.BackColor ?? (node is IProductModel ? ThemeManager.Block_Normal_Background : ThemeManager.ThemeBrush_Background);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    [ValueConversion(typeof(IProductTreeNodeModel), typeof(Brush))]
    internal sealed class ProductTreeFrontColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var node = (IProductTreeNodeModel)value;
            // Same fallback rule for the text colour: block foreground for products, page item
            // foreground for other nodes.
            return node.FrontColor ?? (node is IProductModel ? ThemeManager.Block_Normal_Foreground : ThemeManager.PageItem_Normal_Foreground);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
