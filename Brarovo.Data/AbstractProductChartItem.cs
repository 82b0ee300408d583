/*
 * Abstract persisted base for one line of an assembly or production chart, pairing a product with
 * three decimal quantities: amount in, average yield norm and amount out. Ordering comes from
 * OrderedHibernateEntity, and the two full constructors differ only in whether a sort weight is
 * handed to that base. Only the Product setter checks for null. The constructors and the amount
 * setters store whatever they receive, including zero or negative quantities.
 */
using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /**
     * Элемент сборочной или производственной карты
     */
    [DataClass( "AbstractProductChartItem" )]
    [PublicAPI]
    public abstract class AbstractProductChartItem : OrderedHibernateEntity
    {
        /**
         * Продукт
         */
        [NotNullField]
        Product product;

        /**
         * Кол-во на входе
         */
        [HasDefaultValue]
        decimal amountIn;

        /**
         * Средняя норма выхода
         */
        [HasDefaultValue]
        decimal amountMiddle;

        /**
         * Кол-во на выходе
         */
        [HasDefaultValue]
        decimal amountOut;

        /// <summary>
        /// Leaves product null and all three amounts at 0 until they are assigned through the
        /// properties.
        /// </summary>
        protected AbstractProductChartItem()
        {
        }

        protected AbstractProductChartItem( Guid id, double sortWeight, Product product, decimal amountIn, decimal amountMiddle, decimal amountOut )
            : base( id, sortWeight )
        {
            this.product = product;
            this.amountIn = amountIn;
            this.amountMiddle = amountMiddle;
            this.amountOut = amountOut;
        }

        /// <summary>
        /// Same as the weighted constructor, but the base receives only the id, so the sort weight
        /// is whatever that base constructor sets.
        /// </summary>
        protected AbstractProductChartItem( Guid id, Product product, decimal amountIn, decimal amountMiddle, decimal amountOut )
            : base( id )
        {
            this.product = product;
            this.amountIn = amountIn;
            this.amountMiddle = amountMiddle;
            this.amountOut = amountOut;
        }

        /** <see cref="product"/> */
        public Product Product
        {
            get { return product; }
            set
            {
                // Enforces the NotNullField mark on product at assignment time by throwing
                // ArgumentNullException with the parameter name "value".
                if ( value == null )
                    throw new ArgumentNullException( "value", "Unable to assign null to property marked as NotNull" );
                product = value;
            }
        }

        /** <see cref="amountIn"/> */
        public decimal AmountIn
        {
            get { return amountIn; }
            set { amountIn = value; }
        }

        /** <see cref="amountMiddle"/> */
        public decimal AmountMiddle
        {
            get { return amountMiddle; }
            set { amountMiddle = value; }
        }

        /** <see cref="amountOut"/> */
        public decimal AmountOut
        {
            get { return amountOut; }
            set { amountOut = value; }
        }
    }
}
