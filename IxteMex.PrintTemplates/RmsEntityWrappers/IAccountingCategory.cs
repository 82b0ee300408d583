namespace IxteMex.PrintTemplates.RmsEntityWrappers
{
    /// <summary>Accounting category.</summary>
    public interface IAccountingCategory
    {
        string Name { get; }
    }
}
