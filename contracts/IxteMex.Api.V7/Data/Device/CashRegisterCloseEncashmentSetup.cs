namespace IxteMex.Api.Data.Device
{
    public enum CashRegisterCloseEncashmentSetup
    {
        AUTO_AND_PAY_IN,
        NO_ACTIONS,
        QUERY_AND_PAY_IN,
    }
}
