namespace IxteMex.PrintTemplates.RmsEntityWrappers
{
    /// <summary>Group of product tags.</summary>
    public interface IProductTagGroup
    {
        string Name { get; }
    }
}
