namespace IxteMex.PrintTemplates.RmsEntityWrappers
{
    /// <summary>Product category.</summary>
    public interface IProductCategory
    {
        string Name { get; }
    }
}
