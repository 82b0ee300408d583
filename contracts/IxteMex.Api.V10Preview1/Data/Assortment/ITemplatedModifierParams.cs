namespace IxteMex.Api.Data.Assortment
{
    public interface ITemplatedModifierParams
    {
        IProduct Product { get; }
        IProductGroup ProductGroup { get; }
        int DefaultAmount { get; }
        int FreeOfChargeAmount { get; }
        int? MinimumAmount { get; }
        int? MaximumAmount { get; }
    }
}
