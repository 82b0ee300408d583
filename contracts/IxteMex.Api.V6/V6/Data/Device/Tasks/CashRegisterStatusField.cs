namespace IxteMex.Api.V6.Data.Device.Tasks
{
    /// <summary>
    /// CashRegisterStatusField as plug-in API V6 names it.
    /// </summary>
    public enum CashRegisterStatusField
    {
        ErrorCode,
        ExtendedStatus,
        FiscalStorage,
        FnResponseCode,
        IsOfdConnected,
        OfdBufferedDocuments,
        OfdChequeDateTime,
        OfdChequeSum,
        OfdDocumentNumber,
        OfdKkmRegistrationNumber,
        OfdOrgName,
        OfdResponseCode,
        OfdSalesAddress,
        OfdTaxpayerIdNumber,
        OfdUrl,
        OfflineMode,
        RegisterDateTime,
        RestaurantMode,
        SessionStatus
    }
}
