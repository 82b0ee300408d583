/*
 * Converts a font style from XML templates into the API font style by copying four flags, Bold,
 * Italic, Underlined and Strikeout, one at a time.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using System.Drawing;
using ApiFontStyle = IxteMexApiV5::IxteMex.Api.V5.Data.View.FontStyle;

namespace IxteMex.Api.V5.Extensions
{
    /// <summary>
    /// Экстеншены для стиля шрифта из xml шаблонов
    /// </summary>
    static class FontStyleExtensions
    {
        /// <summary>
        /// Конвертирует стиль шрифта из xml шаблонов в стиль API
        /// </summary>
        public static ApiFontStyle ToApiFontStyle(this Brarovo.Common.XmlFontStyle style)
        {
            // Starting from None means a style with none of these flags yields None; any other XML
            // flags are dropped.
            var apiFontStyle = ApiFontStyle.None;
            if (style.HasFlag(Brarovo.Common.XmlFontStyle.Bold))
                apiFontStyle |= ApiFontStyle.Bold;
            if (style.HasFlag(Brarovo.Common.XmlFontStyle.Italic))
                apiFontStyle |= ApiFontStyle.Italic;
            // Underlined maps to the API's Underline flag.
            if (style.HasFlag(Brarovo.Common.XmlFontStyle.Underlined))
                apiFontStyle |= ApiFontStyle.Underline;
            if (style.HasFlag(Brarovo.Common.XmlFontStyle.Strikeout))
                apiFontStyle |= ApiFontStyle.Strikeout;

            return apiFontStyle;
        }
    }
}
