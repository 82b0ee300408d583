using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.Data.Orders
{
    public interface IOrderModifierItem : IEntity, IOrderModifierItemStub
    {
        decimal Amount { get; }
        bool AmountIndependentOfParentAmount { get; }
        decimal Cost { get; }
        bool Deleted { get; }
        IDeletionMethod DeletionMethod { get; }
        bool IsPricePredefined { get; }
        bool IsSeparate { get; }
        IRestaurantSection Kitchen { get; }
        decimal PayableAmount { get; }
        decimal Price { get; }
        IProduct Product { get; }
        string ProductCustomName { get; }
        IProductGroup ProductGroup { get; }
        decimal ResultSum { get; }
        decimal? TaxPercent { get; }
    }
}
