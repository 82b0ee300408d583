using System;

namespace Brarovo.CashServer.Services.Data.Orders
{
    ///<summary>
    ///Requirements of an identifier code handler
    ///</summary>
    [Flags]
    public enum IdentifierCodeHandlerFlags
    {
        /// <summary>
        /// Combinable requirements; for example RequiresSendToFiscal | RequiresUniqueCode = 5.
        /// </summary>
        None = 0,
        RequiresSendToFiscal = 1,
        RequiresVerification = 2,
        RequiresUniqueCode = 4,
        // The flags API V9's handler flags converter names; the bits are the next free ones.
        GENERIC_CODE = 8,
        TECHNICAL_CODE = 16,
        PREORDER_CODE = 32,
    }
}
