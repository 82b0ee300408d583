/*
 * Stock-change journal events for a product. The abstract base reads the product id and the new
 * remaining amount from a UserEvent after CommonEvent has filled the common fields, and
 * ProductCookEdit adds the previous amount, the cook time and the cook. Fields are readonly and
 * set only in the constructors, and the parameterless constructors are kept for ORM
 * materialization.
 */
using System;

using Brarovo.Common.Localization;
using Brarovo.Data;
using Brarovo.CashServer.Services.EventsJournal;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.EventsJournal
{
    public abstract class ProductStockEvent : CommonEvent
    {
        private readonly Guid? product;
        public Guid? Product { get { return product; } }

        /// <summary>
        /// Holds the new stock level; together with oldAmount in ProductCookEdit it shows the
        /// change, for example 12 before and 9 now is 3 fewer, although no code here subtracts
        /// them.
        /// </summary>
        private readonly decimal? amount;
        /// <summary>
        /// Новый остаток на складе
        /// </summary>
        public decimal? Amount { get { return amount; } }

        protected ProductStockEvent(UserEvent userEvent) : base(userEvent)
        {
            product = userEvent.GetAttributeGuid("product");
            amount = userEvent.GetAttributeDecimal("amount");
        }

        // NOTE used for materializing the entity by ORM
        protected ProductStockEvent()
        {
        }
    }

    public sealed class ProductCookEdit : ProductStockEvent, IProductStocksGroup
    {
        public const string EventType = "productCookEdit";

        private readonly decimal? oldAmount;
        private readonly DateTime? cookTime;
        private readonly Guid? cookedBy;

        #region Overrides of CommonEvent

        public override string DisplayName
        {
            get { return ("EventType_" + EventType).GetLocalName(); }
        }

        #endregion

        public decimal? OldAmount { get { return oldAmount; } }
        public DateTime? CookTime { get { return cookTime; } }
        public Guid? CookedBy { get { return cookedBy; } }

        /// <summary>
        /// Base constructors run first, so product and amount are already set when the three cook
        /// attributes are read.
        /// </summary>
        public ProductCookEdit(UserEvent userEvent) : base(userEvent)
        {
            oldAmount = userEvent.GetAttributeDecimal("oldAmount");
            cookTime = userEvent.GetAttributeDateTime("cookTime");
            cookedBy = userEvent.GetAttributeGuid("cookedBy");
        }

        // NOTE used for materializing the entity by ORM
        private ProductCookEdit()
        {
        }
    }
}
