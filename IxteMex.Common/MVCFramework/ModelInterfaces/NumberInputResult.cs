using Brarovo.CashServer.Services.Api;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    /// <summary>
    /// Результат запроса числа.
    /// </summary>
    public sealed class NumberInputResult : IInputResult
    {
        /// <summary>
        /// Any int is accepted, including zero and negatives.
        /// </summary>
        public NumberInputResult(int number)
        {
            Number = number;
        }

        /// <summary>
        /// Полученное число.
        /// </summary>
        public int Number { get; }
    }
}
