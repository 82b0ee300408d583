/*
 * Wraps a linq2db DataConnection around an existing connection or transaction. It picks the data
 * provider from that connection and always uses the shared CashServerMappingSchema. When a
 * deserialization context is given, it registers that context with the schema on creation and
 * resets it on disposal through IDisposable.
 */
using System;
using System.Data.Common;
using LinqToDB.Data;
using LinqToDB.Mapping;
using Brarovo.CashServer.Services.Data.DatabaseUpgrade;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.DatabaseUpgrade;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.LinqToDB
{
    internal sealed class CashServerDbManager : DataConnection, IDisposable
    {
        private readonly IDeserializationContext deserializationContext;

        /// <summary>
        /// The base constructor runs before the null check, so a null context throws only after the
        /// base connection has been set up.
        /// </summary>
        internal CashServerDbManager(DbConnection connection, IDeserializationContext deserializationContext) :
            base(DatabaseManager.GetDataProvider(connection), connection, CashServerMappingSchema.Instance)
        {
            if (deserializationContext == null)
            {
                throw new ArgumentNullException("deserializationContext");
            }

            this.deserializationContext = deserializationContext;
            CashServerMappingSchema.SetDeserializationContext(deserializationContext);
        }

        internal CashServerDbManager(DbConnection connection) :
            base(DatabaseManager.GetDataProvider(connection), connection, CashServerMappingSchema.Instance)
        {
        }

        internal CashServerDbManager(DbTransaction transaction) :
            base(DatabaseManager.GetDataProvider(transaction.Connection), transaction, CashServerMappingSchema.Instance)
        {
        }

        /// <summary>
        /// Explicit re-implementation: the schema context is reset only when disposal goes through
        /// IDisposable, as in a using block. Calling Dispose through a CashServerDbManager or
        /// DataConnection variable reaches the base Dispose alone.
        /// </summary>
        void IDisposable.Dispose()
        {
            base.Dispose();
            if (deserializationContext != null)
            {
                CashServerMappingSchema.ResetDeserializationContext(deserializationContext);
            }
        }

        /// <summary>
        /// Throws InvalidOperationException for instances built with the connection-only or
        /// transaction constructors, since those never set a context.
        /// </summary>
        public IDeserializationContext DeserializationContext
        {
            get
            {
                if (deserializationContext == null)
                {
                    throw new InvalidOperationException();
                }
                return deserializationContext;
            }
        }
    }
}
