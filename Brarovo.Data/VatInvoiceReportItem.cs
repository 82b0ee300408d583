/*
 * Summary row of the VAT-invoice report: date, customer, department, document number, VAT sum,
 * total with VAT, invoice id, VAT percentages as text and a list of order ids. The public
 * constructor sets every value except the order ids, which start as an empty list that callers
 * fill through the OrderIds getter.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Строка с информацией по счетам фактурам
    /// </summary>
    [DataClass("VatInvoiceReportItem")]
    public class VatInvoiceReportItem
    {
        /// <summary>
        /// Дата печати счет фактуры/накопительного документа
        /// </summary>
        private DateTime? date;
        /// <summary>
        /// Клиент
        /// </summary>
        private Customer customer;
        private DepartmentEntity department;
        /// <summary>
        /// Номер счет фактуры
        /// </summary>
        private string documentNumber;
        /// <summary>
        /// Сумма ндс
        /// </summary>
        private decimal? vatSum;
        /// <summary>
        /// Сумма
        /// </summary>
        private decimal? sumWithVat;
        /// <summary>
        /// Id счет фактуры. NULL если строка относится к номенклатурному НСТ
        /// </summary>
        private Guid? invoiceId;

        /// <summary>
        /// Процент вата в счет фактуре
        /// </summary>
        private string vatPercentages;
        /// <summary>
        /// ID заказов из сессий
        /// </summary>
        [NotNullField, HasDefaultValue]
        private readonly ICollection<Guid> orderIds = new List<Guid>();

        /// <summary>
        /// Leaves every field null except the order-id list, which the field initializer has
        /// already made empty.
        /// </summary>
        protected VatInvoiceReportItem()
        {
        }

        /// <summary>
        /// Copies the eight arguments as given; nullable values stay null and no sum is computed
        /// from another, so VatSum and SumWithVat are independent of each other.
        /// </summary>
        public VatInvoiceReportItem(DateTime? date, Customer customer, DepartmentEntity department, string documentNumber, decimal? vatSum, decimal? sumWithVat, Guid? invoiceId, string vatPercentages)
        {
            this.date = date;
            this.customer = customer;
            this.department = department;
            this.documentNumber = documentNumber;
            this.vatSum = vatSum;
            this.sumWithVat = sumWithVat;
            this.invoiceId = invoiceId;
            this.vatPercentages = vatPercentages;
        }

        public DateTime? Date
        {
            get { return date; }
            set { date = value; }
        }

        public Customer Customer
        {
            get { return customer; }
            set { customer = value; }
        }

        public DepartmentEntity Department
        {
            get { return department; }
            set { department = value; }
        }

        public string DocumentNumber
        {
            get { return documentNumber; }
            set { documentNumber = value; }
        }

        public decimal? VatSum
        {
            get { return vatSum; }
            set { vatSum = value; }
        }

        public decimal? SumWithVat
        {
            get { return sumWithVat; }
            set { sumWithVat = value; }
        }

        public Guid? InvoiceId
        {
            get { return invoiceId; }
            set { invoiceId = value; }
        }

        /// <summary>
        /// Stored as a string, not a number; this class neither parses nor checks it.
        /// </summary>
        public string VatPercentages
        {
            get { return vatPercentages; }
            set { vatPercentages = value; }
        }

        /// <summary>
        /// Only a getter: the list object is fixed and never null, and changes happen by adding to
        /// or removing from it.
        /// </summary>
        public ICollection<Guid> OrderIds
        {
            get { return orderIds; }
        }
    }
}
