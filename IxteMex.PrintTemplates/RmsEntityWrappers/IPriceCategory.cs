namespace IxteMex.PrintTemplates.RmsEntityWrappers
{
    /// <summary>Client price category.</summary>
    public interface IPriceCategory
    {
        string Name { get; }
    }
}
