namespace IxteMex.PrintTemplates.RmsEntityWrappers
{
    /// <summary>Product tag; Value is the tag's name.</summary>
    public interface IProductTag
    {
        string Value { get; }
        IProductTagGroup Group { get; }
    }
}
