/*
 * Builds an API Font from an XmlFont's family and size, casting its style numerically to the API
 * FontStyle.
 */
extern alias IxteMexApiV7;
using Brarovo.Common;
using IxteMexApiV7::IxteMex.Api.Data.View;

namespace IxteMex.Api.V7.Extensions
{
	internal static class FontExtensions
	{
		public static Font ToApiFont(this XmlFont font)
		{
			return new Font(font.FontFamily, font.Size, (FontStyle)font.Style);
		}
	}
}
