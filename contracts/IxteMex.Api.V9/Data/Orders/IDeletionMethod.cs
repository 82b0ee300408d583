namespace IxteMex.Api.Data.Orders
{
    public interface IDeletionMethod
    {
        IRemovalType RemovalType { get; }
        string Comment { get; }
    }
}
