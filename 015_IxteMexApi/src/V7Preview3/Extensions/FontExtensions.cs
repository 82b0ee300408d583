/*
 * Converts an XmlFont into the API Font, passing family, size and style straight to its
 * constructor.
 */
using Brarovo.Common;
using Font = IxteMex.Api.Data.View.Font;

namespace IxteMex.Api.V7Preview3.Extensions
{
    internal static class FontExtensions
    {
        public static Font ToApiFont(this XmlFont font)
        {
            return new Font(font.FontFamily, font.Size, font.Style);
        }
    }
}
