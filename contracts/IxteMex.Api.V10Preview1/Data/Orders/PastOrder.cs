using System.Collections.Generic;
using System;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Security;

namespace IxteMex.Api.Data.Orders
{
    [Serializable]
    public class PastOrder
    {
        public bool Storned { get; set; }
        public Guid OrderId { get; set; }
        public int Number { get; set; }
        public DateTime CloseTime { get; set; }
        public bool Deleted { get; set; }
        public DateTime OpenTime { get; set; }
        public DateTime CafeSessionOpenTime { get; set; }
        public Guid CafeSessionId { get; set; }
        public int TableNumber { get; set; }
        public IUser Cashier { get; set; }
        public IUser Waiter { get; set; }
        public string ExternalNumber { get; set; }
        public string WriteoffReason { get; set; }
        public string OriginName { get; set; }
        public int CafeSessionNumber { get; set; }
        public IList<string> FiscalChequeNumbers { get; set; }
        public IReadOnlyDictionary<string, string> PublicExternalData { get; set; }
        public OrderIdAndNum GroupOrderInfo { get; set; }
        public OrderIdAndNum SourceOrderInfo { get; set; }
        public IOrderType OrderType { get; set; }
        public ICashRegisterInfo CashRegister { get; set; }
        public IRestaurantSection RestaurantSection { get; set; }
        public List<PastOrderItem> Items { get; set; }
        public List<PastOrderItem> ItemsDeletedWithoutWriteoff { get; set; }
        public List<PastOrderItem> ItemsDeletedWithWriteoff { get; set; }
        public List<PastOrderPayment> Payments { get; set; }
        public List<PastOrderHrsTransaction> CardTransactions { get; set; }
        public List<PastOrder> GroupPastOrders { get; set; }
    }
}
