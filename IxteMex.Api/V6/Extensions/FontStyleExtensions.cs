/*
 * Translates System.Drawing font style flags into the API's font style flags.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using DrawingFontStyle = System.Drawing.FontStyle;
using FontStyleApi = IxteMexApiV6::IxteMex.Api.Data.View.FontStyle;

namespace IxteMex.Api.V6.Extensions
{
    internal static class FontStyleExtensions
    {
        public static FontStyleApi ToApiFontStyle(this DrawingFontStyle style)
        {
            // Starts from Regular and ORs in each flag that is present, so styles combine. For
            // example, Bold | Italic yields Bold | Italic, and a style with none of the four flags
            // stays Regular.
            var result = FontStyleApi.Regular;
            if (style.HasFlag(DrawingFontStyle.Bold))
                result = result | FontStyleApi.Bold;
            if (style.HasFlag(DrawingFontStyle.Italic))
                result = result | FontStyleApi.Italic;
            if (style.HasFlag(DrawingFontStyle.Underline))
                result = result | FontStyleApi.Underline;
            if (style.HasFlag(DrawingFontStyle.Strikeout))
                result = result | FontStyleApi.Strikeout;
            return result;
        }
    }
}
