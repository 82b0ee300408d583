namespace IxteMex.Api.Data.Device
{
    public enum CashRegisterCloseEncashmentSetup
    {
        AUTOANDPAYIN,
        FULLANDPAYIN,
        PARTIAL,
        AutoAndPayIn,
        FullAndPayIn,
        Partial,
    }
}
