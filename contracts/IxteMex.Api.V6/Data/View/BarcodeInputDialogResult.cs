using System;

namespace IxteMex.Api.Data.View
{
    /// <summary>
    /// A barcode scanned or entered.
    /// </summary>
    [Serializable]
    public sealed class BarcodeInputDialogResult : IInputDialogResult
    {
        public BarcodeInputDialogResult(string barcode)
        {
            Barcode = barcode;
        }

        public string Barcode { get; }
    }
}
