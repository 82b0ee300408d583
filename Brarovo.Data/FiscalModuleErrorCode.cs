using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// An error the fiscal module (fiscal storage) reports with the cash register status; None when it reports none.
    /// </summary>
    [DataClass("FiscalModuleErrorCode")]
    public enum FiscalModuleErrorCode
    {
        None,
        MemoryExhausted,
        ExpirationDateOut,
        TaxationSystemIsIncorrectlySpecified,
        TaxationSystemIsUnknown,
        CardInitializationError,
        CardNotInitialized,
        ShiftTooLong,
        SetupError,
        AccessToFnIsStopped,
        FnDecommissioned,
    }
}
