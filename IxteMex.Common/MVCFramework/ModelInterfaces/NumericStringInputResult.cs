using Brarovo.CashServer.Services.Api;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    /// <summary>
    /// Результат запроса строки из цифр.
    /// </summary>
    public sealed class NumericStringInputResult : IInputResult
    {
        /// <summary>
        /// Nothing here checks that the string is non-null or holds only digits.
        /// </summary>
        public NumericStringInputResult(string numericString)
        {
            NumericString = numericString;
        }

        /// <summary>
        /// Полученная строка из цифр.
        /// </summary>
        public string NumericString { get; }
    }
}
