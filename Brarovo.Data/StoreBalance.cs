/*
 * Records, for one store, a quantity per product and a sum per product in two separate
 * dictionaries keyed by Product. Both dictionaries are created with the object and are readonly,
 * so callers change their contents in place but cannot replace them. The two maps are independent,
 * and nothing here keeps their key sets in step.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("StoreBalance")]
    public class StoreBalance
    {
        #region Constructors

        protected StoreBalance()
        {
        }

        public StoreBalance(Store store)
        {
            this.store = store;
        }

        #endregion

        #region Properties

        [NotNullField]
        private Store store;

        public Store Store
        {
            get { return store; }
            set
            {
                if (value == null) throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                store = value;
            }
        }

        [NotNullField, HasDefaultValue]
        private readonly Dictionary<Product, decimal> amounts = new Dictionary<Product, decimal>();

        /// <summary>
        /// Returns the live dictionary, so a caller's additions or removals change this balance
        /// directly.
        /// </summary>
        public Dictionary<Product, decimal> Amounts
        {
            get { return amounts; }
        }

        [NotNullField, HasDefaultValue]
        private readonly Dictionary<Product, decimal> sums = new Dictionary<Product, decimal>();

        public Dictionary<Product, decimal> Sums
        {
            get { return sums; }
        }

        #endregion
    }
}
