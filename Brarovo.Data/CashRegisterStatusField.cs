using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// A field of the cash register status that a status task asks the driver for; the API versions
    /// convert it to and from their own enums member by member.
    /// </summary>
    [DataClass("CashRegisterStatusField")]
    public enum CashRegisterStatusField
    {
        ErrorCode,
        RegisterDateTime,
        IsOfdConnected,
        SessionStatus,
        RestaurantMode,
        OfflineMode,
        FiscalStorage,
        ExtendedStatus,
        OfdResponseCode,
        FnResponseCode,
        OfdBufferedDocuments,
        OfdDocumentNumber,
        OfdFirstUnsentDocumentNumber,
        OfdUrl,
        OfdOrgName,
        OfdSalesAddress,
        OfdKkmRegistrationNumber,
        OfdChequeDateTime,
        OfdChequeSum,
        OfdTaxpayerIdNumber,
        StatusBarInfo,
        SerialNumber,
        KkmRegistrationNumber,
        RegistrationNumber,
        SessionNumber,
        SalesSumTotal,
        SalesCount,
        SalesSum,
        RefundsCount,
        RefundsSum,
        CancelCount,
        CancelSum,
        CashPaymentSum,
        NonCashPaymentsSum,
        NearPaperEnd,
        FiscalModuleSerialNumber,
        FiscalModuleActivationDate,
        FiscalModuleExpirationDate,
        FiscalModuleHealth,
    }
}
