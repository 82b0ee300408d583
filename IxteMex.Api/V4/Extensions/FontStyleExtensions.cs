/*
 * Maps System.Drawing.FontStyle values to the API's font styles through a fixed lookup table.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using System.Collections.Generic;
using System.Drawing;
using Brarovo.Common;
using ApiFont = IxteMexApiV4::IxteMex.Api.V4.Data.View.Font;
using ApiFontStyle = IxteMexApiV4::IxteMex.Api.V4.Data.View.FontStyle;

namespace IxteMex.Api.V4.Extensions
{
    internal static class FontStyleExtensions
	{
		/// <summary>
		/// Only the five single styles are keys. A combined flag value such as Bold | Italic has no
		/// entry, so ToApiFontStyle throws KeyNotFoundException for it.
		/// </summary>
		private static readonly IDictionary<FontStyle, ApiFontStyle> FontStyleToApiFontStyle = new Dictionary<FontStyle, ApiFontStyle>
		{
			{FontStyle.Regular,		ApiFontStyle.Regular},
			{FontStyle.Bold,		ApiFontStyle.Bold},
			{FontStyle.Italic,		ApiFontStyle.Italic},
			{FontStyle.Underline,	ApiFontStyle.Underline},
			{FontStyle.Strikeout,	ApiFontStyle.Strikeout},
		};

		public static ApiFontStyle ToApiFontStyle(this FontStyle style)
		{
			return FontStyleToApiFontStyle[style];
		}
	}
}
