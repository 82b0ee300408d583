using System;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Security;

namespace IxteMex.Api.Data.Orders
{
    public class PastOrder
    {
        public object Items { get; set; }

        public Guid OrderId { get; set; }

        public int Number { get; set; }

        public OrderIdAndNum GroupOrderInfo { get; set; }

        public OrderIdAndNum SourceOrderInfo { get; set; }

        public bool Storned { get; set; }

        public bool Deleted { get; set; }

        public DateTime CloseTime { get; set; }

        public DateTime OpenTime { get; set; }

        public int CafeSessionNumber { get; set; }

        public DateTime CafeSessionOpenTime { get; set; }

        public Guid CafeSessionId { get; set; }

        public object FiscalChequeNumbers { get; set; }

        public int TableNumber { get; set; }

        public IOrderType OrderType { get; set; }

        public IUser Cashier { get; set; }

        public ICashRegisterInfo CashRegister { get; set; }

        public IUser Waiter { get; set; }

        public IRestaurantSection RestaurantSection { get; set; }

        public int ExternalNumber { get; set; }

        public object ItemsDeletedWithoutWriteoff { get; set; }

        public object ItemsDeletedWithWriteoff { get; set; }

        public object Payments { get; set; }

        public object CardTransactions { get; set; }

        public object GroupPastOrders { get; set; }

        public object WriteoffReason { get; set; }

        public object PublicExternalData { get; set; }

        public string OriginName { get; set; }
    }
}
