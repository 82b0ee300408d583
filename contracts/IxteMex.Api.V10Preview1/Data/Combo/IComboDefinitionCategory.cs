namespace IxteMex.Api.Data.Combo
{
    public interface IComboDefinitionCategory
    {
        string Name { get; }
        int Position { get; }
    }
}
