using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Data.Device;

namespace IxteMex.Api.Data.Orders
{
    [Serializable]
    public class StornedPastOrderInfo
    {
        public PastOrderPayment Payment { get; set; }
        public IOrderType OrderType { get; set; }
        public IUser Cashier { get; set; }
        public ICashRegisterInfo CashRegister { get; set; }
        public IRestaurantSection RestaurantSection { get; set; }
        public OrderIdAndNum PastOrderInfo { get; set; }
        public OrderIdAndNum StornoOrderInfo { get; set; }
        public List<PastOrderItem> Items { get; set; }
    }
}
