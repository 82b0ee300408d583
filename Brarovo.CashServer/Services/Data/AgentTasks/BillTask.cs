using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data.AgentTasks
{
    /// <summary>
    /// Данные запроса отправки чека на ККМ.
    /// </summary>
    [DataClass("BillTask")]
    public class BillTask : CashRegisterTask
    {
        /// <summary>
        /// Sales are added to the list that the constructor creates; only the copy to and from the
        /// front message replaces it, which keeps the NotNullField rule.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private List<ChequeSale> sales;
        private bool storno;
        private bool isCancellation;
        /// <summary>
        /// CancellingSaleNumber is only used when IsCancellation is true. When it is false, the
        /// value stays at its default.
        /// </summary>
        [HasDefaultValue]
        private int cancellingSaleNumber;
        [HasDefaultValue]
        private decimal? discount;
        [HasDefaultValue]
        private decimal? increase;
        [HasDefaultValue]
        private decimal? discountSum;
        [HasDefaultValue]
        private decimal? increaseSum;
        /// <summary>
        /// TableNumber is the printable table number and may be null. TableNum is a separate
        /// internal int with a default, so a bill without a table still has a TableNum.
        /// </summary>
        private string tableNumber;
        [HasDefaultValue]
        private int orderNum;
        [HasDefaultValue]
        private int tableNum;
        [HasDefaultValue]
        private bool printNds;
        [HasDefaultValue]
        private bool printArticle;
        private XElement textAfterCheque;
        private XElement textBeforeCheque;

        /// <summary>
        /// Продажи в чеке.
        /// </summary>
        public List<ChequeSale> Sales
        {
            get
            {
                return sales;
            }
            private set
            {
                sales = value;
            }
        }

        /// <summary>
        /// If true - чек аннулирования.
        /// </summary>
        public bool Storno
        {
            get
            {
                return storno;
            }
            set
            {
                storno = value;
            }
        }

        /// <summary>
        /// Если true - чек отмены последней продажи (при сторно).
        /// </summary>
        public bool IsCancellation
        {
            get
            {
                return isCancellation;
            }
            set
            {
                isCancellation = value;
            }
        }

        /// <summary>
        /// Если isCancellation - то тут порядковый номер отменяемой продажи.
        /// </summary>
        public int CancellingSaleNumber
        {
            get
            {
                return cancellingSaleNumber;
            }
            set
            {
                cancellingSaleNumber = value;
            }
        }

        /// <summary>
        /// Общая сумма процентной скидки.
        /// </summary>
        public decimal? Discount
        {
            get
            {
                return discount;
            }
            set
            {
                discount = value;
            }
        }

        /// <summary>
        /// Общая сумма процентной накрутки.
        /// </summary>
        public decimal? Increase
        {
            get
            {
                return increase;
            }
            set
            {
                increase = value;
            }
        }

        /// <summary>
        /// Общая сумма процентной скидки из-за выбрасывания.
        /// </summary>
        public decimal? DiscountSum
        {
            get
            {
                return discountSum;
            }
            set
            {
                discountSum = value;
            }
        }

        /// <summary>
        /// Общая сумма процентной накрутки.
        /// </summary>
        public decimal? IncreaseSum
        {
            get
            {
                return increaseSum;
            }
            set
            {
                increaseSum = value;
            }
        }

        /// <summary>
        /// Номер стола или null, если у заказа стола нет.
        /// </summary>
        [CanBeNull]
        public string TableNumber
        {
            get
            {
                return tableNumber;
            }
            set
            {
                tableNumber = value;
            }
        }

        /// <summary>
        /// Номер заказа.
        /// </summary>
        public int OrderNum
        {
            get
            {
                return orderNum;
            }
            set
            {
                orderNum = value;
            }
        }

        /// <summary>
        /// Внутренний номер стола
        /// </summary>
        public int TableNum
        {
            get
            {
                return tableNum;
            }
            set
            {
                tableNum = value;
            }
        }

        /// <summary>
        /// Печатать ли НДС в чеке. Может быть true только если в компании указан ИНН.
        /// </summary>
        public bool PrintNds
        {
            get
            {
                return printNds;
            }
            set
            {
                printNds = value;
            }
        }

        /// <summary>
        /// Печатать ли номер блюда в чеке (левая колонка)
        /// </summary>
        public bool PrintArticle
        {
            get
            {
                return printArticle;
            }
            set
            {
                printArticle = value;
            }
        }

        /// <summary>
        /// Текст, печатаемый в чеке после заказа.
        /// </summary>
        [CanBeNull]
        public XElement TextAfterCheque
        {
            get
            {
                return textAfterCheque;
            }
            set
            {
                textAfterCheque = value;
            }
        }

        /// <summary>
        /// Текст, печатаемый в чеке до блюд и сумм.
        /// </summary>
        [CanBeNull]
        public XElement TextBeforeCheque
        {
            get
            {
                return textBeforeCheque;
            }
            set
            {
                textBeforeCheque = value;
            }
        }

        /// <summary>
        /// TextAfterCheque as the cash register's driver prints it.
        /// </summary>
        [CanBeNull]
        public string TextAfterChequeString { get; set; }

        /// <summary>
        /// TextBeforeCheque as the cash register's driver prints it.
        /// </summary>
        [CanBeNull]
        public string TextBeforeChequeString { get; set; }

        /// <summary>
        /// Идентификатор ресторанного заказа.
        /// </summary>
        public Guid? OrderId { get; set; }

        [HasDefaultValue]
        private decimal resultSum;
        [HasDefaultValue]
        private decimal prepaymentSum;

        /// <summary>
        /// The sum the cheque is printed for; change is what the payments exceed it by.
        /// </summary>
        public decimal ResultSum
        {
            get { return resultSum; }
            set { resultSum = value; }
        }

        /// <summary>
        /// The prepayments already taken for the order that this cheque counts as paid.
        /// </summary>
        public decimal PrepaymentSum
        {
            get { return prepaymentSum; }
            set { prepaymentSum = value; }
        }

        /// <summary>
        /// A purchase (buy) cheque rather than a sale.
        /// </summary>
        public bool IsBuy { get; set; }

        /// <summary>
        /// The discount, increase, local tax and VAT lines printed under the sales; each list
        /// starts empty.
        /// </summary>
        public List<ChequeTaskDiscountIncreaseItem> Discounts { get; private set; } = new List<ChequeTaskDiscountIncreaseItem>();

        public List<ChequeTaskDiscountIncreaseItem> Increases { get; private set; } = new List<ChequeTaskDiscountIncreaseItem>();

        public List<ChequeTaskDiscountIncreaseItem> LocalTaxes { get; private set; } = new List<ChequeTaskDiscountIncreaseItem>();

        public List<ChequeTaskDiscountIncreaseItem> LocalTaxVats { get; private set; } = new List<ChequeTaskDiscountIncreaseItem>();

        public List<ChequeTaskDiscountIncreaseItem> Vats { get; private set; } = new List<ChequeTaskDiscountIncreaseItem>();

        /// <summary>
        /// Fiscal tags of the whole cheque; null until a tag is added.
        /// </summary>
        [CanBeNull]
        public List<FiscalTag> FiscalTags { get; set; }

        protected BillTask()
        {
            // Both BillTask constructors must set these same defaults. Discount and increase
            // fields start at zero, not null, even though their type allows null.
            sales = new List<ChequeSale>();
            Discount = 0;
            Increase = 0;
            DiscountSum = 0;
            IncreaseSum = 0;
        }

        /// <summary>
        /// Storno and IsCancellation are the only flags set here. The rest of the bill (sales,
        /// discounts, table and print options) is filled in afterwards through the properties.
        /// </summary>
        public BillTask(bool success, Guid? id, Guid? deviceId, bool storno, bool isCancellation)
            : base(success, id, deviceId)
        {
            sales = new List<ChequeSale>();
            Discount = 0;
            Increase = 0;
            DiscountSum = 0;
            IncreaseSum = 0;
            Storno = storno;
            IsCancellation = isCancellation;
        }
    }
}
