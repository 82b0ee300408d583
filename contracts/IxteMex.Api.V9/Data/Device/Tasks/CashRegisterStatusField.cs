namespace IxteMex.Api.Data.Device.Tasks
{
    public enum CashRegisterStatusField
    {
        ConvertToBrarovo
    }
}
