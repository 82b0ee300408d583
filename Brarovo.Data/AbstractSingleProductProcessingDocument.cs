/*
 * Abstract document for processing one product between a source and a target store. It holds the
 * product, an optional container id, the amount and its measure unit. Store handling comes from
 * AbstractStorePairDocument. Only Product is guarded against null, and only by its setter; amount
 * and unit are stored as given.
 */
using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /** Абстрактный документ для внутренней обработки продукта */
    [DataClass( "AbstractSingleProductProcessingDocument" )]
    [PublicAPI]
    public abstract class AbstractSingleProductProcessingDocument : AbstractStorePairDocument
    {
        /**
         * Обрабатываемый продукт
         */
        [NotNullField]
        Product product;

        /**
         * ID продукции
         */
        Guid? containerId;

        /**
        * Количество продукта
        */
        [HasDefaultValue]
        decimal amount;

        /**
         * ID Единицы измерения количества обрабатываемого продукта
         */
        MeasureUnit amountUnit;

        protected AbstractSingleProductProcessingDocument()
        {
        }

        /// <summary>
        /// Full form: status and both stores go to the base, while the product data is kept here.
        /// </summary>
        protected AbstractSingleProductProcessingDocument( Guid id, DateTime dateIncoming, string documentNumber, DocumentStatus status, Store storeFrom, Store storeTo, Product product, Guid? containerId, decimal amount, MeasureUnit amountUnit )
            : base( id, dateIncoming, documentNumber, status, storeFrom, storeTo )
        {
            this.product = product;
            this.containerId = containerId;
            this.amount = amount;
            this.amountUnit = amountUnit;
        }

        /// <summary>
        /// Short form that leaves both stores, containerId and amountUnit null and status at the
        /// base default.
        /// </summary>
        protected AbstractSingleProductProcessingDocument( Guid id, DateTime dateIncoming, string documentNumber, Product product, decimal amount )
            : base( id, dateIncoming, documentNumber )
        {
            this.product = product;
            this.amount = amount;
        }

        /**
         * Продукт, к-й необходимо подвергнуть обработке
         */
        public Product Product
        {
            get { return product; }
            set
            {
                // Throws instead of accepting a null product, enforcing the NotNullField mark
                // after construction.
                if ( value == null )
                    throw new ArgumentNullException( "value", "Unable to assign null to property marked as NotNull" );
                product = value;
            }
        }

        /// <see cref="containerId"/>
        public Guid? ContainerId
        {
            get { return containerId; }
            set { containerId = value; }
        }

        /**
         * Кол-во обрабатываемого продукта
         */
        public decimal Amount
        {
            // Accepts any decimal, including 0 and negative values.
            get { return amount; }
            set { amount = value; }
        }

        /**
         * Единица измерения количества обрабатываемого продукта
         */
        public MeasureUnit AmountUnit
        {
            get { return amountUnit; }
            set { amountUnit = value; }
        }
    }
}
