/*
 * Abstract layer over ProcessableDocument for documents that change store state. It adds no
 * fields, and both constructors forward unchanged.
 */
using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /**
     * Абстрактный документ, влияющий на состояние склада.
     */
    [DataClass( "AbstractStoreDocument" )]
    [PublicAPI]
    public abstract class AbstractStoreDocument : ProcessableDocument
    {
        protected AbstractStoreDocument()
        {
        }

        protected AbstractStoreDocument( Guid id, DateTime dateIncoming, string documentNumber, DocumentStatus status )
            : base( id, dateIncoming, documentNumber, status )
        {
        }

        /// <summary>
        /// Status is not passed, so it is whatever the ProcessableDocument short constructor sets.
        /// </summary>
        protected AbstractStoreDocument( Guid id, DateTime dateIncoming, string documentNumber )
            : base( id, dateIncoming, documentNumber )
        {
        }
    }
}
