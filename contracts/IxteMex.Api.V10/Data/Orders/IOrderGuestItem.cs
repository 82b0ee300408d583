namespace IxteMex.Api.Data.Orders
{
    public interface IOrderGuestItem
    {
        string Name { get; }
        int Rank { get; }
    }
}
