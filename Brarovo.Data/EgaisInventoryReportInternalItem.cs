/*
 * Holds one internal write-off line of an inventory report: when and where it happened, which
 * product, how much, and which document it came from. The quantity is stored both in primary units
 * and in litres, and both are supplied by the caller rather than converted here. Objects are built
 * either by the seven-argument constructor or by the protected parameterless one followed by
 * property assignments. The item comment can only be set through its property.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Пункт списания в отчете по инвентаризации.
    /// </summary>
    [DataClassAttribute("EgaisInventoryReportInternalItem")]
    public class EgaisInventoryReportInternalItem
    {
        #region Поля
        private DateTime date;
        /// <summary>
        /// Marked not-null. The Store setter rejects null, but the constructor assigns its argument
        /// directly without that check.
        /// </summary>
        [NotNullField]
        private Store store;
        [NotNullField]
        private Product product;
        /// <summary>
        /// Номер документа.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private string documentNumber = "";
        /// <summary>
        /// The two amounts are independent fields, and nothing here keeps them consistent with each
        /// other. A caller passing 2 units of a 0.5 l product must supply 1.0 litres itself.
        /// </summary>
        [HasDefaultValue]
        private decimal amountInPrimaryUnits;
        [HasDefaultValue]
        private decimal amountInLiters;
        /// <summary>
        /// The source document's Guid. It is Guid.Empty when the object comes from the protected
        /// constructor and DocumentId is never set.
        /// </summary>
        private Guid documentId;
        /// <summary>
        /// Not a constructor argument, so it stays null until DocumentItemComment is assigned; null
        /// is accepted.
        /// </summary>
        private string documentItemComment;
        #endregion

        #region Конструкторы
        /// <summary>
        /// Leaves store and product null and documentNumber empty until the properties are
        /// assigned.
        /// </summary>
        protected EgaisInventoryReportInternalItem()
        {
        }
        /// <summary>
        /// Конструктор инициализации объекта
        /// </summary>
        public EgaisInventoryReportInternalItem(DateTime date, Store store, Product product, decimal amountInPrimaryUnits, decimal amountInLiters, Guid documentId, string documentNumber)
        {
            this.date = date;
            this.store = store;
            this.product = product;
            this.amountInPrimaryUnits = amountInPrimaryUnits;
            this.amountInLiters = amountInLiters;
            this.documentId = documentId;
            this.documentNumber = documentNumber;
        }
        #endregion

        #region Свойства
        public DateTime Date
        {
            get { return date; }
            set { date = value; }
        }
        public Store Store
        {
            get { return store; }
            // The null-coalescing throw runs before assignment. Passing null raises
            // ArgumentNullException and leaves the previous store in place.
            set { store = value ?? throw new ArgumentNullException(nameof(value), "Unable to assign null to property marked as NotNull"); }
        }
        public Product Product
        {
            get { return product; }
            set { product = value ?? throw new ArgumentNullException(nameof(value), "Unable to assign null to property marked as NotNull"); }
        }
        public decimal AmountInPrimaryUnits
        {
            get { return amountInPrimaryUnits; }
            set { amountInPrimaryUnits = value; }
        }
        public decimal AmountInLiters
        {
            get { return amountInLiters; }
            set { amountInLiters = value; }
        }
        public Guid DocumentId
        {
            get { return documentId; }
            set { documentId = value; }
        }
        /// <summary>
        /// Номер документа.
        /// </summary>
        public string DocumentNumber
        {
            get { return documentNumber; }
            // Like Store and Product, rejects null. Use an empty string for a missing number.
            set { documentNumber = value ?? throw new ArgumentNullException(nameof(value), "Unable to assign null to property marked as NotNull"); }
        }
        public string DocumentItemComment
        {
            get { return documentItemComment; }
            set { documentItemComment = value; }
        }
        #endregion
    }
}
