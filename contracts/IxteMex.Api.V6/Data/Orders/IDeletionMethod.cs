namespace IxteMex.Api.Data.Orders
{
    /// <summary>
    /// IDeletionMethod of plug-in API V6 (implemented by DeletionMethod).
    /// </summary>
    public interface IDeletionMethod
    {
        string Id { get; }
        IRemovalType RemovalType { get; }
        string Comment { get; }
    }
}
