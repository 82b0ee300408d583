/*
 * A barcode entered as input, kept as the given string without any check.
 */
namespace Brarovo.CashServer.Services.Api
{
    public sealed class BarcodeInputResult : IInputResult
    {
        public BarcodeInputResult(string barcode)
        {
            Barcode = barcode;
        }

        public string Barcode { get; }
    }
}
