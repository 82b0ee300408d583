namespace IxteMex.Api.Data.Assortment
{
    /// <summary>
    /// ITemplatedModifierParams of plug-in API V6 (implemented by TemplatedModifierParams).
    /// </summary>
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
