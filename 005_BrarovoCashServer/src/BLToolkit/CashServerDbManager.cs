/*
 * Wraps a BLToolkit DbManager over a SQL Server Compact provider that always maps through the
 * shared CashServerMappingSchema instance. Only the constructor that takes a deserialization
 * context pushes it into that shared schema. Disposing such a manager passes the same context to
 * ResetDeserializationContext, so the context stays in effect on the schema until that manager is
 * disposed.
 */
using System.Data;
using System.Data.SqlServerCe;

using BLToolkit.Data;
using BLToolkit.Data.DataProvider;
using BLToolkit.Data.Linq;

using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.BLToolkit
{
	internal sealed class CashServerDbManager : DbManager
	{
		private readonly IDeserializationContext deserializationContext;

		/// <summary>
		/// Runs once per type, registering the SQL CE provider before any instance is built.
		/// </summary>
		static CashServerDbManager()
		{
			AddDataProvider(new SqlCeDataProvider());
		}

		internal CashServerDbManager(IDbConnection connection, IDeserializationContext deserializationContext)
			: base(new SqlCeDataProvider(), connection)
		{
			if(deserializationContext == null) throw new System.ArgumentNullException("deserializationContext");

			this.deserializationContext = deserializationContext;
			CashServerMappingSchema.SetDeserializationContext(deserializationContext);
			MappingSchema = CashServerMappingSchema.Instance;
		}

		internal CashServerDbManager(SqlCeConnection connection)
			: base(new SqlCeDataProvider(), connection)
		{
			MappingSchema = CashServerMappingSchema.Instance;
		}

		internal CashServerDbManager(IDbTransaction transaction)
			: base(new SqlCeDataProvider(), transaction)
		{
			MappingSchema = CashServerMappingSchema.Instance;
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if(disposing)
			{
				if(deserializationContext != null) CashServerMappingSchema.ResetDeserializationContext(deserializationContext);
			}
		}

		public IDeserializationContext DeserializationContext
		{
			get
			{
				// Managers built from a bare connection or a transaction hold no context, so
				// reading this property on them throws.
				if(deserializationContext == null) throw new System.InvalidOperationException();
				return deserializationContext;
			}
		}
	}
}
