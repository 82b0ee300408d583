namespace IxteMex.Api.V4.Data.Orders
{
    /// <summary>
    /// IDeletionMethod of plug-in API V4 (implemented by DeletionMethod).
    /// </summary>
    public interface IDeletionMethod
    {
        string Id { get; }
        IRemovalType RemovalType { get; }
        string Comment { get; }
    }
}
