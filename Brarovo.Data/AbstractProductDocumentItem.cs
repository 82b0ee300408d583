/*
 * Abstract line of a goods document holding its ordinal number, a product and a decimal amount. It
 * derives from plain Entity rather than an ordered base, so the line order is carried by num
 * instead of by a sort weight. Only the Product setter rejects null.
 */
using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /**
     * Абстрактная строка товарного документа.
     */
    [DataClass( "AbstractProductDocumentItem" )]
    [PublicAPI]
    public abstract class AbstractProductDocumentItem : Entity
    {
        /**
         * Порядковый номер строки документа
         */
        int num;

        /**
         * Продукт
         */
        [NotNullField]
        Product product;

        /**
         * Количество продукта
         */
        [HasDefaultValue]
        decimal amount;

        protected AbstractProductDocumentItem()
        {
        }

        protected AbstractProductDocumentItem( Guid id, int num, Product product, decimal amount )
            : base( id )
        {
            this.num = num;
            this.product = product;
            this.amount = amount;
        }

        /// <summary>
        /// Leaves num at 0, so a caller using this constructor must set Num afterwards if line
        /// order matters.
        /// </summary>
        protected AbstractProductDocumentItem( Guid id, Product product, decimal amount )
            : base( id )
        {
            this.product = product;
            this.amount = amount;
        }

        /** <see cref="num"/> */
        public int Num
        {
            get { return num; }
            set { num = value; }
        }

        /** <see cref="product"/> */
        public Product Product
        {
            get { return product; }
            set
            {
                // Throws ArgumentNullException instead of letting a null product replace the
                // current one.
                if ( value == null )
                    throw new ArgumentNullException( "value", "Unable to assign null to property marked as NotNull" );
                product = value;
            }
        }

        /** <see cref="amount"/> */
        public decimal Amount
        {
            get { return amount; }
            set { amount = value; }
        }
    }
}
