namespace IxteMex.Api.Data.Device.Tasks
{
    /// <summary>
    /// A field of the cash register status a plug-in asks for.
    /// </summary>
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
        OfdUrl,
        OfdOrgName,
        OfdSalesAddress,
        OfdKkmRegistrationNumber,
        OfdChequeDateTime,
        OfdChequeSum,
        OfdTaxpayerIdNumber,
    }
}
