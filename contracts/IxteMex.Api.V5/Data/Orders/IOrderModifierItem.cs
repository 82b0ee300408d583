using IxteMex.Api.V5.Data.Assortment;
using IxteMex.Api.V5.Data.Common;
using IxteMex.Api.V5.Editors.Stubs;

namespace IxteMex.Api.V5.Data.Orders
{
    /// <summary>
    /// IOrderModifierItem of plug-in API V5 (implemented by OrderModifierItem).
    /// </summary>
    public interface IOrderModifierItem : IEntity, IOrderModifierItemStub
    {
        IProduct Product { get; }
        IProductGroup ProductGroup { get; }
        decimal Amount { get; }
        decimal Price { get; }
        bool PricePredefined { get; }
        decimal Cost { get; }
        decimal ResultSum { get; }
        decimal? TaxPercent { get; }
        bool Deleted { get; }
        IDeletionMethod DeletionMethod { get; }
        bool AmountIndependentOfParentAmount { get; }
    }
}
