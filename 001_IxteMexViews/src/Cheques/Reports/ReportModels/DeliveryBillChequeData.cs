/*
 * Gathers the delivery, order and address details one delivery bill cheque needs, each built once
 * in the constructor from the given order and customer.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Views.Cheques.Reports.DataModels;
using Address = IxteMex.Views.Cheques.Reports.DataModels.Address;

namespace IxteMex.Views.Cheques.Reports.ReportModels
{
    public sealed class DeliveryBillChequeData
    {
        public DeliveryInfo DeliveryInfo { get; }
        public OrderInfo OrderInfo { get; }
        /// <summary>
        /// A fresh footer is created per instance, and no constructor argument feeds it.
        /// </summary>
        public BillFooter BillFooter { get; } = new BillFooter();

        public Address Address { get; }

        public DeliveryBillChequeData(IDeliveryOrder order, ICustomer customer)
        {
            DeliveryInfo = new DeliveryInfo(order, customer);
            OrderInfo = new OrderInfo(order, order.Delivery.SplitBetweenPersons);
            Address = new Address(order.Delivery.Address);
        }
    }
}
