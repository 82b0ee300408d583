using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;

namespace IxteMex.Api.Data.Organization.Sections
{
    public interface IRestaurantSection : IEntity
    {
        string Name { get; }
        ITerminalsGroup TerminalsGroup { get; }
        bool OrderItemCommentsEnabled { get; }
        bool OrderItemsGroupingEnabled { get; }
        bool KitchenCoursesEnabled { get; }
        bool FiscalChequeBeforePaymentEnabled { get; }
        IOrderType DefaultOrderType { get; }
        IPriceCategory DefaultPriceCategory { get; }
    }
}
