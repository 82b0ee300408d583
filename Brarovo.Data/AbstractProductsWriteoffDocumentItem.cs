/*
 * Abstract write-off line that adds a product size, an amount recalculation factor and a map of
 * replaced assembly components. These sit on top of the product, unit and amount inherited from
 * the document line chain. The map has no initializer and no constructor fills it, so it stays
 * null until CorrectedAssemblyChartItems is assigned.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>Сведения о товаре в документе о списании товаров</summary>
    [DataClass( "AbstractProductsWriteoffDocumentItem" )]
    [PublicAPI]
    public abstract class AbstractProductsWriteoffDocumentItem : AbstractProductWithUnitDocumentItem, ProductSizeDocumentItem, WithProductSize, AssemblyWriteoffItem
    {
        /// <summary>Спецификация размера продукта</summary>
        private ProductSize productSize;

        /// <summary>Замещаемые сборочные компоненты</summary>
        private Dictionary<Product, decimal> correctedAssemblyChartItems;

        /// <summary>Коэффициент пересчета количества продукта</summary>
        [HasDefaultValue]
        private decimal amountFactor;

        protected AbstractProductsWriteoffDocumentItem()
        {
        }

        /// <summary>
        /// Full variant also stores the product size and amount factor; amountUnit is passed up to
        /// AbstractProductWithUnitDocumentItem.
        /// </summary>
        protected AbstractProductsWriteoffDocumentItem( Guid id, int num, Product product, decimal amount, MeasureUnit amountUnit, ProductSize productSize, decimal amountFactor )
            : base( id, num, product, amount, amountUnit )
        {
            this.productSize = productSize;
            this.amountFactor = amountFactor;
        }

        /// <summary>
        /// Leaves productSize and amountUnit null and num at 0.
        /// </summary>
        protected AbstractProductsWriteoffDocumentItem( Guid id, Product product, decimal amount, decimal amountFactor )
            : base( id, product, amount )
        {
            this.amountFactor = amountFactor;
        }

        /// <see cref="productSize"/>
        public ProductSize ProductSize
        {
            get { return productSize; }
            set { productSize = value; }
        }

        /// <see cref="amountFactor"/>
        public decimal AmountFactor
        {
            get { return amountFactor; }
            set { amountFactor = value; }
        }

        /// <see cref="correctedAssemblyChartItems"/>
        public Dictionary<Product, decimal> CorrectedAssemblyChartItems
        {
            // Returns the stored dictionary itself, so a caller's changes to it are seen by every
            // other holder. Keys are matched by Product's own equality.
            get { return correctedAssemblyChartItems; }
            set { correctedAssemblyChartItems = value; }
        }
    }
}
