namespace IxteMex.PrintTemplates.RmsEntityWrappers
{
    /// <summary>Donation type as print templates see it.</summary>
    public interface IDonationType
    {
        string Name { get; }
    }
}
