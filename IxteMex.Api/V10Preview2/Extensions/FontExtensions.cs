/*
 * Builds a V10 API font from an XML font's family, size and style. A null font throws
 * NullReferenceException on the first property read.
 */
extern alias IxteMexApiV10;
using Brarovo.Common;
using IxteMexApiV10::IxteMex.Api.Data.View;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
	internal static class FontExtensions
	{
		public static Font ToApiFont(this XmlFont font)
		{
			return new Font(font.FontFamily, font.Size, font.Style);
		}
	}
}
