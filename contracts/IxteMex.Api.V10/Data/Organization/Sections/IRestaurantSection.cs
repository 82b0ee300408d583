using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.View;

namespace IxteMex.Api.Data.Organization.Sections
{
    public interface IRestaurantSection : IEntity
    {
        string Name { get; }
        ITerminalsGroup TerminalsGroup { get; }
        Color? KitchenColor { get; }
        bool OrderItemCommentsEnabled { get; }
        bool OrderItemsGroupingEnabled { get; }
        bool KitchenCoursesEnabled { get; }
        bool FiscalChequeBeforePaymentEnabled { get; }
        bool PrintBillWithFiscalChequeBeforePaymentEnabled { get; }
        IOrderType DefaultOrderType { get; }
        IPriceCategory DefaultPriceCategory { get; }
    }
}
