namespace IxteMex.Api.V5.Data.Orders
{
    /// <summary>
    /// IDeletionMethod of plug-in API V5 (implemented by DeletionMethod).
    /// </summary>
    public interface IDeletionMethod
    {
        string Id { get; }
        IRemovalType RemovalType { get; }
        string Comment { get; }
    }
}
