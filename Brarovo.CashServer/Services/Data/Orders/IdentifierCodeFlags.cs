using System;

namespace Brarovo.CashServer.Services.Data.Orders
{
    ///<summary>
    ///Kinds and properties of an order item identifier code
    ///</summary>
    [Flags]
    public enum IdentifierCodeFlags
    {
        /// <summary>
        /// Bit flags that may be combined, for example SendToFiscal | MarkingCode = 5. Test them
        /// with HasFlag or a bit mask, never with equality.
        /// </summary>
        None = 0,
        SendToFiscal = 1,
        VerificationRequired = 2,
        MarkingCode = 4,
        Egais = 8,
        Osu = 16,
        Gtin = 32,
        Edited = 64,
        Scanned = 128,
        IsMultiMark = 256,
        RequestedDeclaration = 512,
        Processed = 1024,
        Valid = 2048,
        CreatedInOrder = 4096,
        RewriteAttemptAllowed = 8192,
        Reusable = 16384,
        CorrectCodeScanned = 32768,
        // A marking code of a fractionally sold item (005 CashRegisterService names it); the bit is the next free one.
        FractionalAmount = 65536
    }
}
