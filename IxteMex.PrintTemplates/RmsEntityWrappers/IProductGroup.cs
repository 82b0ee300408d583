namespace IxteMex.PrintTemplates.RmsEntityWrappers
{
    /// <summary>Product group.</summary>
    public interface IProductGroup
    {
        string Name { get; }
        string Article { get; }
    }
}
