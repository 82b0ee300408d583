/*
 * One product line on a blank tab, with an optional id, a required product, a position, a comment,
 * a container id and a list of stores the line excludes.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("ProductionOrderBlankItem")]
    public class ProductionOrderBlankItem
    {
        private Guid? id;
        /// <summary>
        /// Required; the Product setter throws ArgumentNullException on null and keeps the old
        /// value.
        /// </summary>
        [NotNullField]
        private Product product;
        private int position;
        private string comment;
        private Guid? containerId;
        /// <summary>
        /// Created with the item and exposed only by a getter, so an item with no exclusions has an
        /// empty list rather than null.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private readonly List<Store> excludedStores = new List<Store>();

        protected ProductionOrderBlankItem()
        {
        }

        public ProductionOrderBlankItem(Guid? id, Product product, int position, string comment)
        {
            this.id = id;
            this.product = product;
            this.position = position;
            this.comment = comment;
        }

        /// <summary>
        /// Leaves the id and the comment null and the position 0.
        /// </summary>
        public ProductionOrderBlankItem(Product product)
        {
            this.product = product;
        }

        public Guid? Id
        {
            get { return id; }
            set { id = value; }
        }

        public Product Product
        {
            get { return product; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                product = value;
            }
        }

        public int Position
        {
            get { return position; }
            set { position = value; }
        }

        public string Comment
        {
            get { return comment; }
            set { comment = value; }
        }

        /// <summary>
        /// No setter, so code outside the class cannot change this value.
        /// </summary>
        public Guid? ContainerId
        {
            get { return containerId; }
        }

        public List<Store> ExcludedStores
        {
            get { return excludedStores; }
        }
    }
}
