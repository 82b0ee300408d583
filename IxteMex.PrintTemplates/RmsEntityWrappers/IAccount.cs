namespace IxteMex.PrintTemplates.RmsEntityWrappers
{
    /// <summary>Account.</summary>
    public interface IAccount
    {
        string Name { get; }
    }
}
