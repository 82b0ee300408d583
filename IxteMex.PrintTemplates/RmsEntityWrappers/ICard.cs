namespace IxteMex.PrintTemplates.RmsEntityWrappers
{
    /// <summary>Card used for authorization.</summary>
    public interface ICard
    {
        string SlipText { get; }
    }
}
