namespace IxteMex.Api.Data.Assortment
{
    public interface IQuickMenuProductItem
    {
        IProduct Product { get; }
    }
}
