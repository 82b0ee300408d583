/*
 * Converts an XmlFont into the API Font by copying its family, size and style.
 */
using Brarovo.Common;
using IxteMex.Api.Data.View;

namespace IxteMex.Api.V8Preview1.Extensions
{
    static class FontExtensions
    {
        public static Font ToApiFont(this XmlFont font)
        {
            return new Font(font.FontFamily, font.Size, font.Style);
        }
    }
}
