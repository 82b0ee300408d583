/*
 * Multi-binding converter base that splits a whitespace-trimmed string at the number of leading
 * characters that fit a width, as drawn in Segoe UI Semilight SemiBold at a given size and style.
 * Convert reads text, width, font size and style from the bound values and builds a TextInfo key.
 * It hands that key to the subclass's Convert through a per-instance Cache, and the subclass calls
 * GetTrim. GetTrim reads a static Cache whose factory measures with FormattedText. The measurement
 * checks the whole string first, then guesses a cut in proportion to the widths and steps one
 * character at a time from the guess.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Brarovo.Framework.Common;

namespace IxteMex.Common.Ui.ValueConverters
{
    [ValueConversion(typeof(string), typeof(string))]
    internal abstract class TrimTextConverterBase : IMultiValueConverter
    {
        /// <summary>
        /// Font family, SemiBold weight and default stretch are fixed here, so the style is the
        /// only input that varies the typeface.
        /// </summary>
        private static readonly Cache<FontStyle, Typeface> Typefaces =
            new Cache<FontStyle, Typeface>(fontStyle =>
                new Typeface(new FontFamily("Segoe UI Semilight"), fontStyle, FontWeights.SemiBold, default(FontStretch)));

        /// <summary>
        /// The fitted character count does not depend on which side a subclass keeps, so this
        /// static Cache is shared by both trim directions.
        /// </summary>
        private static readonly Cache<TextInfo, int> TextWidths =
            new Cache<TextInfo, int>(GetTrimCore);

        private static readonly SolidColorBrush BlackBrush = Brushes.Black;

        /// <summary>
        /// This is per instance because each subclass supplies its own Convert. It is assigned in
        /// the constructor because a field initializer cannot refer to an instance method.
        /// </summary>
        private readonly Cache<TextInfo, string> convert;

        #region IMultiValueConverter Members
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Any unset input, such as a binding that has not resolved yet, makes the whole result
            // unset.
            for (int i = 0; i < values.Length; i++)
                if (values[i] == DependencyProperty.UnsetValue)
                {
                    return DependencyProperty.UnsetValue;
                }

            // Bound values must come in this order: text, available width, font size, font style.
            // A wrong type in any slot makes its cast throw.
            var text = (string) values[ 0 ];
            var width = (double)values[ 1 ];
            var fontSize = (double)values[ 2 ];
            var fontStyle = (FontStyle)values[ 3 ];

            if (text == null)
            {
                return null;
            }

            if (text.Length == 0)
            {
                return string.Empty;
            }

            // Only the trimmed text is measured and split, so leading and trailing spaces never
            // reach either subclass's output.
            string trimmedText = text.Trim();
            if (trimmedText.Length == 0)
            {
                return string.Empty;
            }
            Typeface typeface = Typefaces[fontStyle];
            return this.convert[new TextInfo(trimmedText, width, fontSize, typeface, culture)];
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion

        protected TrimTextConverterBase()
        {
            convert = new Cache<TextInfo, string>(Convert);
        }

        protected abstract string Convert(TextInfo textInfo);

        /// <summary>
        /// Gives the number of leading characters of TextInfo.Text that fit TextInfo.Width, looked
        /// up through the shared width Cache.
        /// </summary>
        protected static int GetTrim(TextInfo textInfo)
        {
            return TextWidths[ textInfo ];
        }

        private static int GetTrimCore(TextInfo textInfo)
        {
            return GetTrimAdaptive(textInfo.Text, textInfo.Culture, textInfo.Width, 
                textInfo.FontSize, textInfo.Typeface);
        }

        /// <summary>
        /// Drops one trailing character at a time and re-measures until the prefix fits or is
        /// empty. It returns the prefix length, which can be 0.
        /// </summary>
        private static int GetTrimLinear(string str, CultureInfo culture,
            double actualWitdh, double fontSize, Typeface typeface)
        {
            int i = str.Length;
            string teStr = str;

            double tableWidth = MeasureTextSizeWidth(teStr, culture, fontSize, typeface);
            while (tableWidth > actualWitdh && i > 0)
            {
                --i;
                teStr = teStr.Remove(i);
                tableWidth = MeasureTextSizeWidth(teStr, culture, fontSize, typeface);
            }
            return i;
        }

        private static int GetTrimAdaptive(string str, CultureInfo culture,
            double actualWitdh, double fontSize, Typeface typeface)
        {
            // A zero or negative width means no character fits.
            if (actualWitdh <= 0)
            {
                return 0;
            }

            double tableWidth = MeasureTextSizeWidth(str, culture, fontSize, typeface);
            if (tableWidth <= actualWitdh)
            {
                //長すぎない
                return str.Length;
            }

            // This is a proportional guess: 20 characters measuring 200 in a width of 150 give i =
            // 15.
            int i = (int)(actualWitdh / tableWidth * str.Length);
            string teStr = str.Substring(0, i);
            tableWidth = MeasureTextSizeWidth(teStr, culture, fontSize, typeface);
            // When the guess is still too wide, the linear search starts one character shorter, at
            // i − 1.
            if (tableWidth > actualWitdh)
            {
                // 推定値では最長だが少し長すぎる
                return GetTrimLinear(teStr.Remove(teStr.Length - 1), culture, actualWitdh, fontSize, typeface);
            }
            
            // 推定値では最長
            do
            {
                // The prefix grows until it no longer fits, and the previous length is the answer.
                // The whole string is wider than the width, so the loop stops at i = str.Length at
                // the latest.
                ++i;
                tableWidth = MeasureTextSizeWidth(str.Substring(0, i), culture, fontSize, typeface);
            }
            while(tableWidth <= actualWitdh);
            return i - 1;
        }

        /// <summary>
        /// The brush has no effect on the measured width; it is supplied only because FormattedText
        /// needs one.
        /// </summary>
        private static double MeasureTextSizeWidth(string text, CultureInfo culture, double fontSize, Typeface typeface)
        {
            var ft = new FormattedText(text, culture, FlowDirection.LeftToRight, typeface,
                fontSize, BlackBrush);
            return ft.Width;
        }
        
        /// <summary>
        /// Cache key that bundles every input of the measurement. Value equality over its five
        /// fields lets identical layouts reuse an earlier count or result.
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

            internal string Text => text;

            internal double Width => width;

            internal double FontSize => fontSize;

            internal Typeface Typeface => typeface;

            internal CultureInfo Culture => culture;

            #region IEquatable<TextInfo> Members
            public bool Equals(TextInfo other)
            {
                // Text is compared ordinally, and width and font size are compared with
                // double.Equals, so a width that differs by any fraction is a new key.
                return this.text.Equals(other.text) && other.width.Equals(this.width) && other.fontSize.Equals(this.fontSize) && this.typeface.Equals(other.typeface) && this.culture.Equals(other.culture);
            }

            public override bool Equals(object obj)
            {
                if (ReferenceEquals(null, obj))
                {
                    return false;
                }

                // Only a boxed TextInfo can be equal; any other type returns false.
                if (obj.GetType() != typeof(TextInfo))
                {
                    return false;
                }

                return Equals((TextInfo)obj);
            }

            public override int GetHashCode()
            {
                unchecked
                {
                    // Text is never null here, because Convert returns before building a key from
                    // null text. Field hashes are mixed with multiply-by-397, and unchecked lets
                    // the products wrap instead of throwing.
                    int hashCode = this.text.GetHashCode();
                    hashCode = (hashCode * 397) ^ this.width.GetHashCode();
                    hashCode = (hashCode * 397) ^ this.fontSize.GetHashCode();
                    hashCode = (hashCode * 397) ^ this.typeface.GetHashCode();
                    hashCode = (hashCode * 397) ^ this.culture.GetHashCode();
                    return hashCode;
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
            #endregion
        }
    }
}
