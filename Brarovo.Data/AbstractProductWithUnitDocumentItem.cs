/*
 * Extends the document line with the measure unit of its amount and an optional container id, both
 * plain references with unchecked setters.
 */
using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /**
     * Сведения о товаре в изменяемом документе
     */
    [DataClass( "AbstractProductWithUnitDocumentItem" )]
    [PublicAPI]
    public abstract class AbstractProductWithUnitDocumentItem : AbstractProductDocumentItem
    {
        /**
         * Единица измерения количества продукта
         */
        private MeasureUnit amountUnit;

        /**
         * ID продукции
         */
        private Guid? containerId;

        protected AbstractProductWithUnitDocumentItem()
        {
        }

        protected AbstractProductWithUnitDocumentItem( Guid id, int num, Product product, decimal amount, MeasureUnit amountUnit )
            : base( id, num, product, amount )
        {
            this.amountUnit = amountUnit;
        }

        /// <summary>
        /// Leaves amountUnit null and num at 0. No constructor sets containerId; it is assigned
        /// only through ContainerId.
        /// </summary>
        protected AbstractProductWithUnitDocumentItem( Guid id, Product product, decimal amount )
            : base( id, product, amount )
        {
        }

        /// <see cref="amountUnit"/>
        public MeasureUnit AmountUnit
        {
            get { return amountUnit; }
            set { amountUnit = value; }
        }

        /// <see cref="containerId"/>
        public Guid? ContainerId
        {
            get { return containerId; }
            set { containerId = value; }
        }
    }
}
