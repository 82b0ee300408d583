/*
 * Turns cash-server RGB colors into API colors, always passing 255 as the first component. A
 * missing nullable color becomes the shared Transparent value.
 */
extern alias IxteMexApiV10Preview1;
using Brarovo.CashServer.Services.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.View;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	internal static class ColorExtensions
	{
		public static readonly Color Transparent;

		/// <summary>
		/// Transparent gets 0 as its first component, where both converters pass 255, and 255 for
		/// each of the other three.
		/// </summary>
		static ColorExtensions()
		{
			Transparent = new Color(0, 255, 255, 255);
		}

		public static Color ToApiColor(this Brarovo.CashServer.Services.Data.RgbColor? source)
		{
			if (source.HasValue)
				return new Color(255, source.Value.R, source.Value.G, source.Value.B);

			return Transparent;
		}

		public static Color ToApiColor(this Brarovo.CashServer.Services.Data.RgbColor source)
		{
			return new Color(255, source.R, source.G, source.B);
		}
	}
}
