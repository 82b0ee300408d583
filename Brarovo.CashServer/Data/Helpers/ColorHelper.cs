using System.Windows.Media;

namespace Brarovo.CashServer.Data.Helpers
{
    /// <summary>
    /// Цветовые преобразования.
    /// </summary>
    public static class ColorHelper
    {
        /// <summary>
        /// Создать цвет из целочисленного значения rgb-кодов.
        /// </summary>
        /// <param name="intColor">Целочисленное значение rgb-кодов для преобразования.</param>
        /// <returns>Объект http://msdn.microsoft.com/en-us/library/system.windows.media.color.aspx, построенный в соответствии с переданными rgb-кодами.</returns>
        public static Color FromInt(int intColor)
        {
            // Значение байта Blue (синего) сдвигом ни на что не влияет - он же первый.
            byte b = (byte)(intColor & 255);
            // Bits 8–15 give green and bits 16–23 give red. For example, 0x336699 gives r=0x33,
            // g=0x66, b=0x99.
            byte g = (byte)((intColor >> 8) & 255);
            byte r = (byte)((intColor >> 16) & 255);
            // The top byte is dropped, and FromRgb always gives alpha 255.
            return Color.FromRgb(r, g, b);
        }
    }
}
