/*
 * Converts the service layer's RgbColor, nullable or not, to an opaque System.Drawing Color; a
 * null nullable value becomes Color.Transparent.
 */
using System.Drawing;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Extensions
{
    public static class ColorExtensions
    {
        public static Color ToSystemColor(this RgbColor? source)
        {
            if (source != null)
                return Color.FromArgb(source.Value.R, source.Value.G, source.Value.B);

            return Color.Transparent;
        }

        public static Color ToSystemColor(this RgbColor source)
        {
            return Color.FromArgb(source.R, source.G, source.B);
        }
    }
}
