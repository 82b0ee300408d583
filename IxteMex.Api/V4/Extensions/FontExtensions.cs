/*
 * Converts a stored XmlFont to the API font by casting its numeric Style to
 * System.Drawing.FontStyle and mapping that through FontStyleExtensions.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using System.Drawing;
using Brarovo.Common;
using ApiFont = IxteMexApiV4::IxteMex.Api.V4.Data.View.Font;

namespace IxteMex.Api.V4.Extensions
{
	internal static class FontExtensions
	{
		public static ApiFont ToApiFont(this XmlFont font) 
		{
			var style = FontStyleExtensions.ToApiFontStyle((FontStyle)font.Style);

			return new ApiFont(font.FontFamily, font.Size, style);
		}
	}
}
