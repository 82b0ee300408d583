namespace Brarovo.CashServer.Services.Api
{
    /// <summary>
    /// Результат ввода цифровой строки.
    /// </summary>
    public sealed class NumericStringInputResult : IInputResult
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="NumericStringInputResult"/>.
        /// </summary>
        /// <param name="numericString">Цифровая строка.</param>
        public NumericStringInputResult(string numericString)
        {
            // The string is kept as entered; no digit validation or null check happens here.
            NumericString = numericString;
        }

        /// <summary>
        /// Цифровая строка.
        /// </summary>
        public string NumericString { get; }
    }
}
