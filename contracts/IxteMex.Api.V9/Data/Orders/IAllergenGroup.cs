namespace IxteMex.Api.Data.Orders
{
    public interface IAllergenGroup
    {
        string Code { get; }
        string Name { get; }
    }
}
