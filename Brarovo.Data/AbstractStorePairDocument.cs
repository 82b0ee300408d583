/*
 * Abstract document moving product from one store to another, adding source and target stores to
 * AbstractStoreDocument. Neither store is marked NotNull and the setters do no checks, so either
 * can be null. Nothing here requires the two stores to differ.
 */
using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /**
     * Абстрактный документ о перемещении продукта со склада на склад.
     */
    [DataClass( "AbstractStorePairDocument" )]
    [PublicAPI]
    public abstract class AbstractStorePairDocument : AbstractStoreDocument
    {
        /**
         * Склад откуда
         */
        private Store storeFrom;

        /**
         * Склад куда
         */
        private Store storeTo;

        protected AbstractStorePairDocument()
        {
        }

        protected AbstractStorePairDocument( Guid id, DateTime dateIncoming, string documentNumber, DocumentStatus status, Store storeFrom, Store storeTo )
            : base( id, dateIncoming, documentNumber, status )
        {
            this.storeFrom = storeFrom;
            this.storeTo = storeTo;
        }

        /// <summary>
        /// Leaves both stores null; they must then be set through StoreFrom and StoreTo.
        /// </summary>
        protected AbstractStorePairDocument( Guid id, DateTime dateIncoming, string documentNumber )
            : base( id, dateIncoming, documentNumber )
        {
        }

        /**
         * Склад откуда
         */
        public Store StoreFrom
        {
            get { return storeFrom; }
            set { storeFrom = value; }
        }

        /**
         * Склад куда
         */
        public Store StoreTo
        {
            get { return storeTo; }
            set { storeTo = value; }
        }
    }
}
