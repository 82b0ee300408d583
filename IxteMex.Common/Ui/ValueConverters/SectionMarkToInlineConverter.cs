/*
 * Builds a WPF Span that shows a restaurant section mark's text in the mark's font family, size,
 * color and style. The point size goes through FontSizeConverter into device-independent units,
 * and strikeout is set as a decoration on the outer span. Italic, bold and underline each wrap the
 * text in one more nested inline.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using Brarovo.CashServer.Services.Data;
using Brarovo.Common;
using Brarovo.Common.Ui.Helpers;
using IxteMex.Common.Extensions;
using Brarovo.Framework.Model.Common.DataContracts;

namespace IxteMex.Common.Ui.ValueConverters
{
    /// <summary>
    /// Конвертер из IRestaurantSectionMark в Inline.
    /// </summary>
    [ValueConversion(typeof(XmlFont), typeof(Inline))]
    internal sealed class SectionMarkToInlineConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var markXmlDto = value as IRestaurantSectionMark;
            // Any value that is not an IRestaurantSectionMark, null included, yields null, so no
            // inline is produced.
            if (markXmlDto == null)
                return null;

            // The size string gets a pt suffix so FontSizeConverter converts points to WPF units;
            // 12 pt becomes 16, since one point is 4/3 of a unit.
            var span = new Span
            {
                FontFamily = new FontFamily(markXmlDto.Font.FontFamily),
                Foreground = new SolidColorBrush(markXmlDto.Color.ToSystemColor().ToWPFColor()),
                FontSize = (double) new FontSizeConverter().ConvertFromString($@"{markXmlDto.Font.Size} pt"),
                FontStretch = FontStretches.Expanded
            };
            // Style is a flag set, and each flag is tested on its own so several can combine.
            if ((markXmlDto.Font.Style & XmlFontStyle.Strikeout) > 0)
                span.TextDecorations.Add(TextDecorations.Strikethrough);

            // sum tracks the innermost inline; each applied style adds a child under it and
            // becomes the new innermost, e.g. italic plus bold gives Span > Italic > Bold > text.
            var sum = span;
            if ((markXmlDto.Font.Style & XmlFontStyle.Italic) > 0)
            {
                Italic italic = new Italic();
                sum.Inlines.Add(italic);
                sum = italic;
            }
            if ((markXmlDto.Font.Style & XmlFontStyle.Bold) > 0)
            {
                Bold bold = new Bold();
                sum.Inlines.Add(bold);
                sum = bold;
            }
            if ((markXmlDto.Font.Style & XmlFontStyle.Underlined) > 0)
            {
                Underline underline = new Underline();
                sum.Inlines.Add(underline);
                sum = underline;
            }

            // The text goes into the innermost inline, but the outer span is returned so that its
            // font, color and decorations apply to everything inside.
            sum.Inlines.Add(markXmlDto.Text);

            return span;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
