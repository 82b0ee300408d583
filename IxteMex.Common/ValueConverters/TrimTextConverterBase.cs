/*
 * Splits a text at the point where it stops fitting a given width, with subclasses choosing which
 * part to return. A multi-binding supplies the string, the available width, the font size and the
 * font style. Each distinct combination of these, together with the culture, becomes a TextInfo
 * key. The instance-level cache maps that key to the subclass result, and a static cache maps it
 * to the count of leading characters that fit. That count is found by measuring FormattedText
 * widths, first as a proportional guess and then step by step.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Brarovo.Framework.Common;

namespace IxteMex.Common.ValueConverters
{
    [ValueConversion(typeof(string), typeof(string))]
    internal abstract class TrimTextConverterBase : IMultiValueConverter
    {
        protected TrimTextConverterBase()
        {
            // The cache is built around the subclass Convert, so a subclass's override is what
            // runs behind the public Convert.
            convert = new Cache<TextInfo, string>(Convert);
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // If any bound value is still unset, the whole result is unset; the casts below then
            // expect values[0..3] to be string, double, double and FontStyle.
            foreach (var val in values)
                if (ReferenceEquals(val, DependencyProperty.UnsetValue))
                    return DependencyProperty.UnsetValue;

            var str = (string)values[0];
            var actualWitdh = (double)values[1];
            var fontSize = (double)values[2];
            var fontStyle = (FontStyle)values[3];

            // Null input gives null, but empty or whitespace-only input gives an empty string, and
            // these cases never reach measurement.
            if (str == null)
                return null;
            if (str.Length == 0)
                return string.Empty;

            var trimmed = str.Trim();
            if (trimmed.Length == 0)
                return string.Empty;

            // Surrounding whitespace is trimmed before the key is built, so the measured text and
            // the subclass result both work on the trimmed string.
            return convert[new TextInfo(trimmed, actualWitdh, fontSize, Typefaces[fontStyle], culture)];
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// A composite cache key: two keys are equal only when the text, width, font size, typeface
        /// and culture all match.
        /// </summary>
        protected struct TextInfo : IEquatable<TextInfo>
        {
            private readonly string text;
            private readonly double width;
            private readonly double fontSize;
            private readonly Typeface typeface;
            private readonly CultureInfo culture;

            internal TextInfo(string text, double width, double fontSize, Typeface typeface, CultureInfo culture)
            {
                this.text = text;
                this.width = width;
                this.fontSize = fontSize;
                this.typeface = typeface;
                this.culture = culture;
            }

            internal string Text
            {
                get { return text; }
            }

            internal double Width
            {
                get { return width; }
            }

            internal double FontSize
            {
                get { return fontSize; }
            }

            internal Typeface Typeface
            {
                get { return typeface; }
            }

            internal CultureInfo Culture
            {
                get { return culture; }
            }

            #region IEquatable<TextInfo> Members

            /// <summary>
            /// Comparing widths exactly means that even a fractional change in the available width
            /// produces a new key, which is then measured again.
            /// </summary>
            public bool Equals(TextInfo other)
            {
                return text.Equals(other.text) && other.width.Equals(width) && other.fontSize.Equals(fontSize) &&
                       typeface.Equals(other.typeface) && culture.Equals(other.culture);
            }

            #endregion

            public override bool Equals(object obj)
            {
                if (obj == null) return false;
                // This is an exact type check, so only a boxed TextInfo can be equal to this key.
                if (obj.GetType() != typeof(TextInfo)) return false;
                return Equals((TextInfo)obj);
            }

            public override int GetHashCode()
            {
                // The hash is built by multiply-and-xor with 397 over the same five fields used by
                // Equals; unchecked lets the products wrap on overflow.
                unchecked
                {
                    var result = text.GetHashCode();
                    result = (result * 397) ^ width.GetHashCode();
                    result = (result * 397) ^ fontSize.GetHashCode();
                    result = (result * 397) ^ typeface.GetHashCode();
                    result = (result * 397) ^ culture.GetHashCode();
                    return result;
                }
            }

            public static bool operator ==(TextInfo left, TextInfo right)
            {
                return left.Equals(right);
            }

            public static bool operator !=(TextInfo left, TextInfo right)
            {
                return !left.Equals(right);
            }
        }

        protected abstract string Convert(TextInfo textInfo);

        /// <summary>
        /// Returns the number of leading characters of the text that fit within the width, read
        /// through the static width cache that all subclasses share.
        /// </summary>
        protected static int GetTrim(TextInfo textInfo)
        {
            return TextWidths[textInfo];
        }

        private static int GetTrimCore(TextInfo textInfo)
        {
            return GetTrimAdaptive(textInfo.Text, textInfo.Culture, textInfo.Width, textInfo.FontSize, textInfo.Typeface);
        }

        /// <summary>
        /// Starts from the full string and drops one trailing character at a time, remeasuring each
        /// time, until it fits or nothing is left; the result is the kept length, which can be 0.
        /// </summary>
        private static int GetTrimLinear(string str, CultureInfo culture, double actualWitdh, double fontSize, Typeface typeface)
        {
            var result = str.Length;
            var trimedString = str;
            double textWidth = MeasureTextSizeWidth(trimedString, culture, fontSize, typeface);
            while (textWidth > actualWitdh && result > 0)
            {
                --result;
                trimedString = trimedString.Remove(result);
                textWidth = MeasureTextSizeWidth(trimedString, culture, fontSize, typeface);
            }
            return result;
        }

        private static int GetTrimAdaptive(string str, CultureInfo culture, double actualWitdh, double fontSize, Typeface typeface)
        {
            // A width of zero or less fits no characters.
            if (actualWitdh <= 0)
                return 0;

            var textWidth = MeasureTextSizeWidth(str, culture, fontSize, typeface);
            if (textWidth <= actualWitdh)
                return str.Length;

            // Proportional first guess: with a width of 100, a text width of 250 and 20
            // characters, trim is 8.
            var trim = (int)(actualWitdh / textWidth * str.Length);

            var trimedString = str.Substring(0, trim);
            textWidth = MeasureTextSizeWidth(trimedString, culture, fontSize, typeface);
            // If the guessed prefix is already too wide, the search continues linearly downward
            // from one character fewer. The prefix here is never empty at this point, because an
            // empty prefix measures 0, which cannot exceed a positive width.
            if (textWidth > actualWitdh)
                return GetTrimLinear(trimedString.Remove(trimedString.Length - 1), culture, actualWitdh, fontSize, typeface);

            // Otherwise the prefix is grown one character at a time until it overflows. The full
            // string is known to be too wide, so the loop stops at str.Length at the latest.
            do
            {
                ++trim;
                textWidth = MeasureTextSizeWidth(str.Substring(0, trim), culture, fontSize, typeface);
            } while (textWidth <= actualWitdh);

            // The last length that still fit is one less than the length that first overflowed.
            return trim - 1;
        }

        private static double MeasureTextSizeWidth(string text, CultureInfo culture, double fontSize, Typeface typeface)
        {
            var ft = new FormattedText(text, culture, FlowDirection.LeftToRight,
                                                            typeface, fontSize, BlackBrush);
            return ft.Width;
        }

        /// <summary>
        /// Typefaces are built once per font style, always with the Segoe UI Semilight family,
        /// SemiBold weight and normal stretch, so the bound font family and weight play no part in
        /// measuring.
        /// </summary>
        private static readonly Cache<FontStyle, Typeface> Typefaces = new Cache<FontStyle, Typeface>(
            fontStyle =>
            new Typeface(
                new FontFamily("Segoe UI Semilight"),
                fontStyle,
                FontWeights.SemiBold,
                FontStretches.Normal));

        /// <summary>
        /// This cache is static, so measured fit counts are shared across all converter instances
        /// and subclasses.
        /// </summary>
        private static readonly Cache<TextInfo, int> TextWidths = new Cache<TextInfo, int>(GetTrimCore);

        private static readonly SolidColorBrush BlackBrush = Brushes.Black;

        private readonly Cache<TextInfo, string> convert;
    }
}
