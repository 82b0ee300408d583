namespace IxteMex.Api.Data.Assortment
{
    public interface IProductTagGroup
    {
        string Name { get; }
    }
}
