namespace Brarovo.Common.Ui.Helpers
{
    /// <summary>
    /// Colour conversions between GDI+ and WPF.
    /// </summary>
    public static class ColorExtensions
    {
        /// <summary>The same colour, alpha included, as a WPF colour.</summary>
        public static System.Windows.Media.Color ToWPFColor(this System.Drawing.Color color)
        {
            return System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
        }
    }
}
