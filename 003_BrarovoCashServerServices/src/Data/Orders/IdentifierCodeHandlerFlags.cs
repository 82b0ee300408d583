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
    }
}
