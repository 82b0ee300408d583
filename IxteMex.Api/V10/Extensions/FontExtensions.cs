/*
 * Builds an API Font from an XmlFont's family, size and style; a null font throws
 * NullReferenceException.
 */
using Brarovo.Common;
using IxteMex.Api.Data.View;

namespace IxteMex.Api.V10.Extensions
{
    internal static class FontExtensions
    {
        public static Font ToApiFont(this XmlFont font)
        {
            return new Font(font.FontFamily, font.Size, font.Style);
        }
    }
}
