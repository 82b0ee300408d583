using System;

namespace IxteMex.Api.Data.Orders
{
    /// <summary>
    /// Kinds of an order item identifier code. V10 converts by a plain cast, so the values are the
    /// server's.
    /// </summary>
    [Flags]
    public enum IdentifierCodeFlags
    {
        None = 0,
        SendToFiscal = 1,
        VerificationRequired = 2,
        MarkingCode = 4,
        Egais = 8,
        Osu = 16,
        Gtin = 32,
    }
}
