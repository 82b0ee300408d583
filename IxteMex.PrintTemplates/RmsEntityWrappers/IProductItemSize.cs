namespace IxteMex.PrintTemplates.RmsEntityWrappers
{
    /// <summary>Product size of an order item.</summary>
    public interface IProductItemSize
    {
        string Name { get; }
        string KitchenName { get; }
    }
}
