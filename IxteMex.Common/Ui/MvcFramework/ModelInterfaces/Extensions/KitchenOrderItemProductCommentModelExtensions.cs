/*
 * Measures the pixel height that a kitchen comment's text takes when wrapped to a given width. It
 * uses the font style, weight, decorations and size that the theme resources assign to that
 * comment's status. Resource keys are built from a fixed prefix, the comment item name, the status
 * string and the property name. The text is then laid out with WPF FormattedText at the main
 * window's DPI.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using IxteMex.Common.Ui.Resources;
using IxteMex.Common.Ui.Resources.Theme;
using IxteMex.Common.Ui.ValueConverters;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions
{
    public static class KitchenOrderItemProductCommentModelExtensions
    {
        public static double GetCommentTextHeight(this IKitchenOrderItemProductCommentModel comment, double textWidth)
        {
            var text = comment.Comment;
            var fontFamily = ThemeManager.FontFamily_KDS_Default;
            var fontStyle = (FontStyle)GetResurce("FontStyle", comment.Status);
            var fontWeight = (FontWeight)GetResurce("FontWeight", comment.Status);
            var textDecorations = (TextDecorationCollection)GetResurce("TextDecoration", comment.Status);
            // The themed font size is written as an invariant string and parsed back to a double
            // before View.GetHeight scales it. GetResurce returns object, so a resource that is
            // not a double throws on the cast.
            var fontSize = View.GetHeight(double.Parse(ToInvariantString(
                                                                (double)GetResurce("FontSize", comment.Status)), CultureInfo.InvariantCulture));
            var fontStretch = FontStretches.Normal;
            var typeface = new Typeface(fontFamily, fontStyle, fontWeight, fontStretch);
            // Reads the DPI from Application.Current.MainWindow, so the main window must exist.
            // MaxTextWidth makes the text wrap, so Height covers every line.
            var formattedText = new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                                                  typeface, fontSize, new SolidColorBrush(Colors.Black), VisualTreeHelper.GetDpi(Application.Current.MainWindow).PixelsPerDip)
                                {
                                    MaxTextWidth = textWidth,
                                    Trimming = TextTrimming.None,
                                    TextAlignment = TextAlignment.Left
                                };
            formattedText.SetTextDecorations(textDecorations);
            return formattedText.Height;
        }

        private static object GetResurce(string propertyName, KitchenProductStatus status)
        {
            return KitchenResourceManager.GetResource("Kds"
                + KitchenTextResource.CommentItemName + "_"
                + status.GetStatusString()
                + propertyName);
        }

        private static string ToInvariantString(object obj)
        {
            var convertible = obj as IConvertible;
            if (convertible != null)
            {
                return  convertible.ToString(CultureInfo.InvariantCulture);
            }

            var formattible = obj as IFormattable;
            return formattible != null
                ? formattible.ToString(null, CultureInfo.InvariantCulture)
                : obj.ToString();
        }
    }
}
