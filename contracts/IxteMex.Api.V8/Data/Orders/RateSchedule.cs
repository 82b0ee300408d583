namespace IxteMex.Api.Data.Orders
{
    public enum RateSchedule
    {
    }
}
