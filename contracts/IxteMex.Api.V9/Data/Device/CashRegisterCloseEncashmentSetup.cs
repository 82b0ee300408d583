namespace IxteMex.Api.Data.Device
{
    public class CashRegisterCloseEncashmentSetup
    {
    }
}
