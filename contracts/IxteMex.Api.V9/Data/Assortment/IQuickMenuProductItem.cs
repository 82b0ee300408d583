namespace IxteMex.Api.Data.Assortment
{
    public interface IQuickMenuProductItem : IQuickMenuItem
    {
        IProduct Product { get; }
    }
}
