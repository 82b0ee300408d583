/*
 * Three optional quantities for one product: incoming, outgoing and inventory amounts.
 */
using System;

namespace Brarovo.Data
{
    [Brarovo.Framework.Data.DataClassAttribute("InOutItem")]
    public class InOutItem
    {
        /// <summary>
        /// Each amount is nullable, so null means no figure rather than 0. Lifted decimal
        /// arithmetic on these yields null when either side is null; for example, 5 + null gives
        /// null.
        /// </summary>
        private System.Nullable<decimal> inAmount;

        private System.Nullable<decimal> outAmount;

        private System.Nullable<decimal> inventoryAmount;

        /// <summary>
        /// Leaves all three amounts null.
        /// </summary>
        public InOutItem()
        {
        }

        public InOutItem(System.Nullable<decimal> inAmount, System.Nullable<decimal> outAmount, System.Nullable<decimal> inventoryAmount)
        {
            this.inAmount = inAmount;
            this.outAmount = outAmount;
            this.inventoryAmount = inventoryAmount;
        }

        public System.Nullable<decimal> InAmount
        {
            get
            {
                return inAmount;
            }
            set
            {
                inAmount = value;
            }
        }

        public System.Nullable<decimal> OutAmount
        {
            get
            {
                return outAmount;
            }
            set
            {
                outAmount = value;
            }
        }

        public System.Nullable<decimal> InventoryAmount
        {
            get
            {
                return inventoryAmount;
            }
            set
            {
                inventoryAmount = value;
            }
        }
    }
}
