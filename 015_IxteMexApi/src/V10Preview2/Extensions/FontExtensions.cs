using Brarovo.Common;
using IxteMex.Api.Data.View;

namespace IxteMex.Api.V10Preview2.Extensions
{
	internal static class FontExtensions
	{
		/// <summary>
		/// Copies family, size and style without any other change.
		/// </summary>
		public static Font ToApiFont(this XmlFont font)
		{
			return new Font(font.FontFamily, font.Size, font.Style);
		}
	}
}
