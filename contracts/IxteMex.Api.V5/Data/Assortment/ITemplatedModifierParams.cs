using System;

namespace IxteMex.Api.V5.Data.Assortment
{
    /// <summary>
    /// ITemplatedModifierParams of plug-in API V5 (implemented by TemplatedModifierParams).
    /// </summary>
    public interface ITemplatedModifierParams
    {
        IProduct Product { get; }
        IProductGroup ProductGroup { get; }
        Int32 DefaultAmount { get; }
        Int32 FreeOfChargeAmount { get; }
        Int32? MinimumAmount { get; }
        Int32? MaximumAmount { get; }
    }
}
