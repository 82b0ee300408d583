namespace IxteMex.Api.Data.Assortment
{
    public interface IQuickMenuProductGroupItem : IQuickMenuItem
    {
        IProductGroup ProductGroup { get; }
    }
}
