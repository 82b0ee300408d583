/*
 * Measures how tall a kitchen product comment will be when laid out at a given width. Font style,
 * weight, decorations and size come from kitchen resources keyed by the comment's status. The
 * height comes from WPF FormattedText and uses the DPI of the application's main window, so a main
 * window must exist when this runs.
 */
using System;
using System.Windows;
using System.Windows.Media;
using IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen;
using IxteMex.Common.Resources;
using ThemeManager = IxteMex.Common.Ui.Resources.Theme.ThemeManager;
using IxteMex.Common.ValueConverters;
using Application = System.Windows.Application;
using TextAlignment = System.Windows.TextAlignment;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Extensions
{
    /// <summary>
    /// Class is going to be reused in KDS. Don't remove
    /// </summary>
    public static class KitchenOrderItemProductCommentModelExtensions
    {
        public static double GetCommentTextHeight(this IKitchenOrderItemProductCommentModel comment, double textWidth)
        {
            var text = comment.Comment;
            var fontFamily = ThemeManager.FontFamily_KDS_Default;
            var fontStyle = (FontStyle)GetResurce("FontStyle", comment.Status);
            var fontWeight = (FontWeight)GetResurce("FontWeight", comment.Status);

            var textDecorations = (TextDecorationCollection)GetResurce("TextDecoration", comment.Status);

            // The resource value is cast to double, written as invariant text and parsed back with
            // the invariant culture, so the current culture's decimal separator cannot affect the
            // result before it goes through View.GetHeight.
            var fontSize = View.GetHeight(double.Parse((string)ToInvariantString((double)GetResurce("FontSize", comment.Status)), System.Globalization.CultureInfo.InvariantCulture));
            var fontStretch = FontStretches.Normal;

            var typeface = new Typeface(fontFamily, fontStyle, fontWeight, fontStretch);

            // MaxTextWidth makes the text wrap at the given width, so Height grows with the number
            // of wrapped lines; with trimming off, no text is cut short.
            var format =  new FormattedText(
                text,
                System.Globalization.CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight,
                typeface,
                fontSize,
                new SolidColorBrush(Colors.Black),
                VisualTreeHelper.GetDpi(Application.Current.MainWindow).PixelsPerDip)
            {
                MaxTextWidth = textWidth,
                Trimming = TextTrimming.None,
                TextAlignment = TextAlignment.Left
            };

            format.SetTextDecorations(textDecorations);

            return format.Height;
        }

        private static object GetResurce(string propertyName, KitchenProductStatus status)
        {
            // The key is "Kds", the comment item name, an underscore, the status string and the
            // property name, e.g. a Done status with no urgency and FontSize gives "Kds" +
            // CommentItemName + "_DoneFontSize".
            return KitchenResourceManager.GetResource("Kds" + KitchenTextResource.CommentItemName + "_" + status.GetStatusString() + propertyName);
        }

        private static string ToInvariantString(object obj)
        {
            if (obj is IConvertible invariantConvertible)
            {
                return invariantConvertible.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }

            var invariantFormattable = obj as IFormattable;
            return invariantFormattable == null ? obj.ToString() : invariantFormattable.ToString(null, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
