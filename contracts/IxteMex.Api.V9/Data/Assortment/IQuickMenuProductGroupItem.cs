namespace IxteMex.Api.Data.Assortment
{
    public interface IQuickMenuProductGroupItem
    {
        IProductGroup ProductGroup { get; }
    }
}
