namespace IxteMex.Api.Data.Assortment
{
    public interface IContainer
    {
        string Name { get; }
        decimal Amount { get; }
    }
}
