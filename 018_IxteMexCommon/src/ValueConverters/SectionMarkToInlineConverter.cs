/*
 * Turns a restaurant section mark into a styled WPF inline for display. The outer span takes font
 * family, colour and size from the mark. Style flags are applied by nesting Italic, Bold and
 * Underline elements, each new one becoming the container for the next, and the mark's text goes
 * into the innermost. Anything that is not a section mark gives null, and conversion runs one way
 * only.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;

using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.Common;

namespace IxteMex.Common.ValueConverters
{
    [ValueConversion(typeof(XmlFont), typeof(Inline))]
    internal sealed class SectionMarkToInlineConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The as-cast makes a null or foreign value produce null rather than an exception.
            var sectionMark = value as IRestaurantSectionMark;
            if (sectionMark==null)
            {
                return null;
            }
            // The size goes through FontSizeConverter with a "pt" suffix, so points become
            // device-independent units: 12 becomes "12 pt", which is 16 units.
            var span = new Span
                       {
                           FontFamily = new FontFamily(sectionMark.Font.FontFamily),
                           Foreground = new SolidColorBrush(sectionMark.Color),
                           FontSize = (double)new FontSizeConverter().ConvertFromString(string.Format("{0} pt", sectionMark.Font.Size)),
                           FontStretch = FontStretches.Expanded
                       };
            //Font attributes
            Span currentSpan = span;
            // Strikeout is a decoration on the outer span rather than a nested element, so it
            // covers the whole text.
            if ((sectionMark.Font.Style & XmlFontStyle.Strikeout) > 0)
            {
                currentSpan.TextDecorations.Add(TextDecorations.Strikethrough);
            }
            if ((sectionMark.Font.Style & XmlFontStyle.Italic) > 0)
            {
                // Each flag nests inside the previous one: Italic plus Bold gives Span, then
                // Italic, then Bold, then the text.
                var italic = new Italic();
                currentSpan.Inlines.Add(italic);
                currentSpan = italic;
            }
            if ((sectionMark.Font.Style & XmlFontStyle.Bold) > 0)
            {
                var bold = new Bold();
                currentSpan.Inlines.Add(bold);
                currentSpan = bold;
            }
            if ((sectionMark.Font.Style & XmlFontStyle.Underlined) > 0)
            {
                var underline = new Underline();
                currentSpan.Inlines.Add(underline);
                currentSpan = underline;
            }
            // The text goes into the innermost element so it inherits every style, while the outer
            // span is the one returned.
            currentSpan.Inlines.Add(sectionMark.Text);
            return span;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
