namespace IxteMex.PrintTemplates.RmsEntityWrappers
{
    /// <summary>Additional currency.</summary>
    public interface IAdditionalCurrency
    {
        bool Deleted { get; }
        string IsoName { get; }
        string ShortName { get; }
        string ShortNameForGui { get; }
    }
}
