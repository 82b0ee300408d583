/*
 * Converts an XML font into the API font by copying its family, size and style.
 */
using Brarovo.Common;
using IxteMex.Api.Data.View;

namespace IxteMex.Api.V8Preview6.Extensions
{
	internal static class FontExtensions
	{
		public static Font ToApiFont(this XmlFont font) => new Font(font.FontFamily, font.Size, font.Style);
	}
}
