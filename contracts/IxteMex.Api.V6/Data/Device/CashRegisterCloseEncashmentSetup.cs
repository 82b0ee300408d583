namespace IxteMex.Api.Data.Device
{
    /// <summary>
    /// CashRegisterCloseEncashmentSetup as plug-in API V6 names it.
    /// </summary>
    public enum CashRegisterCloseEncashmentSetup
    {
        AUTOANDPAYIN,
        FULLANDPAYIN,
        PARTIAL
    }
}
