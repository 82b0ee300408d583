namespace IxteMex.Api.Data.Device.Tasks
{
    public abstract class CashRegisterTask
    {
    }
}
