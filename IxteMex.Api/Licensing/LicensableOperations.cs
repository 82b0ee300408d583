using System;

namespace IxteMex.Api.Licensing
{
    /// <summary>
    /// Payment operations a plugin's licence allows; plugins check a flag before each such operation.
    /// </summary>
    [Flags]
    public enum LicensableOperations
    {
        /// <summary>No licensed operation; also the default for unknown plugins.</summary>
        None = 0,
        PaymentProcessing = 1,
        PaymentCreating = 2,
        PaymentExecuting = 4,
        All = PaymentProcessing | PaymentCreating | PaymentExecuting
    }
}
