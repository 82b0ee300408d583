using System.Collections.Generic;
using Brarovo.Common;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Результат создания накладной на приход.
    /// </summary>
    [DataClassAttribute("EgaisInvoiceCreateResult")] 
    public class EgaisInvoiceCreateResult
    {
        #region Поля
        /// <summary>
        /// Созданная накладная.
        /// </summary>
        private EgaisOutgoingInvoice invoice;
        /// <summary>
        /// Список запросов.
        /// </summary>
        private List<EgaisAbstractQuery> queries;
        #endregion

        #region Конструкторы
        protected EgaisInvoiceCreateResult()
        {
		}

        /// <summary>
        /// Конструктор инициализации объекта
        /// </summary>
        public EgaisInvoiceCreateResult(EgaisOutgoingInvoice invoice)
        {
            // Queries stays null until it is set; it is not an empty list.
            this.invoice = invoice;
        }
        #endregion

        #region Свойства

        /// <summary>
        /// Созданная накладная.
        /// </summary>
        public EgaisOutgoingInvoice Invoice
        {
            get { return invoice; }
            set { invoice = value; }
        }
        /// <summary>
        /// Список запросов.
        /// </summary>
        public List<EgaisAbstractQuery> Queries
        {
            // Null means no queries were assigned.
            get { return queries; }
            set { queries = value; }
        }
        #endregion
    }
}
