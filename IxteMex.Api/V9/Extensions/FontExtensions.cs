extern alias IxteMexApiV9;
using Brarovo.Common;

using ApiFont = IxteMexApiV9::IxteMex.Api.Data.View.Font;

namespace IxteMex.Api.V9.Extensions
{
    /// <summary>
    ///     Методы расширения для конвертации <see cref="XmlFont"/> в соответствующие сущности API.
    /// </summary>
    internal static class FontExtensions
    {
        /// <summary>
        ///     Конвертировать <paramref name="font"/> в значение <see cref="ApiFont"/>.
        /// </summary>
        /// <param name="font">Конвертируемое значение.</param>
        /// <returns>Значение <see cref="ApiFont"/>, соответствующее <paramref name="font"/>.</returns>
        /// <exception cref="System.FormatException">
        ///     Там, где <see langword="Size" /> это значение, которое не может быть преобразовано.
        /// </exception>
        /// <exception cref="System.OverflowException">
        ///     Размер шрифта слишком велик или слишком мал.
        /// </exception>
        public static ApiFont ToApiFont(this XmlFont font)
        {
            // Family, size and style are passed through unchanged. Any parsing of the size, and
            // the exceptions listed above, happen inside the ApiFont constructor.
            return new ApiFont(font.FontFamily, font.Size, font.Style);
        }
    }
}
