extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using System.Drawing;
using Brarovo.Common;
using Font = IxteMexApiV5::IxteMex.Api.V5.Data.View.Font;
using ApiFontStyle = IxteMexApiV5::IxteMex.Api.V5.Data.View.FontStyle;

namespace IxteMex.Api.V5.Extensions
{
	/// <summary>
	/// Экстеншены для шрифта
	/// </summary>
	static class FontExtensions
	{
		/// <summary>
		/// Конвертирует шрифт из xml в объект API
		/// </summary>
		public static Font ToApiFont(this XmlFont font)
		{
			// Only family, size and style are carried over; any other XmlFont settings are
			// dropped.
			var apiFontStyle = font.Style.ToApiFontStyle();
			return new Font(font.FontFamily, font.Size, apiFontStyle);
		}
	}
}
