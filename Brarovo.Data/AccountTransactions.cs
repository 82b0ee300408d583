/*
 * Two stock-accounting transaction entities, each a thin layer over a base class.
 * ProductIncomeTransaction adds no state, and its constructors hand every argument to
 * AbstractVatTransaction. ProductInventoryCorrection extends AccountingTransaction with a link to
 * a ProductInventoryEvent. That link is set by its full constructor or by the InventoryEvent
 * property. Each class also has a protected parameterless constructor that sets nothing of its
 * own.
 */
using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

// ReSharper disable once CheckNamespace

namespace Brarovo.Data
{
    /// <summary>
    /// Транзакция прихода продукта на склад.
    /// Обычная транзакция с обязательной суммой (в принципе, она возможна и без суммы -
    /// см. [#23839])
    /// 
    /// Существует 2 типа транзакции прихода продукта на склад
    /// <see cref="TransactionType.PRODUCT_VIRT_INCOME"/> и <see cref="TransactionType.PRODUCT_INCOME"/>
    /// </summary>
    [DataClass("ProductIncomeTransaction")]
    public class ProductIncomeTransaction : AbstractVatTransaction
    {
        /// <summary>
        /// Sets nothing itself, so the object holds whatever defaults the base parameterless
        /// constructor gives; only derived classes or reflection can call it.
        /// </summary>
        protected ProductIncomeTransaction()
        {
        }

        /// <summary>
        /// Passes every argument unchanged to the base, including the nullable sum, so a null sum
        /// is not rejected here.
        /// </summary>
        public
        ProductIncomeTransaction(Guid id, DepartmentEntity department, DateTime date, ProductSize productSize, 
                                 TransactionType type, AccountingTransactionPart from, AccountingTransactionPart to,
                                 decimal? sum, string num, Guid? documentId, Guid? documentItemId, string comment,
                                 Guid? sessionId
                                 )
            : base(id, department, date, productSize, type, from, to, sum, num, documentId, documentItemId, comment, sessionId)
        {
        }

        /// <summary>
        /// Short form that supplies only id, date, type and the two transaction parts. Department,
        /// product size, sum, numbers, document links, comment and session are left to the base
        /// short constructor.
        /// </summary>
        public
        ProductIncomeTransaction(Guid id, DateTime date, TransactionType type,
                                 AccountingTransactionPart from, AccountingTransactionPart to
                                 )
            : base(id, date, type, from, to)
        {
        }
    }

    /// <summary>
    /// Транзакция коррекции инвентаризации.
    /// </summary>
    [DataClass("ProductInventoryCorrection")]
    public class ProductInventoryCorrection : AccountingTransaction
    {
        /// <summary>
        /// <see cref="ProductInventoryEvent"/>.
        /// </summary>
        private ProductInventoryEvent inventoryEvent;

        protected ProductInventoryCorrection()
        {
        }


        /// <summary>
        /// Takes the same arguments as the full income constructor plus inventoryEvent last; the
        /// base receives all but that one.
        /// </summary>
        public
        ProductInventoryCorrection(Guid id, DepartmentEntity department, DateTime date, ProductSize productSize,
                                   TransactionType type, AccountingTransactionPart from,
                                   AccountingTransactionPart to, decimal? sum, string num, Guid? documentId,
                                   Guid? documentItemId, string comment, Guid? sessionId, ProductInventoryEvent inventoryEvent)
            : base(id, department, date, productSize, type, from, to, sum, num, documentId, documentItemId, comment, sessionId)
        {
            // Stored as given, with no null check.
            this.inventoryEvent = inventoryEvent;
        }

        /// <summary>
        /// Takes no event, so InventoryEvent stays null until the setter is called.
        /// </summary>
        public
        ProductInventoryCorrection(Guid id, DateTime date,
                                   TransactionType type, AccountingTransactionPart from, AccountingTransactionPart to
                                   )
            : base(id, date, type, from, to)
        {
        }

        /// <summary>
        /// Has no validation, so the link can be replaced or cleared after construction.
        /// </summary>
        public ProductInventoryEvent InventoryEvent
        {
            get
            {
                return this.inventoryEvent;
            }
            set
            {
                this.inventoryEvent = value;
            }
        }
    }
}
