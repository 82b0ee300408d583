extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using WpfColor = System.Windows.Media.Color;
using ApiColor = IxteMexApiV4::IxteMex.Api.V4.Data.View.Color;

namespace IxteMex.Api.V4.Extensions
{
	internal static class ColorExtensions
	{
		public static ApiColor ToApiColor(this WpfColor color)
		{
			// Copies the alpha channel as well, so transparency is kept.
			return new ApiColor(color.A, color.R, color.G, color.B);
		}

		/// <summary>
		/// The server's colour, as V5's converter gives it: a null colour becomes transparent, a set
		/// one is fully opaque.
		/// </summary>
		public static ApiColor ToApiColor(this Brarovo.CashServer.Services.Data.RgbColor? source)
		{
			if (source.HasValue)
				return new ApiColor(255, source.Value.R, source.Value.G, source.Value.B);

			return new ApiColor(0, 255, 255, 255);
		}
	}
}
