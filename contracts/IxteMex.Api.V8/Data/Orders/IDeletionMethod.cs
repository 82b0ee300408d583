namespace IxteMex.Api.Data.Orders
{
    public interface IDeletionMethod
    {
        string Comment { get; }
        string Id { get; }
        IRemovalType RemovalType { get; }
    }
}
