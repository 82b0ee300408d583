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
	}
}
