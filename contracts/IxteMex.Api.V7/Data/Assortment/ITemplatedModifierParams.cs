namespace IxteMex.Api.Data.Assortment
{
    public interface ITemplatedModifierParams
    {
        int DefaultAmount { get; }
        int FreeOfChargeAmount { get; }
        int? MaximumAmount { get; }
        int? MinimumAmount { get; }
        IxteMex.Api.Data.Assortment.IProduct Product { get; }
        IxteMex.Api.Data.Assortment.IProductGroup ProductGroup { get; }
    }
}
