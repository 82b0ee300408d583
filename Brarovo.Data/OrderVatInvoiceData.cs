/*
 * One row linking an order payment event and its order with the VAT invoice issued for it, along
 * with the order's customers and two sums. The public constructor sets the order and invoice
 * fields, while the customer set and both sums are left to the setters.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Строка с информацией по заказу с заказным счетом.
    /// </summary>
    [DataClass("OrderVatInvoiceData")]
    public class OrderVatInvoiceData
    {
        private Guid? orderPaymentEventId;

        private Guid? orderId;
        private DateTime? date;
        private int? sessionNumber;
        /// <summary>
        /// Non-nullable, so it is 0 whenever the row is built by the protected constructor.
        /// </summary>
        private int orderNum;
        /// <summary>
        /// Stays null until OrderCustomerIds is assigned; being a HashSet, it keeps each customer
        /// id once, so adding the same id twice leaves one entry.
        /// </summary>
        private HashSet<Guid> orderCustomerIds;

        private Guid? vatInvoiceId;
        private string vatInvoiceNumber;
        private Guid? vatInvoiceCustomerId;
        /// <summary>
        /// Starts at 0 rather than null; neither constructor overwrites it, so a freshly built row
        /// reports 0 until Sum is set.
        /// </summary>
        [HasDefaultValue]
        private decimal? sum = 0;
        /// <summary>
        /// Same default of 0; it is set independently of Sum, with no computation between the two.
        /// </summary>
        [HasDefaultValue]
        private decimal? sumWithVat = 0;


        protected OrderVatInvoiceData()
        {
        }

        /// <summary>
        /// Every argument is copied as given; null ids, a null date and a null session number stay
        /// null.
        /// </summary>
        public OrderVatInvoiceData(Guid? orderPaymentEventId, Guid? orderId, DateTime? date, int? sessionNumber, int orderNum, Guid? vatInvoiceId, string vatInvoiceNumber, Guid? vatInvoiceCustomerId)
        {
            this.orderPaymentEventId = orderPaymentEventId;
            this.orderId = orderId;
            this.date = date;
            this.sessionNumber = sessionNumber;
            this.orderNum = orderNum;
            this.vatInvoiceId = vatInvoiceId;
            this.vatInvoiceNumber = vatInvoiceNumber;
            this.vatInvoiceCustomerId = vatInvoiceCustomerId;
        }

        public Guid? OrderPaymentEventId
        {
            get { return orderPaymentEventId; }
            set { orderPaymentEventId = value; }
        }

        public Guid? OrderId
        {
            get { return orderId; }
            set { orderId = value; }
        }

        public DateTime? Date
        {
            get { return date; }
            set { date = value; }
        }

        public int? SessionNumber
        {
            get { return sessionNumber; }
            set { sessionNumber = value; }
        }

        public int OrderNum
        {
            get { return orderNum; }
            set { orderNum = value; }
        }

        /// <summary>
        /// Идентификаторы всех клиентов заказа
        /// </summary>
        public HashSet<Guid> OrderCustomerIds
        {
            get { return orderCustomerIds; }
            set { orderCustomerIds = value; }
        }

        public Guid? VatInvoiceId
        {
            get { return vatInvoiceId; }
            set { vatInvoiceId = value; }
        }

        public string VatInvoiceNumber
        {
            get { return vatInvoiceNumber; }
            set { vatInvoiceNumber = value; }
        }

        public Guid? VatInvoiceCustomerId
        {
            get { return vatInvoiceCustomerId; }
            set { vatInvoiceCustomerId = value; }
        }

        public decimal? Sum
        {
            get { return sum; }
            set { sum = value; }
        }

        public decimal? SumWithVat
        {
            get { return sumWithVat; }
            set { sumWithVat = value; }
        }
    }
}
