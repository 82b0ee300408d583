namespace IxteMex.PrintTemplates.RmsEntityWrappers
{
    /// <summary>Removal (deletion) reason as print templates see it.</summary>
    public interface IRemovalType
    {
        string Name { get; }
        IAccount Account { get; }
    }
}
