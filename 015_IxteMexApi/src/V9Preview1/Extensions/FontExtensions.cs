/*
 * Builds a new API Font by copying the family, size and style of an XmlFont.
 */
namespace IxteMex.Api.V9Preview1.Extensions
{
	extern alias Common;

	using Brarovo.Common;
	using IxteMex.Api.Data.View;

	using Font = IxteMex.Api.Data.View.Font;

	internal static class FontExtensions
	{
		public static Font ToApiFont(this XmlFont font)
		{
			return new Font(font.FontFamily, font.Size, font.Style);
		}
	}
}
