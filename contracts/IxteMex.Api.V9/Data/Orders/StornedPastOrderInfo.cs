using IxteMex.Api.Data.Payments;

namespace IxteMex.Api.Data.Orders
{
    public class StornedPastOrderInfo
    {
        public OrderIdAndNum PastOrderInfo { get; set; }

        public OrderIdAndNum StornoOrderInfo { get; set; }

        public object OrderType { get; set; }

        public object Cashier { get; set; }

        public object CashRegister { get; set; }

        public object RestaurantSection { get; set; }

        public object Items { get; set; }

        public PastOrderPayment Payment { get; set; }
    }
}
