/*
 * Converts an XmlFont to an API Font, casting the style by numeric value.
 */
extern alias IxteMexApiV8;
using Brarovo.Common;
using IxteMexApiV8::IxteMex.Api.Data.View;

namespace IxteMex.Api.V8.Extensions
{
	internal static class FontExtensions
	{
		public static Font ToApiFont(this XmlFont font)
		{
			return new Font(font.FontFamily, font.Size, (FontStyle)font.Style);
		}
	}
}
