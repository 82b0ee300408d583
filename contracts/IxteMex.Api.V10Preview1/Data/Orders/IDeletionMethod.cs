namespace IxteMex.Api.Data.Orders
{
    public interface IDeletionMethod
    {
        string Id { get; }
        IRemovalType RemovalType { get; }
        string Comment { get; }
    }
}
