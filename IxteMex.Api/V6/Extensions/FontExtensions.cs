/*
 * Builds an API font from a stored XmlFont, keeping family and size and translating its style
 * flags.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using Brarovo.Common;
using FontApi = IxteMexApiV6::IxteMex.Api.Data.View.Font;

namespace IxteMex.Api.V6.Extensions
{
    internal static class FontExtensions
    {
        public static FontApi ToApiFont(this XmlFont font)
        {
            // The stored style is cast to System.Drawing.FontStyle so FontStyleExtensions can
            // translate it flag by flag.
            var style = FontStyleExtensions.ToApiFontStyle((System.Drawing.FontStyle)font.Style);
            return new FontApi(fontFamily: font.FontFamily, emSize: font.Size, style: style);
        }   
    }
}
