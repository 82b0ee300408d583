/*
 * Small value holder pairing a VAT-invoice document number with an optional customer id, built in
 * one step by the public constructor; the protected constructor leaves both null.
 */
using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// DTO с номером заказного счета и id клиента
    /// </summary>
    [DataClass("OrderVatInvoiceCustomerDto")]
    public class OrderVatInvoiceCustomerDto
    {
        private string documentNumber;
        private Guid? customerId;
        
        protected OrderVatInvoiceCustomerDto()
        {
        }

        /// <summary>
        /// Both values are stored as given; a null customerId is kept as null.
        /// </summary>
        public OrderVatInvoiceCustomerDto(string documentNumber, Guid? customerId)
        {
            this.documentNumber = documentNumber;
            this.customerId = customerId;
        }

        public string DocumentNumber
        {
            get { return documentNumber; }
            set { documentNumber = value; }
        }

        public Guid? CustomerId
        {
            get { return customerId; }
            set { customerId = value; }
        }
    }
}
