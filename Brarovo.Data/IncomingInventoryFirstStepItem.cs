/*
 * A first-step line of an IncomingInventory; on top of the inventory item base, it adds only a
 * reference back to the document.
 */
using System;

namespace Brarovo.Data
{
    [Brarovo.Framework.Data.DataClassAttribute("IncomingInventoryFirstStepItem")]
    public class IncomingInventoryFirstStepItem : AbstractIncomingInventoryItem
    {
        private IncomingInventory inventory;

        protected IncomingInventoryFirstStepItem()
        {
        }

        /// <summary>
        /// Passes eleven values to the base and keeps the inventory reference. It does not add
        /// itself to the document's ItemsFirstStep list.
        /// </summary>
        public IncomingInventoryFirstStepItem(System.Guid id, int num, Product product, decimal amount, System.Nullable<int> recalculationNumber, MeasureUnit unit, System.Nullable<decimal> count, System.Nullable<decimal> countGross, System.Nullable<decimal> containerCount, string comment, InventoryItemStatus status, IncomingInventory inventory)
            : base(id, num, product, amount, recalculationNumber, unit, count, countGross, containerCount, comment, status)
        {
            this.inventory = inventory;
        }

        /// <summary>
        /// Leaves inventory null until the Inventory setter is called.
        /// </summary>
        public IncomingInventoryFirstStepItem(System.Guid id, Product product, decimal amount)
            : base(id, product, amount)
        {
        }

        public IncomingInventory Inventory
        {
            get
            {
                return inventory;
            }
            set
            {
                inventory = value;
            }
        }
    }
}
