namespace IxteMex.Api.Data.Device.Settings
{
    public enum CashRegisterSettings
    {
        Autorun,
        Code,
        FiscalRegisterPaymentTypes,
        FiscalRegisterTaxItems,
        Font0Width,
        FriendlyName,
        OfdProtocolVersion,
    }
}
