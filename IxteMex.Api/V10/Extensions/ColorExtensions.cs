using Brarovo.CashServer.Services.Data;
using IxteMex.Api.Data.View;

namespace IxteMex.Api.V10.Extensions
{
	static class ColorExtensions
	{
		/// <summary>
		/// Alpha 0 marks the transparent colour used when no colour is set.
		/// </summary>
		static readonly Color Transparent = new Color(0, 255, 255, 255);

		/// <summary>
		/// Преобразует значение из CashServer в значение из Api
		/// </summary>
		public static Color ToApiColor(this RgbColor? source)
		{
			// A set colour is always fully opaque, alpha 255.
			return source != null
				? new Color(255, source.Value.R, source.Value.G, source.Value.B)
				: Transparent;
		}

		/// <summary>
		/// Преобразует значение из CashServer в значение из Api
		/// </summary>
		public static Color ToApiColor(this RgbColor source)
		{
			return new Color(255, source.R, source.G, source.B);
		}
	}
}
