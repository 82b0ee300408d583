using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Security;

namespace IxteMex.Api.Data.Orders
{
    /// <summary>
    /// A storned past order: the order, its storno order, and what was returned.
    /// </summary>
    [Serializable]
    public sealed class StornedPastOrderInfo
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
