/*
 * Provides a LinqToDB data context over the cash server's entity database, with a typed table for
 * each stored entity: messages, menu change documents, EGAIS data, customers, reserves, users and
 * roles, products and their per-product tables, sync state, plugins and the upload queue. Each of
 * the three constructors hands a plain connection, an existing transaction or a pooled SQLite
 * connection to the versioned base context, together with a shared ReaderWriterLockSlim, an access
 * mode and a log writer, and each registers a ServerEntityInterceptor. IsDbUpToDate extends the
 * base version check by logging the stored revisions and by turning read failures into a false
 * result. InitializeDatabase overrides the base initialization hook: it lets the base build the
 * schema, inserts the first sync state row, then creates the foreign-key and revision indexes,
 * naming them by whether the engine is SQL CE.
 */
using System.Data.Common;
using System.Linq;
using Brarovo.CashServer.LinqToDB;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using Brarovo.CashServer.LinqToDB.DataAccessors.CommonEntities;
using Brarovo.CashServer.LinqToDB.DataAccessors.FrontEntities;
using Brarovo.CashServer.LinqToDB.DataAccessors.ServerEntities;
using Brarovo.CashServer.Plugins;
using Brarovo.CashServer.Services.Data.IPhone_History;
using System.IO;
using System.Threading;
using Brarovo.CashServer.Data.AllergenGroups;
using Brarovo.CashServer.Data.Entities.Common;
using Brarovo.CashServer.Data.Entities.Events;
using Brarovo.CashServer.Data.PriceList;
using Brarovo.CashServer.LinqToDB.Sqlite;
using Brarovo.CashServer.Services;
using SQLiteConnection = System.Data.SQLite.SQLiteConnection;
using SQLiteCommand = System.Data.SQLite.SQLiteCommand;
using SQLiteTransaction = System.Data.SQLite.SQLiteTransaction;
using LinqToDB;
using LinqToDB.Data;
using Brarovo.CashServer.LinqToDB.DataAccessors.FrontEntities.History;

namespace Brarovo.CashServer.Data
{
	// ReSharper disable once InconsistentNaming
	internal sealed class EntitiesDataContext : VersionedDbAndAppDataContext
	{
		/// <summary>
		/// Kept per instance and false on every new context, so it only stops a second call on the
		/// same object; a separate context over an already initialized database is not stopped by
		/// it.
		/// </summary>
		private bool Initialized { get; set; }

		/// <summary>
		/// Stored by every constructor but read only in InitializeDatabase, where it supplies the
		/// AgentId of the first sync state row.
		/// </summary>
		private readonly ISerializableConfigService serializableConfigService;

		public EntitiesDataContext(DbConnection connection, ReaderWriterLockSlim sync, AccessMode mode, TextWriter logStream, ISerializableConfigService serializableConfigService) : base(connection, sync, mode, logStream)
		{
			this.serializableConfigService = serializableConfigService;
			// Each constructor registers its own new interceptor, so whichever overload is used,
			// the context gets the same interception behavior.
			this.AddInterceptor(new ServerEntityInterceptor());
		}

		/// <summary>
		/// transaction.Connection is read before the base constructor runs, so a null transaction
		/// throws a NullReferenceException here rather than inside the base.
		/// </summary>
		public EntitiesDataContext(DbTransaction transaction, ReaderWriterLockSlim sync, AccessMode mode, TextWriter logStream, ISerializableConfigService serializableConfigService) : base(transaction.Connection, transaction, sync, mode, logStream)
		{
			this.serializableConfigService = serializableConfigService;
			this.AddInterceptor(new ServerEntityInterceptor());
		}

		/// <summary>
		/// Takes an SQLite connection from a pool, which the base context receives as is instead of
		/// a bare DbConnection.
		/// </summary>
		public EntitiesDataContext(DbConnectionPool<SQLiteConnection, SQLiteTransaction, SQLiteCommand>.PooledDbConnection pooledDbConnection, ReaderWriterLockSlim syncObject, AccessMode mode, TextWriter logStream, ISerializableConfigService serializableConfigService) : base(
			pooledDbConnection, syncObject, mode, logStream)
		{
			this.serializableConfigService = serializableConfigService;
			this.AddInterceptor(new ServerEntityInterceptor());
		}

		/// <summary>
		/// Each table property calls GetTable on every access rather than storing a field, so the
		/// context keeps no per-table state of its own and each access starts a fresh query root.
		/// </summary>
		public ITable<EntitiesVersion> EntitiesVersion => this.GetTable<EntitiesVersion>();

		public ITable<Message> Messages => this.GetTable<Message>();

		public ITable<MenuChangeDocument> MenuChangeDocuments => this.GetTable<MenuChangeDocument>();
		public ITable<MenuChangeDocumentItem> MenuChangeDocumentItems => this.GetTable<MenuChangeDocumentItem>();

		public ITable<EgaisProductInfo> EgaisProductsInfo => this.GetTable<EgaisProductInfo>();
		public ITable<EgaisMarkInfo> EgaisMarksInfo => this.GetTable<EgaisMarkInfo>();
		public ITable<EgaisProductMapping> EgaisProductsMapping => this.GetTable<EgaisProductMapping>();

		public ITable<DeletedFrontEntity> DeletedFrontEntities => this.GetTable<DeletedFrontEntity>();
		public ITable<DeletedSynchronizedFrontEntity> DeletedSynchronizedFrontEntities => this.GetTable<DeletedSynchronizedFrontEntity>();
		
		/// <summary>
		/// The four customer child tables below are indexed on CustomerId in InitializeDatabase.
		/// </summary>
		public ITable<Street> Streets => this.GetTable<Street>();
		public ITable<Customer> Customers => this.GetTable<Customer>();
		public ITable<CustomerCounteragent> Counteragents => this.GetTable<CustomerCounteragent>();
		public ITable<CustomerAddress> Addresses => this.GetTable<CustomerAddress>();
		public ITable<CustomerPhone> Phones => this.GetTable<CustomerPhone>();
		public ITable<CustomerEmail> Emails => this.GetTable<CustomerEmail>();

		public ITable<Entities.Reserves.Reserve> Reserves => this.GetTable<Entities.Reserves.Reserve>();
		public ITable<ReservesTablesTableItem> ReservesTables => this.GetTable<ReservesTablesTableItem>();

		public ITable<DiscountCard> DiscountCards => this.GetTable<DiscountCard>();

		public ITable<PermissionsTableItem> Permissions => this.GetTable<PermissionsTableItem>();

		public ITable<Role> Roles => this.GetTable<Role>();
		public ITable<UsersRolesTableItem> UsersRoles => this.GetTable<UsersRolesTableItem>();
		public ITable<User> Users => this.GetTable<User>();

		/// <summary>
		/// The product tables from here to Products are indexed on ProductId in InitializeDatabase.
		/// The index SQL there names these tables by their database names, so renaming the table a
		/// type maps to also requires changing the statement in both engine branches.
		/// </summary>
		public ITable<ProductGroup> ProductGroups => this.GetTable<ProductGroup>();
		public ITable<SimpleModifiersTableItem> SimpleModifiers => this.GetTable<SimpleModifiersTableItem>();
		public ITable<GroupModifiersTableItem> GroupModifiers => this.GetTable<GroupModifiersTableItem>();
		public ITable<ChildModifiersTableItem> ChildModifiers => this.GetTable<ChildModifiersTableItem>();
		public ITable<ModifierSchemaAdditionsTableItem> ModifierSchemaAdditions => this.GetTable<ModifierSchemaAdditionsTableItem>();
		public ITable<ProductsExcludedSectionsTableItem> ProductsExcludedSections => this.GetTable<ProductsExcludedSectionsTableItem>();
		public ITable<ProductsFoodValuesTableItem> ProductsFoodValues => this.GetTable<ProductsFoodValuesTableItem>();
		public ITable<ProductsFoodComponentsTableItem> ProductsFoodComponents => this.GetTable<ProductsFoodComponentsTableItem>();
		public ITable<RatesSchedulesSettingsTableItem> RatesSchedulesSettings => this.GetTable<RatesSchedulesSettingsTableItem>();
		public ITable<RatesSchedulesRatesTableItem> RatesSchedulesRates => this.GetTable<RatesSchedulesRatesTableItem>();
		public ITable<ProductsContainersTableItem> ProductsContainers => this.GetTable<ProductsContainersTableItem>();
		public ITable<ProductsBarcodesTableItem> ProductsBarcodes => this.GetTable<ProductsBarcodesTableItem>();
		public ITable<ProductsCookingTimesTableItem> ProductsCookingTimes => this.GetTable<ProductsCookingTimesTableItem>();
		public ITable<ProductDisabledSizesTableItem> ProductsDisabledSizes => this.GetTable<ProductDisabledSizesTableItem>();
		public ITable<ProductSizeFactorsTableItem> ProductSizeFactors => this.GetTable<ProductSizeFactorsTableItem>();
		public ITable<ProductsAllergenGroupsItem> ProductsAllergenGroups => this.GetTable<ProductsAllergenGroupsItem>();
		public ITable<Product> Products => this.GetTable<Product>();

		public ITable<EntityItem> Entities => this.GetTable<EntityItem>();
		public ITable<FrontEntityItem> FrontEntities => this.GetTable<FrontEntityItem>();
		public ITable<PosAvailabilityChangedEvent> PosAvailabilityChangedEvents => this.GetTable<PosAvailabilityChangedEvent>();

		public ITable<ProductTagsTableItem> ProductsTags => this.GetTable<ProductTagsTableItem>();

		/// <summary>
		/// On a fresh database InitializeDatabase inserts one row into this table.
		/// </summary>
		public ITable<SyncState> SyncStates => this.GetTable<SyncState>();

		public ITable<PluginMetadata> Plugins => this.GetTable<PluginMetadata>();

		public ITable<UploadQueueItem> UploadQueue => this.GetTable<UploadQueueItem>();

		/// <summary>
		/// Returns false instead of throwing on database errors, so callers treat an unreadable
		/// database the same as an outdated one.
		/// </summary>
		public override bool IsDbUpToDate()
		{
			// The try block covers both the base check and the version read, so a failure in
			// either one gives false.
			try
			{
				// Short-circuits: the version row is read only when the base reports the schema as
				// current.
				if (!base.IsDbUpToDate())
				{
					return false;
				}

				// The version row is only logged; its absence does not make the database count as
				// outdated.
				var entitiesVersion = EntitiesVersionHelpers.ReadAll(Connection).FirstOrDefault();
				// With several version rows only the first is logged; with none, FirstOrDefault
				// returns null and the log line is skipped.
				if (entitiesVersion != null)
				{
					Logger.Info($"Server entities revision: {entitiesVersion.ServerEntitiesRevision}, customers revision: {entitiesVersion.CustomersRevision}, streets revision: {entitiesVersion.StreetsRevision}, server instance id: {entitiesVersion.ServerInstanceId}");
				}

				return true;
			}
			catch (DbException e)
			{
				// The message is empty; the details are in the logged exception.
				Logger.Error(string.Empty, e);

				return false;
			}
			catch (System.InvalidOperationException e)
			{
				// Такое может случиться при проблемах чтения БД
				Logger.Error(string.Empty, e);
				
				return false;
			}
		}

		/// <summary>
		/// Runs once per context: a second call throws before anything is written, so the sync
		/// state row is never inserted twice by the same instance.
		/// </summary>
		protected override void InitializeDatabase()
		{
			// Checked before the base initialization and before any insert, so the second call
			// changes nothing in the database.
			if (Initialized)
			{
				throw new System.InvalidOperationException("Database already initialized.");
			}
			
			// Logged before any work, so the log shows that initialization began even when a later
			// step throws.
			Logger.Debug($"Start to initialize database");

			// Base initialization must run first so the tables exist before the sync state row and
			// the indexes are created.
			base.InitializeDatabase();

			// A fresh database starts with a new random DatabaseId, MaxRevision 0 and SyncRevision
			// -1, one below any revision that can be synced, so the first sync starts from the
			// beginning.
			var syncState = new SyncState
			{
				AgentId = serializableConfigService.CashServerConfig.AgentId,
				DatabaseId = System.Guid.NewGuid(),
				MaxRevision = 0,
				SyncRevision = -1,
			};

			// AgentId is read from the configuration service at this point, so that service and
			// its CashServerConfig must be available before initialization runs.
			this.Insert(syncState);

			// On SQL CE index names only need to be unique per table, so several tables reuse
			// names like idxCustomerId and idxProductId.
			if (this.IsSqlCe())
			{
				// This index name is used on one table only, so it is the same in both branches.
				this.Execute("create index idxReserveId on ReservesTables (ReserveId)");

				// The same short name is reused on Addresses, Counteragents, Phones and Emails,
				// which this branch depends on.
				this.Execute("create index idxCustomerId on Addresses (CustomerId)");
				this.Execute("create index idxCustomerId on Counteragents (CustomerId)");
				this.Execute("create index idxCustomerId on Phones (CustomerId)");
				this.Execute("create index idxCustomerId on Emails (CustomerId)");

				// Single-table index names such as this one and idxUserId are the same in both
				// branches.
				this.Execute("create index idxPermissionOwnerId on Permissions (PermissionOwnerId)");

				this.Execute("create index idxUserId on UsersRoles (UserId)");

				// These sixteen statements index every per-product table; each new per-product
				// table needs a matching statement here and in the other branch.
				this.Execute("create index idxProductId on SimpleModifiers (ProductId)");
				this.Execute("create index idxProductId on GroupModifiers (ProductId)");
				this.Execute("create index idxProductId on ChildModifiers (ProductId)");
				this.Execute("create index idxProductId on ProductsExcludedSections (ProductId)");
				this.Execute("create index idxProductId on ProductsFoodValues (ProductId)");
				this.Execute("create index idxProductId on ProductsFoodComponents (ProductId)");
				this.Execute("create index idxProductId on RatesSchedulesSettings (ProductId)");
				this.Execute("create index idxProductId on RatesSchedulesRates (ProductId)");
				this.Execute("create index idxProductId on ProductsContainers (ProductId)");
				this.Execute("create index idxProductId on ProductsBarcodes (ProductId)");
				this.Execute("create index idxProductId on ProductsCookingTimes (ProductId)");
				this.Execute("create index idxProductId on ProductsDisabledSizes (ProductId)");
				this.Execute("create index idxProductId on ProductsSizeFactors (ProductId)");
				this.Execute("create index idxProductId on ProductsAllergenGroups (ProductId)");
				this.Execute("create index idxProductId on ProductsTags (ProductId)");
				this.Execute("create index idxProductId on ModifierSchemaAdditions (ProductId)");

				// Each create index statement lacks an if-not-exists clause, so running it against
				// a database that already has the index throws and ends initialization.
				this.Execute("create index idxAlcCode on EgaisProductsMapping (AlcCode)");
				// The composite index serves lookups by mark and organization together; the
				// single-column one below serves lookups by mark alone.
				this.Execute("create index idxMarkAndFsRarId on EgaisMarksInfo (MarkSigned, FsRarIdOrganization)");
				this.Execute("create index idxMark on EgaisMarksInfo (MarkSigned)");

				// Customers and Streets are indexed by LocalRevision so that rows changed after a
				// given revision can be found without a full scan.
				this.Execute("create index idxRevision on Customers (LocalRevision)");

				// Shares the name idxRevision with the Customers index above, which only works
				// because of per-table naming.
				this.Execute("create index idxRevision on Streets (LocalRevision)");
			}
			else
			{
				// The other engine requires index names that are unique across the whole database,
				// so names shared across tables get the table name as a suffix. Index names used
				// on one table only keep their short form.
				this.Execute("create index idxReserveId on ReservesTables (ReserveId)");

				// The suffix is the table name: idxCustomerId on Addresses becomes
				// idxCustomerId_Addresses, and each of the four customer tables follows the same
				// pattern.
				this.Execute("create index idxCustomerId_Addresses on Addresses (CustomerId)");
				this.Execute("create index idxCustomerId_Counteragents on Counteragents (CustomerId)");
				this.Execute("create index idxCustomerId_Phones on Phones (CustomerId)");
				this.Execute("create index idxCustomerId_Emails on Emails (CustomerId)");

				// Kept in short form because no other table uses this name.
				this.Execute("create index idxPermissionOwnerId on Permissions (PermissionOwnerId)");

				this.Execute("create index idxUserId on UsersRoles (UserId)");

				// Same pattern for the sixteen product tables: idxProductId on SimpleModifiers
				// becomes idxProductId_SimpleModifiers.
				this.Execute("create index idxProductId_SimpleModifiers on SimpleModifiers (ProductId)");
				this.Execute("create index idxProductId_GroupModifiers on GroupModifiers (ProductId)");
				this.Execute("create index idxProductId_ChildModifiers on ChildModifiers (ProductId)");
				this.Execute("create index idxProductId_ProductsExcludedSections on ProductsExcludedSections (ProductId)");
				this.Execute("create index idxProductId_ProductsFoodValues on ProductsFoodValues (ProductId)");
				this.Execute("create index idxProductId_ProductsFoodComponents on ProductsFoodComponents (ProductId)");
				this.Execute("create index idxProductId_RatesSchedulesSettings on RatesSchedulesSettings (ProductId)");
				this.Execute("create index idxProductId_RatesSchedulesRates on RatesSchedulesRates (ProductId)");
				this.Execute("create index idxProductId_ProductsContainers on ProductsContainers (ProductId)");
				this.Execute("create index idxProductId_ProductsBarcodes on ProductsBarcodes (ProductId)");
				this.Execute("create index idxProductId_ProductsCookingTimes on ProductsCookingTimes (ProductId)");
				this.Execute("create index idxProductId_ProductsDisabledSizes on ProductsDisabledSizes (ProductId)");
				this.Execute("create index idxProductId_ProductsSizeFactors on ProductsSizeFactors (ProductId)");
				this.Execute("create index idxProductId_ProductsAllergenGroups on ProductsAllergenGroups (ProductId)");
				this.Execute("create index idxProductId_ProductsTags on ProductsTags (ProductId)");
				this.Execute("create index idxProductId_ModifierSchemaAdditions on ModifierSchemaAdditions (ProductId)");

				// The EGAIS index names already differ from one another and appear on one table
				// each, so they keep the same names as in the SQL CE branch.
				this.Execute("create index idxAlcCode on EgaisProductsMapping (AlcCode)");
				this.Execute("create index idxMarkAndFsRarId on EgaisMarksInfo (MarkSigned, FsRarIdOrganization)");
				this.Execute("create index idxMark on EgaisMarksInfo (MarkSigned)");

				// Customers and Streets would both get idxRevision, so both take a table suffix
				// here.
				this.Execute("create index idxRevision_Customers on Customers (LocalRevision)");

				this.Execute("create index idxRevision_Streets on Streets (LocalRevision)");
			}
			
			// Set only after every statement succeeds; if one throws, the flag stays false, and a
			// retry would insert another sync state row and fail on indexes that already exist.
			Initialized = true;
		}
	}
}
