/*
 * A mutable record of a write-off: an amount of one product from a store on a date, with an
 * optional map from component products to decimal quantities. Every field is nullable or a
 * reference. The five-argument constructor leaves the map null, so readers must check
 * AssemblyChart before enumerating it.
 */
using System;
using System.Collections.Generic;

namespace Brarovo.Data
{
    [Brarovo.Framework.Data.DataClassAttribute("AssemblyWriteoffItemInfo")]
    public class AssemblyWriteoffItemInfo
    {
        private System.Nullable<System.Guid> id;

        private Product product;

        private Store store;

        private System.Nullable<decimal> amount;

        private System.Nullable<System.DateTime> date;

        /// <summary>
        /// The map is keyed by Product, so lookups depend on Product's own equality. It starts null
        /// and changes only through the AssemblyChart setter.
        /// </summary>
        private System.Collections.Generic.Dictionary<Product, decimal> assemblyChart;

        public AssemblyWriteoffItemInfo()
        {
        }

        /// <summary>
        /// Stores the arguments as given, with no validation. A null amount or date stays null
        /// rather than becoming zero or a default date.
        /// </summary>
        public AssemblyWriteoffItemInfo(System.Nullable<System.Guid> id, Product product, Store store, System.Nullable<decimal> amount, System.Nullable<System.DateTime> date)
        {
            this.id = id;
            this.product = product;
            this.store = store;
            this.amount = amount;
            this.date = date;
        }

        public System.Nullable<System.Guid> Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        public Product Product
        {
            get
            {
                return product;
            }
            set
            {
                product = value;
            }
        }

        public Store Store
        {
            get
            {
                return store;
            }
            set
            {
                store = value;
            }
        }

        public System.Nullable<decimal> Amount
        {
            get
            {
                return amount;
            }
            set
            {
                amount = value;
            }
        }

        public System.Nullable<System.DateTime> Date
        {
            get
            {
                return date;
            }
            set
            {
                date = value;
            }
        }

        /// <summary>
        /// The setter replaces the whole dictionary reference. Changing the returned dictionary
        /// changes this object's chart directly.
        /// </summary>
        public System.Collections.Generic.Dictionary<Product, decimal> AssemblyChart
        {
            get
            {
                return assemblyChart;
            }
            set
            {
                assemblyChart = value;
            }
        }
    }
}
