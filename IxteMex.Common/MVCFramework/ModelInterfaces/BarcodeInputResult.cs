using Brarovo.CashServer.Services.Api;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    /// <summary>
    /// Результат ввода штрихкода.
    /// </summary>
    public sealed class BarcodeInputResult : IInputResult
    {
        /// <summary>
        /// The barcode is stored exactly as passed; empty or null is not rejected.
        /// </summary>
        public BarcodeInputResult(string barcode)
        {
            Barcode = barcode;
        }

        /// <summary>
        /// Введеный штрихкод.
        /// </summary>
        public string Barcode { get; }
    }
}
