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
    }
}
