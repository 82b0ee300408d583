/*
 * Converts WPF media colors and RgbColor values to System.Drawing colors, keeping each channel's
 * value.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
namespace IxteMex.Api.V6.Extensions
{
    using System.Drawing;

    using Brarovo.CashServer.Services.Data;

    internal static class ColorExtensions
    {
        public static Color ToSystemColor(this System.Windows.Media.Color color)
        {
            return Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        /// <summary>
        /// RgbColor has no alpha channel; the three-argument FromArgb makes the result fully
        /// opaque.
        /// </summary>
        public static Color ToSystemColor(this RgbColor source)
        {
            return Color.FromArgb(source.R, source.G, source.B);
        }
    }
}
