/*
 * Records one inventory line as an event: the store and product counted, the required amount, and
 * the accounts for surplus and shortage, tied to an inventory and its item by optional ids. The
 * full constructor passes id, department and date to BrarovoEvent and fills eight fields. The
 * short constructor passes only id and date and leaves all of them unset. No constructor sets
 * Conception or SessionId, so they must be assigned through their setters.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Запись о строке инвентаризации.
    /// </summary>
    [DataClass("ProductInventoryEvent")]
    public class ProductInventoryEvent : BrarovoEvent
    {
        /// <summary>
        /// Parameterless and protected, so only subclasses or reflection-based loading can create
        /// an empty instance.
        /// </summary>
        protected ProductInventoryEvent() { }
        
        /// <summary>
        ///Инициализирует запись о строке инвентаризации
        /// </summary>
        public ProductInventoryEvent(Guid id, DepartmentEntity department, DateTime date, Guid? inventoryId, Guid? inventoryItemId, string inventoryNumber, Store store, Product product, Decimal? amountRequired, Account accountSurplus, Account accountShortage) : base(id, department, date)
        {
            this.inventoryId = inventoryId;
            this.inventoryItemId = inventoryItemId;
            this.inventoryNumber = inventoryNumber;
            this.store = store;
            this.product = product;
            this.amountRequired = amountRequired;
            this.accountSurplus = accountSurplus;
            this.accountShortage = accountShortage;
        }

        /// <summary>
        /// Leaves every field of this class null, and callers fill the line through the setters
        /// afterward.
        /// </summary>
        public ProductInventoryEvent(Guid id, DateTime date) : base(id, date)
        {
        }
        
        private Guid? inventoryId;

        public Guid? InventoryId
        {
            get { return inventoryId; }
            set { inventoryId = value; }
        }
        
        private Guid? inventoryItemId;

        public Guid? InventoryItemId
        {
            get { return inventoryItemId; }
            set { inventoryItemId = value; }
        }

		private string inventoryNumber;
        
        public string InventoryNumber
        {
            get { return inventoryNumber; }
            set { inventoryNumber = value; }
        }
        
        private Store store;

        public Store Store
        {
            get { return store; }
            set { store = value; }
        }
        
        private Product product;

        public Product Product
        {
            get { return product; }
            set { product = value; }
        }
        
        /// <summary>
        /// Nullable, so a line can carry no required amount at all, which is distinct from a
        /// required amount of zero.
        /// </summary>
        private Decimal? amountRequired;

        public Decimal? AmountRequired
        {
            get { return amountRequired; }
            set { amountRequired = value; }
        }
        
        private Account accountSurplus;

        public Account AccountSurplus
        {
            get { return accountSurplus; }
            set { accountSurplus = value; }
        }
        
        private Account accountShortage;

        public Account AccountShortage
        {
            get { return accountShortage; }
            set { accountShortage = value; }
        }
        
        private Conception conception;

        public Conception Conception
        {
            get { return conception; }
            set { conception = value; }
        }
        
        /// <summary>
        /// Assigned by no constructor, so it stays null until SessionId is set.
        /// </summary>
        private Guid? sessionId;

        //id звена инвентаризации, к котрому относится строка
        public Guid? SessionId
        {
            get { return sessionId; }
            set { sessionId = value; }
        }
    }
}
