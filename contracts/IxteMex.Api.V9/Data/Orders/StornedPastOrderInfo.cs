using System.Collections.Generic;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Security;

namespace IxteMex.Api.Data.Orders
{
    public class StornedPastOrderInfo
    {
        public OrderIdAndNum PastOrderInfo { get; set; }

        public OrderIdAndNum StornoOrderInfo { get; set; }

        public IOrderType OrderType { get; set; }

        public IUser Cashier { get; set; }

        public ICashRegisterInfo CashRegister { get; set; }

        public IRestaurantSection RestaurantSection { get; set; }

        public List<PastOrderItem> Items { get; set; }

        public PastOrderPayment Payment { get; set; }
    }
}
