using System;

namespace IxteMex.Api.V4.Data.View
{
    /// <summary>
    /// A barcode scanned or entered.
    /// </summary>
    [Serializable]
    public sealed class BarcodeInputResult : IInputResult
    {
        public string Barcode { get; set; }
    }
}
