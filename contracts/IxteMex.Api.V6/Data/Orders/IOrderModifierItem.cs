using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Organization.Sections;

namespace IxteMex.Api.Data.Orders
{
    /// <summary>
    /// OrderModifierItem as plug-in API V6 shows it (filled by the V6 projector).
    /// </summary>
    public interface IOrderModifierItem : IEntity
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
        IRestaurantSection Kitchen { get; }
        bool IsSeparate { get; }
        bool AmountIndependentOfParentAmount { get; }
    }
}
