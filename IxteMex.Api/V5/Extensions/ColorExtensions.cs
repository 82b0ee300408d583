extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using Color = IxteMexApiV5::IxteMex.Api.V5.Data.View.Color;
using WPFColor = System.Windows.Media.Color;

namespace IxteMex.Api.V5.Extensions
{
    /// <summary>
    /// Экстеншены для цвета
    /// </summary>
    static class ColorExtensions
    {
        /// <summary>
        /// Конвертирует цвет из дизайнера в цвет API
        /// </summary>
        public static Color ToApiColor(this WPFColor color)
        {
            // The arguments follow the order A, R, G, B, so alpha comes first. Keep this order if
            // the API constructor changes.
            return new Color(color.A, color.R, color.G, color.B);
        }

        /// <summary>
        /// The server's colour, as V10's converter gives it: a null colour becomes transparent, a set
        /// one is fully opaque.
        /// </summary>
        public static Color ToApiColor(this Brarovo.CashServer.Services.Data.RgbColor? source)
        {
            if (source.HasValue)
                return new Color(255, source.Value.R, source.Value.G, source.Value.B);

            return new Color(0, 255, 255, 255);
        }
    }
}
