/*
 * Abstract sales document that adds no state and forwards both constructors unchanged to
 * AbstractAssemblyWriteoffOutgoingDocument.
 */
using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /**
     * Абстрактный товарный документ
     */
    [DataClass( "AbstractSalesDocument" )]
    [PublicAPI]
    public abstract class AbstractSalesDocument : AbstractAssemblyWriteoffOutgoingDocument
    {
        protected AbstractSalesDocument()
        {
        }

        /// <summary>
        /// Arguments pass through in the same order, so the accounts must be supplied in the base's
        /// parameter order.
        /// </summary>
        protected AbstractSalesDocument( Guid id, DateTime dateIncoming, string documentNumber, DocumentStatus status, User supplier, Account revenueAccount, Account revenueDebitAccount, Account accountTo, Account discountsAccount )
            : base( id, dateIncoming, documentNumber, status, supplier, revenueAccount, revenueDebitAccount, accountTo, discountsAccount )
        {
        }

        /// <summary>
        /// Short form that leaves status, supplier and accounts to the base's defaults.
        /// </summary>
        protected AbstractSalesDocument( Guid id, DateTime dateIncoming, string documentNumber )
            : base( id, dateIncoming, documentNumber )
        {
        }
    }
}
