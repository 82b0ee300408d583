/*
 * Named tab of a blank, tied to a store or a franchise store id, with a number and an ordered list
 * of blank items.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("ProductionOrderBlankTab")]
    public class ProductionOrderBlankTab
    {
        private string name;
        private Store store;
        private Guid? franchiseStoreId;
        private int num;
        /// <summary>
        /// Items are edited in place through the list, which is never replaced, so Name, Store and
        /// Num can change without touching the items.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private readonly List<ProductionOrderBlankItem> blankItems = new List<ProductionOrderBlankItem>();

        /// <summary>
        /// Leaves the name, store and franchise store id null and num at 0.
        /// </summary>
        public ProductionOrderBlankTab()
        {
        }

        public ProductionOrderBlankTab(string name, Store store, int num)
        {
            this.name = name;
            this.store = store;
            this.num = num;
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public Store Store
        {
            get { return store; }
            set { store = value; }
        }

        public Guid? FranchiseStoreId
        {
            get { return franchiseStoreId; }
            set { franchiseStoreId = value; }
        }

        public int Num
        {
            get { return num; }
            set { num = value; }
        }

        public List<ProductionOrderBlankItem> BlankItems
        {
            get { return blankItems; }
        }
    }
}
