/*
 * Typed LinqToDB data context for the server events database, with one table per event kind:
 * session closings, item sales, order payments and pay-ins/outs. The constructor only forwards the
 * connection, reader-writer lock, access mode and log writer to VersionedDbDataContext, and each
 * property calls GetTable on every access.
 */
using System.Data.Common;
using System.IO;
using System.Threading;
using LinqToDB;
using Brarovo.CashServer.LinqToDB;

namespace Brarovo.CashServer.Data.Entities.Events.Server
{
	public sealed class EventsDataContext : VersionedDbDataContext
	{
		#region constructors

		public EventsDataContext(DbConnection connection, ReaderWriterLockSlim sync, AccessMode mode, TextWriter logStream)
			: base(connection, sync, mode, logStream)
		{
		}

		#endregion

		#region Entities

		public ITable<CloseSessionEvent> CloseSessionEvents
		{
			get
			{
				return this.GetTable<CloseSessionEvent>();
			}
		}

		public ITable<ItemSaleEvent> ItemSaleEvents
		{
			get
			{
				return this.GetTable<ItemSaleEvent>();
			}
		}

		public ITable<OrderPaymentEvent> OrderPaymentEvents
		{
			get
			{
				return this.GetTable<OrderPaymentEvent>();
			}
		}

		public ITable<PayInOutEvent> PayInOutEvents
		{
			get
			{
				return this.GetTable<PayInOutEvent>();
			}
		}

		#endregion
	}
}
