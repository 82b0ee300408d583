namespace IxteMex.Api.Data.Assortment
{
    public interface ITemplatedModifierParams
    {
        int DefaultAmount { get; }
        int FreeOfChargeAmount { get; }
        int? MaximumAmount { get; }
        int? MinimumAmount { get; }
        IProduct Product { get; }
        IProductGroup ProductGroup { get; }
    }
}
