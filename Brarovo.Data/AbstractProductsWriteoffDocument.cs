/*
 * Abstract document writing goods off one store to one account, with an optional counteragent and
 * session id. It also carries three nullable flags: automatic creation, a corrected write-off and
 * editability. Store and account are guarded against null only by their setters, since the
 * constructors assign them directly. The flags are bool? with initial values false, false and
 * true, so code reading them has to handle null as well as the two truth values. Every other
 * member is a field-backed property with no checks.
 */
using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>Документ о списании товаров</summary>
    [DataClass( "AbstractProductsWriteoffDocument" )]
    [PublicAPI]
    public abstract class AbstractProductsWriteoffDocument : AbstractStoreDocument, ManualOrAutomaticDocument, PartiallyProcessableDocument
    {
        /// <summary>Склад</summary>
        [NotNullField]
        private Store store;

        /// <summary>Счет списания</summary>
        [NotNullField]
        private Account accountTo;

        /// <summary>Контрагент</summary>
        private User counteragentTo;

        /// <summary>ID смены, к которой привязан данный документ</summary>
        [Obsolete( "Deprecated in Java code" )]
        private Guid? operationalDayId;

        /// <summary>Авт?</summary>
        [HasDefaultValue]
        private bool? isAutomatic = false;

        /// <summary>ID смены, к которой привязан данный документ</summary>
        private Guid? sessionId;

        /// <summary>Было ли сделано скорректированное списание</summary>
        [HasDefaultValue]
        private bool? isCorrected = false;

        /// <summary>Можно ли менять содержимое документа (только для автоматически созданных)</summary>
        [HasDefaultValue]
        private bool? editable = true;

        protected AbstractProductsWriteoffDocument()
        {
        }

        /// <summary>
        /// Variant carrying an explicit document status through to AbstractStoreDocument.
        /// </summary>
        protected AbstractProductsWriteoffDocument( Guid id, DateTime dateIncoming, string documentNumber, DocumentStatus status, Store store,
                                                    Account accountTo )
            : base( id, dateIncoming, documentNumber, status )
        {
            this.store = store;
            this.accountTo = accountTo;
        }

        /// <summary>
        /// Omits status, leaving it to the base constructor chain.
        /// </summary>
        protected AbstractProductsWriteoffDocument( Guid id, DateTime dateIncoming, string documentNumber, Store store,
                                                    Account accountTo )
            : base( id, dateIncoming, documentNumber )
        {
            this.store = store;
            this.accountTo = accountTo;
        }

        /// <see cref="store"/>
        public Store Store
        {
            get { return store; }
            set
            {
                // Rejects null, matching the NotNullField mark on store.
                if ( value == null )
                    throw new ArgumentNullException( "value", "Unable to assign null to property marked as NotNull" );
                store = value;
            }
        }

        /// <see cref="accountTo"/>
        public Account AccountTo
        {
            get { return accountTo; }
            set
            {
                // Same null guard for the write-off account.
                if ( value == null )
                    throw new ArgumentNullException( "value", "Unable to assign null to property marked as NotNull" );
                accountTo = value;
            }
        }

        /// <see cref="counteragentTo"/>
        public User CounteragentTo
        {
            get { return counteragentTo; }
            set { counteragentTo = value; }
        }

        /// <see cref="operationalDayId"/>
        [Obsolete( "Deprecated in Java code" )]
        public Guid? OperationalDayId
        {
            // Marked obsolete. SessionId is a separate field, and neither setter updates the
            // other.
            get { return operationalDayId; }
            set { operationalDayId = value; }
        }

        /// <see cref="isAutomatic"/>
        public bool? IsAutomatic
        {
            // Can return null even though the field starts as false, once null has been assigned.
            get { return isAutomatic; }
            set { isAutomatic = value; }
        }

        /// <see cref="sessionId"/>
        public Guid? SessionId
        {
            get { return sessionId; }
            set { sessionId = value; }
        }

        /// <see cref="isCorrected"/>
        public bool? IsCorrected
        {
            get { return isCorrected; }
            set { isCorrected = value; }
        }

        /// <see cref="editable"/>
        public bool? Editable
        {
            // Starts as true. The field comment ties this flag to automatically created documents,
            // but nothing here links it to IsAutomatic.
            get { return editable; }
            set { editable = value; }
        }
    }
}
