/*
 * Converts printer XML into a list of receipt lines for WPF binding, each with its text and an
 * on-screen font size. The converter's static setup builds a three-font virtual tape pack and
 * rescales two of its widths from measured screen text widths, so the tape wraps text the way the
 * screen fonts would. Convert prints the node on a per-converter tape, formats it, and maps each
 * resulting element to a GlyphLine. The size is 12, 16 or 20, chosen by which font id the
 * element's name matches.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using log4net;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Print.Tags;
using Brarovo.Framework.Common.Print.VirtualTape;
using Brarovo.Framework.Common.Print.VirtualTape.Fonts;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.Ui.ComplexControls.Receipt
{
    public sealed class GlyphLine
    {
        public static readonly FontFamily GlyphFontFamily;

        /// <summary>
        /// Текст строки чека
        /// </summary>
        public string Value { get; private set; }

        /// <summary>
        /// Размер шрифта строки
        /// </summary>
        public int FontSize { get; private set; }

        static GlyphLine()
        {
            GlyphFontFamily = new FontFamily(ReportLocalResources.FontFamilyName);
            var typeface = new Typeface(GlyphFontFamily,
                FontStyles.Normal,
                FontWeights.Normal,
                FontStretches.Normal);
            GlyphTypeface glyphTypeface;
            // An exception thrown here makes the first use of GlyphLine fail with a
            // TypeInitializationException.
            if (!typeface.TryGetGlyphTypeface(out glyphTypeface))
                throw new Exception("Font not found");
        }

        public GlyphLine(string value, int fontSize)
        {
            Value = value;
            FontSize = fontSize;
        }
    }

    /// <summary>
    /// Конвертер принтерного xml в строки чека
    /// </summary>
    [ValueConversion(typeof(System.Xml.XmlNode), typeof(ObservableCollectionEx<GlyphLine>))]
    [ValueConversion(typeof(System.Xml.Linq.XNode), typeof(ObservableCollectionEx<GlyphLine>))]
    public sealed class XmlNodeToGlyphLineListConverter : IValueConverter
    {
        /// <summary>
        /// Набор шрифтов виртуальной ленты. Ширины шрифтов подбираются по соотношению ширин экранного шрифта.
        /// </summary>
        public static readonly FontPack FontPack;

        private static ILog Log { get { return LogFactory.Instance.GetLogger<XmlNodeToGlyphLineListConverter>(); } }

        static XmlNodeToGlyphLineListConverter()
        {
            // Font0 keeps width 50 as the reference; 37 and 30 remain the widths of Font1 and
            // Font2 if the measurement below fails.
            FontPack = new FontPack(
                new Font { Width = 50 },
                new Font { Width = 37 },
                new Font { Width = 30 })
                           { BarCode = new BarCodeFont(), Logo = new LogoFont() };

            try
            {
                // Measure widths of screen fonts
                var screenFontSizes = new[]
                {
                    MeasureStringWidth(12),
                    MeasureStringWidth(16),
                    MeasureStringWidth(20)
                };

                // Width scales inversely with the measured run: 600 at size 12 and 800 at size 16
                // gives 600/800*50 = 37.5, truncated to 37.
                FontPack.Font1.Width = (int)(screenFontSizes[0] / screenFontSizes[1] * 50f);
                FontPack.Font2.Width = (int)(screenFontSizes[0] / screenFontSizes[2] * 50f);
            }
            catch (Exception exc)
            {
                Log.Warn("Failed to measure screen font pack widths.", exc);
            }
        }

        /// <summary>
        /// Returns the width of 100 'w' characters in the receipt font at the given em size; the
        /// 1x1 bitmap serves only as a graphics context.
        /// </summary>
        private static float MeasureStringWidth(int width)
        {
            using (var bitmap = new System.Drawing.Bitmap(1, 1))
            using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
            using (var font = new System.Drawing.Font(ReportLocalResources.FontFamilyName, width))
            {
                var testString = new string('w', 100);
                var measurement = graphics.MeasureString(testString, font);
                var width1 = measurement.Width;
                return width1;
            }
        }

        /// <summary>
        /// Each converter instance owns one tape, which every Convert call reuses.
        /// </summary>
        private readonly ITape WorkTape = new Tape(FontPack, CharWidthProviderFactory.Monospace, true);

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var node = value as System.Xml.Linq.XNode;
            var glyphLines = new ObservableCollectionEx<GlyphLine>();
            // Anything that is not an XNode, including null, yields an empty collection.
            if (node == null)
                return glyphLines;
            WorkTape.Print(node, TagSets.Full);
            glyphLines.AddRange(WorkTape.Format().Elements().Select(GetGlyphLine));
            return glyphLines;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException("Cannot convert back");
        }

        /// <summary>
        /// Текущий размер шрифта
        /// </summary>
        private int CurrentFontSize = 12;
        /// <summary>
        /// CurrentFontSize is instance state: an element matching none of the three font ids
        /// inherits the previous line's size, even one from an earlier Convert call.
        /// </summary>
        private GlyphLine GetGlyphLine(System.Xml.Linq.XElement line)
        {
            var fontPack = WorkTape.Fonts;
            if (line.Name.LocalName == fontPack.Font0.Id)
                CurrentFontSize = 12;
            else if (line.Name.LocalName == fontPack.Font1.Id)
                CurrentFontSize = 16;
            else if (line.Name.LocalName == fontPack.Font2.Id)
                CurrentFontSize = 20;
            return new GlyphLine(line.Value, CurrentFontSize);
        }
    }
}
