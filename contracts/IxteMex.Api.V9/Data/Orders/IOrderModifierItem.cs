using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.Data.Orders
{
    public interface IOrderModifierItem : IEntity, IOrderModifierItemStub
    {
        string ProductCustomName { get; }
        IProductGroup ProductGroup { get; }
        decimal Amount { get; }
        decimal PayableAmount { get; }
        decimal Price { get; }
        bool IsPricePredefined { get; }
        decimal Cost { get; }
        decimal ResultSum { get; }
        decimal? TaxPercent { get; }
        bool Deleted { get; }
        IDeletionMethod DeletionMethod { get; }
        IRestaurantSection Kitchen { get; }
        bool IsSeparate { get; }
        bool AmountIndependentOfParentAmount { get; }
        FoodValue FoodValue { get; }
        string CommodityMark { get; }
        IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>> Codes { get; }
        IProduct Product { get; }
    }
}
