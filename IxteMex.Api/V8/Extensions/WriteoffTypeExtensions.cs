extern alias IxteMexApiV8;
using Brarovo.CashServer.Services.Data;
using ApiWriteoffType = IxteMexApiV8::IxteMex.Api.Data.Orders.WriteoffType;

namespace IxteMex.Api.V8.Extensions
{
    /// <summary>
    /// Методы-расширения для <see cref="WriteoffType"/>.
    /// </summary>
    internal static class WriteoffTypeExtensions
    {
        /// <summary>
        /// Конвертировать тип списания в <see cref="ApiWriteoffType"/>.
        /// </summary>
        /// <param name="writeoffType">Тип списания.</param>
        /// <returns>Тип списания публичного API.</returns>
        public static ApiWriteoffType ToApiWriteoffType(this WriteoffType writeoffType)
        {
            // Like the user type, the write-off type is a flags set. Each known flag is mapped
            // independently, and a value with none of them yields Unknown.
            var result = ApiWriteoffType.Unknown;

            // Server flags other than these three are dropped.
            if (writeoffType.HasFlag(WriteoffType.AS_SUBSTITUTION))
                result |= ApiWriteoffType.AsSubstitution;

            if (writeoffType.HasFlag(WriteoffType.OVERCOOK))
                result |= ApiWriteoffType.OverCook;

            if (writeoffType.HasFlag(WriteoffType.OUT_OF_ADDITIONAL_INGREDIENTS))
                result |= ApiWriteoffType.OutOfAdditionalIngredients;

            return result;
        }
    }
}
