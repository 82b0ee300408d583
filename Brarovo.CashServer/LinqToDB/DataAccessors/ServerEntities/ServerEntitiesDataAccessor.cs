/*
 * Reads, bulk-inserts, upserts and deletes the server entities whose data is spread over
 * relational tables: discount cards, users, roles, product groups and products, along with their
 * permission rows, user-role links and many product detail tables. Each of these entity types has
 * a master-table accessor derived from BaseMasterTableEntityDataAccessor. It writes the entity's
 * own table and hands the related tables to a list of related-table accessors; each of those turns
 * owners into row objects and deletes rows by owner id. Loading runs the other way. Static Load
 * methods read rows through one shared IDbCommand, group them into dictionaries keyed by owner id,
 * and attach the results to entities resolved through the deserialization context. Each write
 * method builds one CashServerDbManager over the caller's transaction and passes it to every
 * accessor it creates.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Linq.Expressions;
using LinqToDB;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using DiscountCard = Brarovo.CashServer.Data.DiscountCard;
using Container = Brarovo.CashServer.Data.Container;
using NutritionComponent = Brarovo.CashServer.Data.NutritionComponent;
using ProductSize = Brarovo.CashServer.Data.ProductSize;
using ProductTag = Brarovo.CashServer.Data.ProductTag;
using RestaurantSection = Brarovo.CashServer.Data.RestaurantSection;
using Product = Brarovo.CashServer.Data.Product;
using ProductGroup = Brarovo.CashServer.Data.ProductGroup;
using Rate = Brarovo.CashServer.Services.Data.Rate;
using RateSchedule = Brarovo.CashServer.Services.Data.RateSchedule;
using Role = Brarovo.CashServer.Data.Role;
using SimplePermissionOwner = Brarovo.CashServer.Data.SimplePermissionOwner;
using User = Brarovo.CashServer.Data.User;

namespace Brarovo.CashServer.LinqToDB.DataAccessors.ServerEntities
{
	/// <summary>
	/// Класс, выполняющий операции CRUD над таблицами БД морфа.
	/// </summary>
	internal static class ServerEntitiesDataAccessor {

		#region LoadSetOfEntities

		/// <summary>
		/// Извлекает набор серверных сущностей из БД морфа.
		/// </summary>
		/// <param name="connection">Соединение с БД морфа</param>
		/// <param name="deserializationContext">Контекст десериализации</param>
		/// <returns>Набор серверных сущностей</returns>
		/// <exception cref="ArgumentNullException">Аргумент <paramref name="connection"/> имеет значение <see langword="null"/></exception>
		/// <exception cref="ArgumentNullException">Аргумент <paramref name="deserializationContext"/> имеет значение <see langword="null"/></exception>
		internal static RelationalStoredServerEntitiesSet Load(IDbConnection connection, IDeserializationContext deserializationContext) {
			// Both arguments are checked before any command is created, so a null argument fails
			// without touching the connection.
			if (connection == null)
				throw new ArgumentNullException(nameof(connection));
			if (deserializationContext == null)
				throw new ArgumentNullException(nameof(deserializationContext));

			// A single command object is handed to every reader below, and the readers run one
			// after another on it. The using block disposes the command once the whole set has
			// been built.
			using (IDbCommand command = connection.CreateCommand()) {
				// Discount cards have no related tables, so their rows are read directly into
				// entities with no second pass.
				var discountCards = DiscountCardHelpers.ReadAll(command, deserializationContext);

				// Таблица permissions: Dictionary<PermissionOwnerId, PermissionOwner>.
				var permissionOwnerIdToPermissions = PermissionsTableItemHelpers.ReadAll(command)
				                                                                .GroupBy(item => item.PermissionOwnerId, GuidComparer.Default)
				                                                                .ToDictionary(group => group.Key,
				                                                                              group => group.ToDictionary(
				                                                                                  item => Permission.Parse(item.Permission),
				                                                                                  item => item.PermissionState), GuidComparer.Default);

				// The permissions map built above is keyed only by owner id, because users and
				// roles share one permissions table. For example, rows (A, X, state1) and (A, Y,
				// state2) become A → {X: state1, Y: state2}, and both the user and the role
				// loaders look up their own ids in that same map. If two rows have the same owner
				// and parse to the same permission, the inner ToDictionary throws.
				var users = UsersDataAccessor.Load(permissionOwnerIdToPermissions, command, deserializationContext);
				// Roles take the same permissions map as users. Role references inside users are
				// resolved through the deserialization context rather than from this list.
				var roles = RolesDataAccessor.Load(permissionOwnerIdToPermissions, command, deserializationContext);

				// Product groups are read directly. The products loader then reads the main
				// product rows plus every product detail table and joins them by product id.
				var productGroups = ProductGroupHelpers.ReadAll(command, deserializationContext);
				var products = ProductsDataAccessor.Load(command, deserializationContext);

				// The lists are passed in the constructor's order: cards, roles, users, groups,
				// products. This differs from the order in which they were read.
				return new RelationalStoredServerEntitiesSet(discountCards, roles, users, productGroups, products);
			}
		}
		#endregion

		#region InsertSetOfEntities

		/// <summary>
		/// Вставляет в таблицы БД морфа набор серверных сущностей.
		/// </summary>
		/// <remarks>
		/// Вставлять вместе предложенные сущности корректно только в транзакции.
		/// </remarks>
		/// <param name="transaction">Транзакция</param>
		/// <param name="entitiesSet">Набор серверных сущностей</param>
		/// <exception cref="ArgumentNullException">Аргумент <paramref name="transaction"/> имеет значение <see langword="null"/></exception>
		/// <exception cref="ArgumentNullException">Аргумент <paramref name="entitiesSet"/> имеет значение <see langword="null"/></exception>
		internal static void Insert(DbTransaction transaction, RelationalStoredServerEntitiesSet entitiesSet) {
			// A null set is rejected before the emptiness check, so it throws even though there
			// would be nothing to write.
			if (transaction == null)
				throw new ArgumentNullException(nameof(transaction));
			if (entitiesSet == null)
				throw new ArgumentNullException(nameof(entitiesSet));

			// An empty set returns without creating a database manager or issuing any statement.
			if (entitiesSet.IsEmpty)
				return;

			// One manager wraps the caller's transaction and is shared by all six writes below; it
			// is disposed when the block ends.
			using (var db = new CashServerDbManager(transaction)) {
				// Each master accessor bulk-copies its own rows and then fills only its non-common
				// related tables. Permission rows are therefore not written by the user or role
				// accessors here, because PermissionsDataAccessor is built as a common accessor.
				new DiscountCardsDataAccessor(db).Insert(entitiesSet.DiscountCards);
				new UsersDataAccessor(db).Insert(entitiesSet.Users);
				new RolesDataAccessor(db).Insert(entitiesSet.Roles);
				new ProductGroupsDataAccessor(db).Insert(entitiesSet.ProductGroups);
				new ProductsDataAccessor(db).Insert(entitiesSet.Products);
				// Users and roles are concatenated so that the shared permissions table gets all
				// its rows from one accessor in a single pass; this is the only permissions write
				// in Insert. Concat yields an IEnumerable, so the IEnumerable overload of
				// InsertForMasterEntities is chosen. That overload has no count check, but it
				// skips the bulk copy when no rows result.
				new PermissionsDataAccessor<SimplePermissionOwner>(db).InsertForMasterEntities(entitiesSet.Users.Concat<SimplePermissionOwner>(entitiesSet.Roles));
			}
		}

		#endregion

		#region InsertOrReplaceSetOfEntities

		/// <summary>
		/// Вставляет в таблицы БД морфа или обновляет набор серверных сущностей.
		/// </summary>
		/// <remarks>
		/// Вставлять вместе предложенные сущности корректно только в транзакции.
		/// </remarks>
		/// <param name="transaction">Транзакция</param>
		/// <param name="entitiesSet">Набор серверных сущностей</param>
		/// <exception cref="ArgumentNullException">Аргумент <paramref name="transaction"/> имеет значение <see langword="null"/></exception>
		/// <exception cref="ArgumentNullException">Аргумент <paramref name="entitiesSet"/> имеет значение <see langword="null"/></exception>
		internal static void InsertOrReplace(DbTransaction transaction, RelationalStoredServerEntitiesSet entitiesSet) {

			// Same argument rules as Insert: nulls throw, and an empty set returns before any
			// database work.
			if (transaction == null)
				throw new ArgumentNullException(nameof(transaction));
			if (entitiesSet == null)
				throw new ArgumentNullException(nameof(entitiesSet));

			if (entitiesSet.IsEmpty)
				return;

			// Each accessor upserts its master rows, deletes the related rows of the entities
			// reported as updated, and then inserts related rows for all the given entities. There
			// is no separate permissions call here. The user and role accessors list
			// PermissionsDataAccessor among their related accessors, and InsertOrReplace does not
			// skip common accessors, so permissions are replaced per owner type.
			using (var db = new CashServerDbManager(transaction)) {
				new DiscountCardsDataAccessor(db).InsertOrReplace(entitiesSet.DiscountCards);
				new UsersDataAccessor(db).InsertOrReplace(entitiesSet.Users);
				new RolesDataAccessor(db).InsertOrReplace(entitiesSet.Roles);
				new ProductGroupsDataAccessor(db).InsertOrReplace(entitiesSet.ProductGroups);
				new ProductsDataAccessor(db).InsertOrReplace(entitiesSet.Products);
			}
		}

		#endregion

		#region TruncateAll

		/// <summary>
		/// Очищает все связные таблицы.
		/// </summary>
		/// <param name="db">БД морфа</param>
		/// <exception cref="ArgumentNullException">Аргумент <paramref name="db"/> имеет значение <see langword="null"/></exception>
		internal static void DeleteAll(CashServerDbManager db) {
			// Null is rejected before any table is touched.
			if (db == null)
				throw new ArgumentNullException(nameof(db));
			// The shared permissions table is cleared explicitly and first. DeleteAll on the role
			// and user accessors skips common accessors, so without this call permission rows
			// would remain after both tables are emptied.
			new PermissionsDataAccessor<SimplePermissionOwner>(db).DeleteAll();
			new DiscountCardsDataAccessor(db).DeleteAll();
			new RolesDataAccessor(db).DeleteAll();
			// The user accessor clears its user-role link table before the users table, because
			// its DeleteAll runs the non-common related accessors before deleting master rows.
			new UsersDataAccessor(db).DeleteAll();
			new ProductGroupsDataAccessor(db).DeleteAll();
			new ProductsDataAccessor(db).DeleteAll();
		}

		#endregion

		#region Таблица server_entities

		/// <summary>
		/// Определяет, сохраняются ли данные объекта в связных таблицах.
		/// </summary>
		/// <param name="entityType">Тип серверной сущности</param>
		/// <returns><see langword="true"/>, если данные объекта сохраняются в связных таблицах, иначе <see langword="false"/></returns>
		/// <exception cref="ArgumentNullException">Аргумент <paramref name="entityType"/> имеет значение <see langword="null"/></exception>
		internal static bool IsRelationalStoredType(Type entityType) {
			// Null is rejected before any type comparison.
			if (entityType == null)
				throw new ArgumentNullException(nameof(entityType));

			// Types are compared with ==, so only these five exact types return true and a
			// subclass of any of them returns false. Delete below uses "is" tests instead, which
			// also accept subclasses.
			return
				entityType == typeof(DiscountCard) ||
				entityType == typeof(Role) ||
				entityType == typeof(User) ||
				entityType == typeof(ProductGroup) ||
				entityType == typeof(Product);
		}

		#endregion

		#region Delete

		/// <summary>
		/// Удаляет строку соответствующую серверной сущности из таблиц БД морфа.
		/// </summary>
		/// <param name="transaction">Транзакция</param>
		/// <param name="entity">Серверная сущность</param>
		/// <exception cref="ArgumentNullException">Аргумент <paramref name="transaction"/> имеет значение <see langword="null"/></exception>
		/// <exception cref="ArgumentNullException">Аргумент <paramref name="entity"/> имеет значение <see langword="null"/></exception>
		/// <exception cref="ArgumentException">Данные объекта <paramref name="entity"/> не сохраняются в связных таблицах</exception>
		internal static void Delete(DbTransaction transaction, ServerEntity entity) {
			// Both arguments are checked before dispatching on the entity's runtime type.
			if (transaction == null)
				throw new ArgumentNullException(nameof(transaction));
			if (entity == null)
				throw new ArgumentNullException(nameof(entity));

			// Each branch passes a factory that builds the matching master accessor over the
			// manager DeleteEntity creates, then returns so no later test runs. The tests use
			// "is", so a derived instance of a listed type takes the branch of the first base type
			// it matches.
			if (entity is DiscountCard) {
				DeleteEntity(transaction, db => new DiscountCardsDataAccessor(db), entity);
				return;
			}
			if (entity is Role) {
				DeleteEntity(transaction, db => new RolesDataAccessor(db), entity);
				return;
			}
			if (entity is User) {
				DeleteEntity(transaction, db => new UsersDataAccessor(db), entity);
				return;
			}
			if (entity is ProductGroup) {
				DeleteEntity(transaction, db => new ProductGroupsDataAccessor(db), entity);
				return;
			}
			if (entity is Product) {
				DeleteEntity(transaction, db => new ProductsDataAccessor(db), entity);
				return;
			}
			// Any entity that matches none of the five types ends here, and the exception message
			// includes its runtime type.
			throw new ArgumentException($"entity of type '{entity.GetType()}' is not relational stored", nameof(entity));
		}

		/// <summary>
		/// The factory defers building the accessor until a manager exists, so the accessor is
		/// bound to the transaction passed in. The cast to TEntity succeeds because Delete chose
		/// TEntity from a matching "is" test.
		/// </summary>
		private static void DeleteEntity<TEntity>(DbTransaction transaction, Func<CashServerDbManager, BaseMasterTableEntityDataAccessor<TEntity>> accessorFactory,
			ServerEntity entity) where TEntity : ServerEntity {
			// A new manager is created for this one deletion and disposed after the related rows
			// and then the master row have been deleted.
			using (var db = new CashServerDbManager(transaction))
				accessorFactory(db).Delete((TEntity)entity);
		}

		#endregion

		#region Табличные DAO

		#region Базовые интерфейсы и классы

		/// <summary>
		/// Задаёт интерфейс объекта, отвечающего за операции с таблицей, связанной с серверной сущностью.
		/// </summary>
		/// <typeparam name="TMasterEntity">Тип серверной сущности-владельца</typeparam>
		private interface IRelatedTableDataAccessor<TMasterEntity> where TMasterEntity : class {

			/// <summary>
			/// Вставляет в таблицу данные для сущностей-владельцев.
			/// </summary>
			/// <param name="entities">Сущности-владельцы</param>
			/// <exception cref="ArgumentNullException">Аргумент <paramref name="entities"/> имеет значение <see langword="null"/></exception>
			void InsertForMasterEntities(IReadOnlyCollection<TMasterEntity> entities);

			/// <summary>
			/// Удаляет из таблицы данные для сущностей-владельцев.
			/// </summary>
			/// <param name="entities">Сущности-владельцы</param>
			/// <exception cref="ArgumentNullException">Аргумент <paramref name="entities"/> имеет значение <see langword="null"/></exception>
			void DeleteForMasterEntities(IReadOnlyCollection<TMasterEntity> entities);

			/// <summary>
			/// Удаляет из таблицы данные для сущности-владельца.
			/// </summary>
			/// <param name="entity">Сущность-владелец</param>
			/// <exception cref="ArgumentNullException">Аргумент <paramref name="entity"/> имеет значение <see langword="null"/></exception>
			void DeleteForMasterEntity(TMasterEntity entity);

			/// <summary>
			/// Удаляет из таблицы все данные.
			/// </summary>
			void DeleteAll();

			/// <summary>
			/// Определяет, является ли таблица общей для нескольких типов сущностей-владельцев.
			/// </summary>
			/// <remarks>
			/// Общие таблицы не заполняются и не очищаются при массовой вставке и очистке отдельного типа сущностей-владельцев.
			/// </remarks>
			bool IsCommonTableDataAccessor { get; }
		}

		/// <summary>
		/// Задаёт базовый класс для объекта, отвечающего за операции с основной таблицей серверной сущности и её связными таблицами.
		/// </summary>
		/// <typeparam name="TEntity">Тип серверной сущности</typeparam>
		private abstract class BaseMasterTableEntityDataAccessor<TEntity> where TEntity : ServerEntity {

			/// <summary>
			/// Every operation of a master accessor goes through this manager; a null manager is
			/// rejected here rather than on first use.
			/// </summary>
			protected BaseMasterTableEntityDataAccessor(CashServerDbManager db) {
				if (db == null)
					throw new ArgumentNullException(nameof(db));
				Db = db;
			}

			/// <summary>
			/// Exposed to subclasses so that the related accessors they create share the same
			/// manager and therefore the same transaction.
			/// </summary>
			protected CashServerDbManager Db { get; }

			/// <summary>
			/// Создает объекты, отвечающие за операции со связными таблицами.
			/// </summary>
			protected abstract IEnumerable<IRelatedTableDataAccessor<TEntity>> CreateRelatedTableDataAccessors();

			/// <summary>
			/// Обновляет или вставляет строки основной таблицы, вызывая <paramref name="onUpdate"/> для каждой обновлённой сущности.
			/// </summary>
			protected abstract void UpdateOrInsertMasterEntities(IReadOnlyCollection<TEntity> entities, IDbTransaction transaction, Action<TEntity> onUpdate);

			/// <summary>
			/// Вставляет сущности в основную и связные таблицы.
			/// </summary>
			/// <param name="entities">Сущности</param>
			/// <exception cref="ArgumentNullException">Аргумент <paramref name="entities"/> имеет значение <see langword="null"/></exception>
			internal void Insert(IReadOnlyCollection<TEntity> entities) {
				// Null throws. An empty collection returns before any bulk copy, so no empty batch
				// is sent.
				if (entities == null)
					throw new ArgumentNullException(nameof(entities));
				if (entities.Count == 0)
					return;

				// Master rows are copied first, and related rows follow in the order
				// CreateRelatedTableDataAccessors yields them.
				Db.BulkCopyWa(entities);
				// Common accessors are skipped here; their tables are filled by a separate caller,
				// as Insert does for permissions. The shown overrides build new accessor instances
				// on each call.
				foreach (var accessor in CreateRelatedTableDataAccessors().Where(accessor => !accessor.IsCommonTableDataAccessor))
					accessor.InsertForMasterEntities(entities);
			}

			/// <summary>
			/// Вставляет или обновляет сущности в основной и связных таблицах.
			/// </summary>
			/// <param name="entities">Сущности</param>
			/// <exception cref="ArgumentNullException">Аргумент <paramref name="entities"/> имеет значение <see langword="null"/></exception>
			internal void InsertOrReplace(IReadOnlyList<TEntity> entities) {
				// Same rules as Insert: null throws, and an empty list is a no-op.
				if (entities == null)
					throw new ArgumentNullException(nameof(entities));
				if (entities.Count == 0)
					return;

				// The subclass reports each entity it updated rather than inserted by calling
				// onUpdate. This list collects those entities, so only they get their old related
				// rows removed below.
				var updatedEntities = new List<TEntity>();
				// The manager's own transaction is passed on, so the upsert helper runs in the
				// same transaction as the related-table statements that follow.
				UpdateOrInsertMasterEntities(entities, Db.Transaction, updatedEntities.Add);

				// The list is materialized once so that both loops use the same accessor
				// instances. Iterator overrides such as the product and user ones would otherwise
				// create new instances on each enumeration.
				var accessors = CreateRelatedTableDataAccessors().ToList();
				// Deletes run only for updated entities. For example, with three products of which
				// one was updated, each of the fifteen product accessors issues a delete for that
				// one product, and none is issued for the other two.
				foreach (var accessor in accessors)
					accessor.DeleteForMasterEntities(updatedEntities);
				// Inserts run for every given entity and through every accessor, common ones
				// included. Owners whose old rows were not deleted above get no delete before this
				// insert.
				foreach (var accessor in accessors)
					accessor.InsertForMasterEntities(entities);
			}

			/// <summary>
			/// Удаляет сущность из основной и связных таблиц.
			/// </summary>
			/// <param name="entity">Сущность</param>
			/// <exception cref="ArgumentNullException">Аргумент <paramref name="entity"/> имеет значение <see langword="null"/></exception>
			internal void Delete(TEntity entity) {
				// Null is rejected before any row is removed.
				if (entity == null)
					throw new ArgumentNullException(nameof(entity));

				// Related rows go first, including those of common accessors, so deleting a user
				// or role also removes its rows from the shared permissions table.
				foreach (var accessor in CreateRelatedTableDataAccessors())
					accessor.DeleteForMasterEntity(entity);
				// The master row is deleted last, after its related rows are gone, using
				// LinqToDB's object delete, which matches the mapped key.
				Db.Delete(entity);
			}

			/// <summary>
			/// Очищает основную и связные таблицы, кроме общих.
			/// </summary>
			internal void DeleteAll() {
				// Common tables are skipped so that clearing one owner type leaves rows that
				// belong to other owner types. DeleteAll in the outer class clears permissions
				// separately.
				foreach (var accessor in CreateRelatedTableDataAccessors().Where(accessor => !accessor.IsCommonTableDataAccessor))
					accessor.DeleteAll();
				// A Delete with no predicate removes every row of the master table. It runs after
				// the related tables have been cleared.
				Db.GetTable<TEntity>().Delete();
			}
		}

		/// <summary>
		/// Задаёт базовый класс для объекта, отвечающего за операции с таблицей, связанной с серверной сущностью.
		/// </summary>
		/// <typeparam name="TMasterEntity">Тип серверной сущности-владельца</typeparam>
		/// <typeparam name="TRelatedEntity">Тип объекта связной таблицы</typeparam>
		private abstract class BaseRelatedTableDataAccessor<TMasterEntity, TRelatedEntity> : IRelatedTableDataAccessor<TMasterEntity>
			where TMasterEntity : ServerEntity
			where TRelatedEntity : class {
			/// <summary>
			/// All deletes and bulk copies of this related accessor go through this manager, which
			/// the owning master accessor supplies.
			/// </summary>
			private readonly CashServerDbManager db;

			/// <summary>
			/// The flag marks a table shared by several owner types. In the code shown, only
			/// PermissionsDataAccessor passes true.
			/// </summary>
			protected BaseRelatedTableDataAccessor(CashServerDbManager db, bool isCommonTableDataAccessor) {
				if (db == null)
					throw new ArgumentNullException(nameof(db));
				this.db = db;
				IsCommonTableDataAccessor = isCommonTableDataAccessor;
			}

			/// <summary>
			/// Read by the master accessor's Insert and DeleteAll to decide which related tables to
			/// skip.
			/// </summary>
			public bool IsCommonTableDataAccessor { get; }

			/// <summary>
			/// Asks the context for a root entity with the given id and the requested type and
			/// casts the result to T. The Load methods use this to turn stored ids back into entity
			/// references.
			/// </summary>
			protected static T GetOrCreateServerEntity<T>(IDeserializationContext deserializationContext, Guid id) where T : ServerEntity {
				return (T)deserializationContext.GetRootEntity<ServerEntity>(id, typeof(T));
			}

			/// <summary>
			/// Создает объекты для связной таблицы для переданных сущностей-владельцев.
			/// </summary>
			/// <param name="entities">Сущности-владельцы</param>
			/// <returns>Объекты для связной таблицы</returns>
			/// <exception cref="ArgumentNullException">Аргумент <paramref name="entities"/> имеет значение <see langword="null"/></exception>
			protected abstract IEnumerable<TRelatedEntity> ConvertMasterEntitiesToRelatedEntities(IEnumerable<TMasterEntity> entities);

			/// <summary>
			/// Создает условие, удаляющее строки таблицы, соответствующие предложенной сущности-владельцу.
			/// </summary>
			/// <param name="masterEntity">Сущность-владелец</param>
			/// <returns>Условие, удаляющее строки таблицы, соответствующие предложенной сущности-владельцу</returns>
			/// <exception cref="ArgumentNullException">Аргумент <paramref name="masterEntity"/> имеет значение <see langword="null"/></exception>
			protected abstract Expression<Func<TRelatedEntity, bool>> CreateDeletePredicate(TMasterEntity masterEntity);

			/// <summary>
			/// Вставляет в таблицу данные для сущностей-владельцев.
			/// </summary>
			/// <param name="entities">Сущности-владельцы</param>
			/// <exception cref="ArgumentNullException">Аргумент <paramref name="entities"/> имеет значение <see langword="null"/></exception>
			public void InsertForMasterEntities(IReadOnlyCollection<TMasterEntity> entities) {
				// An empty collection returns before any conversion. AsEnumerable only changes the
				// static type, so the call binds to the IEnumerable overload below instead of
				// calling this method again.
				if (entities == null)
					throw new ArgumentNullException(nameof(entities));
				if (entities.Count == 0)
					return;
				InsertForMasterEntities(entities.AsEnumerable());
			}

			/// <summary>
			/// Null throws. This overload has no count check, because callers such as Insert's
			/// permission pass hand it a lazy sequence.
			/// </summary>
			internal void InsertForMasterEntities(IEnumerable<TMasterEntity> entities) {
				if (entities == null)
					throw new ArgumentNullException(nameof(entities));

				// The converted rows are materialized once, so the count check and the bulk copy
				// see the same list and the conversion query runs only once.
				var toInsert = ConvertMasterEntitiesToRelatedEntities(entities).ToList();
				// Owners can produce no rows, for example products without modifiers. In that case
				// no bulk copy is issued.
				if (toInsert.Count == 0)
					return;
				db.BulkCopyWa(toInsert);
			}

			/// <summary>
			/// Удаляет из таблицы данные для сущностей-владельцев.
			/// </summary>
			/// <param name="entities">Сущности-владельцы</param>
			/// <exception cref="ArgumentNullException">Аргумент <paramref name="entities"/> имеет значение <see langword="null"/></exception>
			public void DeleteForMasterEntities(IReadOnlyCollection<TMasterEntity> entities) {
				// An empty collection returns at once, which InsertOrReplace relies on when no
				// entity was reported as updated.
				if (entities == null)
					throw new ArgumentNullException(nameof(entities));
				if (entities.Count == 0)
					return;

				// One DELETE statement is issued per owner. For example, 10 updated products
				// across 15 product accessors give 150 statements.
				foreach (var entity in entities) {
					DeleteForMasterEntity(entity);
				}
			}

			/// <summary>
			/// Удаляет из таблицы данные для сущности-владельца.
			/// </summary>
			/// <param name="entity">Сущность-владелец</param>
			/// <exception cref="ArgumentNullException">Аргумент <paramref name="entity"/> имеет значение <see langword="null"/></exception>
			public void DeleteForMasterEntity(TMasterEntity entity) {
				// Null is rejected before the predicate is built, because each subclass's
				// predicate reads masterEntity.Id.
				if (entity == null)
					throw new ArgumentNullException(nameof(entity));
				// LinqToDB translates the subclass's predicate into the WHERE clause of a single
				// DELETE on this related table.
				db.GetTable<TRelatedEntity>().Delete(CreateDeletePredicate(entity));
			}

			/// <summary>
			/// With no predicate, every row of the related table is removed, regardless of owner.
			/// </summary>
			public void DeleteAll() {
				db.GetTable<TRelatedEntity>().Delete();
			}
		}

		#endregion

		#region Таблица дисконтных карт

		/// <summary>
		/// Задаёт класс, отвечающий за операции с таблицей дисконтных карт.
		/// </summary>
		// ReSharper disable once ClassNeverInstantiated.Local
		private sealed class DiscountCardsDataAccessor
			: BaseMasterTableEntityDataAccessor<DiscountCard> {
			/// <summary>
			/// Discount cards use only the base machinery, with no related tables.
			/// </summary>
			internal DiscountCardsDataAccessor(CashServerDbManager db) : base(db) { }

			/// <summary>
			/// An empty sequence means Insert, InsertOrReplace, Delete and DeleteAll touch only the
			/// discount card table.
			/// </summary>
			protected override IEnumerable<IRelatedTableDataAccessor<DiscountCard>> CreateRelatedTableDataAccessors() {
				return Enumerable.Empty<IRelatedTableDataAccessor<DiscountCard>>();
			}

			protected override void UpdateOrInsertMasterEntities(IReadOnlyCollection<DiscountCard> entities, IDbTransaction transaction, Action<DiscountCard> onUpdate) {
				// The upsert helper receives an empty Guid array as its second argument and the
				// onUpdate callback unchanged, so the cards it updates are reported back to
				// InsertOrReplace.
				DiscountCardHelpers.UpdateOrInsertAndDelete(entities, Array.Empty<Guid>(), transaction, onUpdate);
			}
		}

		#endregion
		#region Таблицы permissions и users_permissions

		/// <summary>
		/// Задаёт класс, отвечающий за операции с таблицами прав для владельцев.
		/// </summary>
		/// <typeparam name="TPermissionOwner">Тип владельца прав</typeparam>
		private sealed class PermissionsDataAccessor<TPermissionOwner>
			: BaseRelatedTableDataAccessor<TPermissionOwner, PermissionsTableItem>
			where TPermissionOwner : SimplePermissionOwner {
			/// <summary>
			/// Создает объект доступа и управления к базе данных таблиц прав.
			/// </summary>
			/// <param name="db">Объект доступа к базе данных</param>
			internal PermissionsDataAccessor(CashServerDbManager db) : base(db, true) { }
			/// <summary>
			/// Выполняет разбор удобновоспринимаемых объектов прав для владельцев в объекты соответствующие записям.
			/// </summary>
			/// <param name="entities">Владельцы с правами для разбора</param>
			/// <returns>Объекты соответствующие записям прав для владельцев</returns>
			/// <exception cref="ArgumentNullException">Аргумент <paramref name="entities"/> имеет значение <see langword="null"/></exception>
			protected override IEnumerable<PermissionsTableItem> ConvertMasterEntitiesToRelatedEntities(IEnumerable<TPermissionOwner> entities) {
				// Each owner's Permissions dictionary is flattened into one row per entry. An
				// owner with two entries gives two rows carrying its id. The permission's raw
				// _Value is stored, and Load turns it back with Permission.Parse.
				return entities.SelectMany(permissionOwner => permissionOwner.Permissions,
				                           (permissionOwner, kvp) => new PermissionsTableItem {
					                                                                              PermissionOwnerId = permissionOwner.Id,
					                                                                              Permission = kvp.Key._Value,
					                                                                              PermissionState = kvp.Value
				                                                                              });
			}

			/// <summary>
			/// Создает выражение лямбда, задающее метод для сравнения с объектами формата записи таблицы прав.
			/// </summary>
			/// <param name="masterEntity">Владелец, по которому будет проводиться отбор записей</param>
			/// <returns>Объект выражения лямбда для операций со строками таблиц</returns>
			/// <exception cref="ArgumentNullException">Аргумент <paramref name="masterEntity"/> имеет значение <see langword="null"/></exception>
			protected override Expression<Func<PermissionsTableItem, bool>> CreateDeletePredicate(TPermissionOwner masterEntity) {
				// Rows are matched on owner id only. Users and roles share this table but have
				// distinct ids, so deleting one owner's rows leaves the other owners' rows in
				// place.
				return item => item.PermissionOwnerId == masterEntity.Id;
			}
		}

		#endregion
		#region Таблица product_groups

		/// <summary>
		/// Задаёт класс, отвечающий за операции с таблицей групп блюд.
		/// </summary>
		// ReSharper disable once ClassNeverInstantiated.Local
		private sealed class ProductGroupsDataAccessor
			: BaseMasterTableEntityDataAccessor<ProductGroup> {
			/// <summary>
			/// Product groups, like discount cards, use only the base machinery.
			/// </summary>
			internal ProductGroupsDataAccessor(CashServerDbManager db) : base(db) { }

			/// <summary>
			/// With no related accessors, every product group operation affects only the
			/// product_groups table.
			/// </summary>
			protected override IEnumerable<IRelatedTableDataAccessor<ProductGroup>> CreateRelatedTableDataAccessors() {
				return Enumerable.Empty<IRelatedTableDataAccessor<ProductGroup>>();
			}

			protected override void UpdateOrInsertMasterEntities(IReadOnlyCollection<ProductGroup> entities, IDbTransaction transaction, Action<ProductGroup> onUpdate) {
				// The empty Guid array and the callback are passed through unchanged, in the same
				// way as for the other master types.
				ProductGroupHelpers.UpdateOrInsertAndDelete(
					entities, Array.Empty<Guid>(), transaction, onUpdate);
			}
		}

		#endregion

		#region Таблицы products, products_simple_modifiers, products_group_modifiers, products_child_modifiers,
		// products_modifier_schema_additions, products_excluded_sections, products_food_values, products_food_components, products_rate_schedules_settings,
		// products_rate_schedules_rates, products_containers, products_barcodes, products_cooking_times, products_disabled_sizes, products_size_factors, products_tags

		/// <summary>
		/// Задаёт класс, отвечающий за операции с таблицами блюд.
		/// </summary>
		// ReSharper disable once ClassNeverInstantiated.Local
		private sealed class ProductsDataAccessor
			: BaseMasterTableEntityDataAccessor<Product> {

			/// <summary>
			/// Products have the largest set of related tables; all of them are keyed by product
			/// id.
			/// </summary>
			internal ProductsDataAccessor(CashServerDbManager db) : base(db) { }

			/// <summary>
			/// Fifteen related accessors are yielded, none of them common, so every product
			/// operation covers all of them. The yield order is the order of both the per-owner
			/// deletes and the inserts.
			/// </summary>
			protected override IEnumerable<IRelatedTableDataAccessor<Product>> CreateRelatedTableDataAccessors() {
				yield return new SimpleModifiersDataAccessor(Db);
				yield return new GroupModifiersDataAccessor(Db);
				yield return new ChildModifiersDataAccessor(Db);
				yield return new ModifierSchemaAdditionsDataAccessor(Db);
				yield return new ExcludedSectionsDataAccessor(Db);
				yield return new FoodValuesDataAccessor(Db);
				yield return new ProductsFoodComponentsDataAccessor(Db);
				yield return new RateSchedulesSettingsDataAccessor(Db);
				yield return new RateSchedulesRatesDataAccessor(Db);
				yield return new ContainersDataAccessor(Db);
				yield return new BarcodesDataAccessor(Db);
				yield return new CookingTimesDataAccessor(Db);
				yield return new DisabledSizesDataAccessor(Db);
				yield return new SizeFactorsDataAccessor(Db);
				yield return new TagsDataAccessor(Db);
			}

			/// <summary>
			/// Master product rows are upserted through ProductHelpers, and updated products are
			/// reported through onUpdate.
			/// </summary>
			protected override void UpdateOrInsertMasterEntities(IReadOnlyCollection<Product> entities, IDbTransaction transaction, Action<Product> onUpdate) {
				ProductHelpers.UpdateOrInsertAndDelete(entities, Array.Empty<Guid>(), transaction, onUpdate);
			}

			/// <summary>
			/// Every detail table is read in full into dictionaries keyed by product id, and the
			/// results are then attached to the loaded products. The shared command is reused for
			/// every read.
			/// </summary>
			internal static IReadOnlyList<Product> Load(IDbCommand command, IDeserializationContext deserializationContext) {

				var products = ProductHelpers.ReadAll(command, deserializationContext);
				var simpleModifiers = SimpleModifiersDataAccessor.Load(command, deserializationContext);
				// Child modifiers must be read before group modifiers, because
				// GroupModifiersDataAccessor.Load takes them as input and attaches each group's
				// child bindings.
				var childModifiers = ChildModifiersDataAccessor.Load(command, deserializationContext);
				var groupModifiers = GroupModifiersDataAccessor.Load(childModifiers, command, deserializationContext);
				var modifierSchemaAdditions = ModifierSchemaAdditionsDataAccessor.Load(command, deserializationContext);
				var excludedSections = ExcludedSectionsDataAccessor.Load(command, deserializationContext);
				// Food components are read before food values, because each food value is built
				// with its product's component list.
				var foodComponents = ProductsFoodComponentsDataAccessor.Load(command, deserializationContext);
				var foodValues = FoodValuesDataAccessor.Load(foodComponents, command, deserializationContext);
				// Rates are read before schedule settings, because each schedule is created from
				// its product's rates.
				var rates = RateSchedulesRatesDataAccessor.Load(command, deserializationContext);
				var rateSchedules = RateSchedulesSettingsDataAccessor.Load(rates, command);
				// Barcodes are read before containers, because container loading looks up barcodes
				// by product and container number.
				var barcodes = BarcodesDataAccessor.Load(command);
				var containers = ContainersDataAccessor.Load(barcodes, command);
				var cookingTimes = CookingTimesDataAccessor.Load(command);
				var disabledSizes = DisabledSizesDataAccessor.Load(command, deserializationContext);
				var sizeFactors = SizeFactorsDataAccessor.Load(command, deserializationContext);
				var productTags = TagsDataAccessor.Load(command, deserializationContext);

				// A product receives a detail only when its id has an entry in the matching
				// dictionary. A product with no rows in a table is left as ReadAll built it, and
				// rows for ids absent from products are ignored.
				foreach (var product in products) {
					if (simpleModifiers.TryGetValue(product.Id, out var productSimpleModifiers)) {
						// The list is wrapped in a read-only view before it is handed to the
						// product.
						product.SetSimpleModifiers(productSimpleModifiers.AsReadOnly());
					}

					if (groupModifiers.TryGetValue(product.Id, out var productGroupModifiers)) {
						product.SetGroupModifiers(productGroupModifiers.AsReadOnly());
					}

					if (modifierSchemaAdditions.TryGetValue(product.Id, out var productModifierSchemaAdditions)) {
						product.SetModifierSchemaAdditions(productModifierSchemaAdditions.AsReadOnly());
					}

					if (excludedSections.TryGetValue(product.Id, out var productExcludedSections)) {
						product.SetExcludedSections(productExcludedSections);
					}

					if (foodValues.TryGetValue(product.Id, out var productFoodValues)) {
						product.SetFoodValues(productFoodValues);
					}

					if (rateSchedules.TryGetValue(product.Id, out var productRateSchedule)) {
						product.RateSchedule = productRateSchedule;
					}

					// In this pair, First holds the barcodes of container number 0 (the
					// measuring-unit container) and Second holds the numbered containers. Either
					// may be null, depending on which container rows exist.
					if (containers.TryGetValue(product.Id, out var barcodesAndContainers)) {
						product.SetContainersAndBarcodes(barcodesAndContainers.First, barcodesAndContainers.Second);
					}

					if (cookingTimes.TryGetValue(product.Id, out var productCookingTimeStandard)) {
						product.SetCookingTime(productCookingTimeStandard);
					}

					if (disabledSizes.TryGetValue(product.Id, out var productDisabledSizes)) {
						product.SetDisabledSize(productDisabledSizes);
					}

					if (sizeFactors.TryGetValue(product.Id, out var productSizeFactors)) {
						product.SetSizeFactors(productSizeFactors);
					}

					if (productTags.TryGetValue(product.Id, out var productPTags)) {
						product.SetProductTags(productPTags);
					}
				}
				// The same list ReadAll returned is returned here, now filled with details.
				return products;
			}

			#region Таблицы products_simple_modifiers, products_group_modifiers, products_child_modifiers, products_modifier_schema_additions
			#region Таблица products_simple_modifiers
			/// <summary>
			/// Задаёт класс, отвечающий за операции с таблицами блюд, их модификаторов
			/// и настроек выбора связанных блюд простого модификатора.
			/// </summary>
			private sealed class SimpleModifiersDataAccessor
				: BaseRelatedTableDataAccessor<Product, SimpleModifiersTableItem> {

				/// <summary>
				/// Passing false means this table is written and cleared along with the products it
				/// belongs to.
				/// </summary>
				internal SimpleModifiersDataAccessor(CashServerDbManager db) : base(db, false) { }

				/// <summary>
				/// One row is written per simple modifier of each product, with the modifier
				/// product's id and its amount limits, rank and splittable flag.
				/// </summary>
				protected override IEnumerable<SimpleModifiersTableItem> ConvertMasterEntitiesToRelatedEntities(IEnumerable<Product> entities) {
					return entities.SelectMany(product => product.SimpleModifiers,
					                           (product, modifier) => new SimpleModifiersTableItem {
						                                                                               ProductId = product.Id,
						                                                                               ModifierProductId = modifier.Product.Id,
						                                                                               MinimumAmount = modifier.MinimumAmount,
						                                                                               MaximumAmount = modifier.MaximumAmount,
						                                                                               FreeOfChargeAmount = modifier.FreeOfChargeAmount,
						                                                                               DefaultAmount = modifier.DefaultAmount,
						                                                                               Rank = modifier.Rank,
						                                                                               IsSplittable = modifier.IsSplittable
					                                                                               });
				}

				/// <summary>
				/// Matches the owner column ProductId, not ModifierProductId, so only modifiers
				/// belonging to this product are removed.
				/// </summary>
				protected override Expression<Func<SimpleModifiersTableItem, bool>> CreateDeletePredicate(Product masterEntity) {
					return item => item.ProductId == masterEntity.Id;
				}

				/// <summary>
				/// Rows are grouped by owning product. Each row becomes a SimpleChoiceBinding whose
				/// modifier product is resolved by id through the context, and the list keeps the
				/// order in which ReadAll returned the rows.
				/// </summary>
				internal static Dictionary<Guid, List<ISimpleChoiceBinding>> Load(IDbCommand command, IDeserializationContext deserializationContext) {
					return SimpleModifiersTableItemHelpers.ReadAll(command)
					                                      .GroupBy(item => item.ProductId, GuidComparer.Default)
					                                      .ToDictionary(group => @group.Key,
					                                                    group => @group.Select(item
							                                                    => new SimpleChoiceBinding(GetOrCreateServerEntity<Product>(deserializationContext, item.ModifierProductId),
							                                                                               item.MinimumAmount, item.MaximumAmount, item.FreeOfChargeAmount, item.DefaultAmount,
							                                                                               item.Rank, item.IsSplittable)).ToList<ISimpleChoiceBinding>(), GuidComparer.Default);
				}
			}
			#endregion
			#region Таблица products_group_modifiers
			/// <summary>
			/// Задаёт класс, отвечающий за операции с таблицами блюд, их модификаторов-групп и настроек выбора детей таких модификаторов.
			/// </summary>
			private sealed class GroupModifiersDataAccessor
				: BaseRelatedTableDataAccessor<Product, GroupModifiersTableItem> {

				/// <summary>
				/// Group modifier rows store only the group-level settings; their child bindings
				/// live in a separate table.
				/// </summary>
				internal GroupModifiersDataAccessor(CashServerDbManager db) : base(db, false) { }

				/// <summary>
				/// One row is written per group modifier, keyed by the owning product and the
				/// modifier's product group id.
				/// </summary>
				protected override IEnumerable<GroupModifiersTableItem> ConvertMasterEntitiesToRelatedEntities(IEnumerable<Product> entities) {
					return entities.SelectMany(product => product.GroupModifiers,
					                           (product, groupModifier) => new GroupModifiersTableItem {
						                                                                                   ProductId = product.Id,
						                                                                                   ProductGroupId = groupModifier.ProductGroup.Id,
						                                                                                   MaximumAmount = groupModifier.MaximumAmount,
						                                                                                   MinimumAmount = groupModifier.MinimumAmount,
						                                                                                   FreeOfChargeAmount = groupModifier.FreeOfChargeAmount,
						                                                                                   Rank = groupModifier.Rank,
						                                                                                   IsSplittable = groupModifier.IsSplittable
					                                                                                   });
				}

				/// <summary>
				/// Matches on the owning product's id.
				/// </summary>
				protected override Expression<Func<GroupModifiersTableItem, bool>> CreateDeletePredicate(Product masterEntity) {
					return item => item.ProductId == masterEntity.Id;
				}

				/// <summary>
				/// Builds product id → list of group bindings. Each binding gets the child bindings
				/// stored for the same product and product group.
				/// </summary>
				internal static Dictionary<Guid, List<IGroupChoiceBinding>> Load(Dictionary<Guid, Dictionary<Guid, List<IChildChoiceBinding>>> allChildModifiers,
				                                                                 IDbCommand command, IDeserializationContext deserializationContext) {
					var response = new Dictionary<Guid, List<IGroupChoiceBinding>>(GuidComparer.Default);
					// Grouping by product lets the child bindings of a product be looked up once
					// per product rather than once per row.
					IEnumerable<IGrouping<Guid, GroupModifiersTableItem>> groupModifiersTableItems =
						GroupModifiersTableItemHelpers.ReadAll(command).GroupBy(item => item.ProductId, GuidComparer.Default);
					foreach (var groupModifierByProduct in groupModifiersTableItems) {
						// Null when the product has no child modifier rows at all.
						var childModifiersOfProduct = allChildModifiers.GetOrDefault(groupModifierByProduct.Key);
						var modifiers = new List<IGroupChoiceBinding>();
						// The list is added to the result before it is filled; later additions
						// appear through the same reference.
						response.Add(groupModifierByProduct.Key, modifiers);
						foreach (var item in groupModifierByProduct) {
							// Stays null when there is no child map for the product or no entry
							// for this group. Null is passed to GroupChoiceBinding unchanged.
							List<IChildChoiceBinding> childrenOfModifiers = null;
							if (childModifiersOfProduct != null) {
								childrenOfModifiers = childModifiersOfProduct.GetOrDefault(item.ProductGroupId);
							}
							// For example, product P with group G and two child rows for (P, G)
							// yields a GroupChoiceBinding for G that carries those two child
							// bindings.
							modifiers.Add(new GroupChoiceBinding(GetOrCreateServerEntity<ProductGroup>(deserializationContext, item.ProductGroupId),
							                                     item.MinimumAmount, item.MaximumAmount, item.FreeOfChargeAmount, item.Rank, childrenOfModifiers, item.IsSplittable));
						}
					}
					return response;
				}
			}
			#endregion
			#region Таблица products_child_modifiers
			/// <summary>
			/// Задаёт класс, отвечающий за операции с таблицами настроек выбора детей модификаторов блюд.
			/// </summary>
			private sealed class ChildModifiersDataAccessor
				: BaseRelatedTableDataAccessor<Product, ChildModifiersTableItem> {

				/// <summary>
				/// Child bindings have their own table, keyed by product, product group and child
				/// product.
				/// </summary>
				internal ChildModifiersDataAccessor(CashServerDbManager db) : base(db, false) { }

				/// <summary>
				/// Products are flattened through their group modifiers into each modifier's
				/// ChildBindingsWithAmountRestrictions, so only those child bindings become rows.
				/// Each row keeps the product id and the group id that
				/// GroupModifiersDataAccessor.Load later uses to reunite them.
				/// </summary>
				protected override IEnumerable<ChildModifiersTableItem> ConvertMasterEntitiesToRelatedEntities(IEnumerable<Product> entities) {
					return entities.SelectMany(product => product.GroupModifiers, (product, groupModifier) => new {product, groupModifier})
					               .SelectMany(a => a.groupModifier.ChildBindingsWithAmountRestrictions, (a, childModifier) => new ChildModifiersTableItem {
						                                                                                                                                       ProductId = a.product.Id,
						                                                                                                                                       ProductGroupId = a.groupModifier.ProductGroup.Id,
						                                                                                                                                       ModifierProductId = childModifier.Product.Id,
						                                                                                                                                       MinimumAmount = childModifier.MinimumAmount,
						                                                                                                                                       MaximumAmount = childModifier.MaximumAmount,
						                                                                                                                                       FreeOfChargeAmount = childModifier.FreeOfChargeAmount,
						                                                                                                                                       DefaultAmount = childModifier.DefaultAmount,
						                                                                                                                                       HideIfDefaultAmount = childModifier.HideIfDefaultAmount
					                                                                                                                                       });
				}

				/// <summary>
				/// Deletes every child row of the product, across all its group modifiers.
				/// </summary>
				protected override Expression<Func<ChildModifiersTableItem, bool>> CreateDeletePredicate(Product masterEntity) {
					return item => item.ProductId == masterEntity.Id;
				}

				/// <summary>
				/// Builds a two-level map, product id → product group id → child bindings. Each
				/// child product is resolved through the context.
				/// </summary>
				internal static Dictionary<Guid, Dictionary<Guid, List<IChildChoiceBinding>>> Load(IDbCommand command, IDeserializationContext deserializationContext) {
					return ChildModifiersTableItemHelpers.ReadAll(command)
					                                     .GroupBy(item => item.ProductId, GuidComparer.Default)
					                                     .ToDictionary(group => @group.Key,
					                                                   group => @group.GroupBy(item => item.ProductGroupId, GuidComparer.Default)
					                                                                  .ToDictionary(innerGroup => innerGroup.Key, innerGroup => innerGroup.Select(
							                                                                    item => new ChildChoiceBinding(GetOrCreateServerEntity<Product>(deserializationContext, item.ModifierProductId),
							                                                                                                   item.MinimumAmount, item.MaximumAmount, item.FreeOfChargeAmount, item.DefaultAmount,
							                                                                                                   item.HideIfDefaultAmount)).ToList<IChildChoiceBinding>(),
					                                                                                GuidComparer.Default), GuidComparer.Default);
				}
			}
			#endregion
			#region Таблица products_modifier_schema_additions
			/// <summary>
			/// Задаёт класс, отвечающий за операции с таблицами товаров, составных частей из схемы модификаторов товара и настроек их выбора.
			/// </summary>
			private sealed class ModifierSchemaAdditionsDataAccessor
				: BaseRelatedTableDataAccessor<Product, ModifierSchemaAdditionsTableItem> {

				/// <summary>
				/// These rows can reference either a product or a product group as the modifier.
				/// </summary>
				internal ModifierSchemaAdditionsDataAccessor(CashServerDbManager db) : base(db, false) { }

				/// <summary>
				/// A missing product or product group is stored as Guid.Empty, so each row has both
				/// columns filled.
				/// </summary>
				protected override IEnumerable<ModifierSchemaAdditionsTableItem> ConvertMasterEntitiesToRelatedEntities(IEnumerable<Product> entities) {
					return entities.SelectMany(product => product.ModifierSchemaAdditions,
					                           (product, modifier) => new ModifierSchemaAdditionsTableItem {
						                                                                                           ProductId = product.Id,
						                                                                                           ModifierProductId = modifier.Product?.Id ?? Guid.Empty,
						                                                                                           ModifierProductGroupId = modifier.ProductGroup?.Id ?? Guid.Empty,
						                                                                                           FreeOfChargeAmount = modifier.FreeOfChargeAmount,
						                                                                                           DefaultAmount = modifier.DefaultAmount,
						                                                                                           MinimumAmount = modifier.MinimumAmount,
						                                                                                           MaximumAmount = modifier.MaximumAmount
					                                                                                           });
				}

				/// <summary>
				/// Matches on the owning product's id.
				/// </summary>
				protected override Expression<Func<ModifierSchemaAdditionsTableItem, bool>> CreateDeletePredicate(Product masterEntity) {
					return item => item.ProductId == masterEntity.Id;
				}

				/// <summary>
				/// Load reverses the Guid.Empty convention. For example, a row with an empty group
				/// id and product id X yields an addition with a null group and product X. The
				/// constructor takes the group before the product and DefaultAmount before
				/// FreeOfChargeAmount, unlike the row's field order.
				/// </summary>
				internal static Dictionary<Guid, List<IModifierSchemaAddition>> Load(IDbCommand command, IDeserializationContext deserializationContext) {
					return ModifierSchemaAdditionsTableItemHelpers.ReadAll(command)
					                                              .GroupBy(item => item.ProductId, GuidComparer.Default)
					                                              .ToDictionary(group => group.Key,
					                                                            group => group.Select(item => new ModifierSchemaAddition(item.ModifierProductGroupId.IsEmpty()
						                                                                                                                     ? null
						                                                                                                                     : GetOrCreateServerEntity<ProductGroup>(deserializationContext, item.ModifierProductGroupId),
						                                                                                                                  item.ModifierProductId.IsEmpty()
							                                                                                                                  ? null
							                                                                                                                  : GetOrCreateServerEntity<Product>(deserializationContext, item.ModifierProductId),
						                                                                                                                  item.DefaultAmount, item.FreeOfChargeAmount, item.MinimumAmount, item.MaximumAmount))
					                                                                            .ToList<IModifierSchemaAddition>(), GuidComparer.Default);
				}
			}
			#endregion
			#endregion

			#region Таблицы products_excluded_sections, products_food_values, products_food_components
			#region Таблицы products_excluded_sections
			/// <summary>
			/// Задаёт класс, отвечающий за операции с таблицей отделений, в которых блюдо исключено.
			/// </summary>
			private sealed class ExcludedSectionsDataAccessor
				: BaseRelatedTableDataAccessor<Product, ProductsExcludedSectionsTableItem> {

				/// <summary>
				/// Stores the restaurant sections in which a product is excluded.
				/// </summary>
				internal ExcludedSectionsDataAccessor(CashServerDbManager db) : base(db, false) { }

				/// <summary>
				/// One row is written per excluded section of each product.
				/// </summary>
				protected override IEnumerable<ProductsExcludedSectionsTableItem> ConvertMasterEntitiesToRelatedEntities(IEnumerable<Product> entities) {
					return entities.SelectMany(product => product.ExcludedSections,
					                           (product, restaurantSection) => new ProductsExcludedSectionsTableItem {ProductId = product.Id, RestaurantSectionId = restaurantSection.Id});
				}

				/// <summary>
				/// Matches on the owning product's id.
				/// </summary>
				protected override Expression<Func<ProductsExcludedSectionsTableItem, bool>> CreateDeletePredicate(Product masterEntity) {
					return item => item.ProductId == masterEntity.Id;
				}

				/// <summary>
				/// Sections are fetched with GetExistingServerEntity rather than
				/// GetOrCreateServerEntity, unlike the modifier loaders, which resolve products
				/// through the latter.
				/// </summary>
				internal static Dictionary<Guid, List<IRestaurantSection>> Load(IDbCommand command, IDeserializationContext deserializationContext) {
					return ProductsExcludedSectionsTableItemHelpers.ReadAll(command)
					                                               .GroupBy(item => item.ProductId, GuidComparer.Default)
					                                               .ToDictionary(group => group.Key,
					                                                             group => group.Select(item => deserializationContext.GetExistingServerEntity<RestaurantSection>(item.RestaurantSectionId))
					                                                                           .ToList<IRestaurantSection>(), GuidComparer.Default);
				}
			}
			#endregion
			#region Таблицы products_food_components
			/// <summary>
			/// Задаёт класс, отвечающий за операции с таблицами компонентов пищевой ценности для блюд.
			/// </summary>
			private sealed class ProductsFoodComponentsDataAccessor
				: BaseRelatedTableDataAccessor<Product, ProductsFoodComponentsTableItem> {

				/// <summary>
				/// Components are stored apart from the food values they belong to, one row per
				/// component.
				/// </summary>
				internal ProductsFoodComponentsDataAccessor(CashServerDbManager db) : base(db, false) { }

				/// <summary>
				/// Products are flattened to food values and then to components. Empty food values
				/// are filtered out after the flattening, so their components write no rows. Each
				/// component row repeats its food value's size id and serialized department ids, so
				/// a food value with three components yields three rows carrying the same size and
				/// department data.
				/// </summary>
				protected override IEnumerable<ProductsFoodComponentsTableItem> ConvertMasterEntitiesToRelatedEntities(IEnumerable<Product> entities) {
					return entities
					       .SelectMany(product => product.FoodValues, (product, foodValue) => new {product, foodValue})
					       .SelectMany(a => a.foodValue.Components, (a, comp) => new {a.product, a.foodValue, comp})
					       .Where(a => !a.foodValue.IsEmpty).
					        Select(a => new ProductsFoodComponentsTableItem {
						                                                        ProductId = a.product.Id,
						                                                        DepartmentIds = a.foodValue.DepartmentIds != null ? SimpleCacheItem.Serialize(a.foodValue.DepartmentIds) : null,
						                                                        SizeId = a.foodValue.Size?.Id,
						                                                        ComponentId = a.comp.NutritionComponentId,
						                                                        Amount = a.comp.Amount,
						                                                        Priority = a.comp.Priority
					                                                        });
				}

				/// <summary>
				/// Matches on the owning product's id.
				/// </summary>
				protected override Expression<Func<ProductsFoodComponentsTableItem, bool>> CreateDeletePredicate(Product masterEntity) {
					return item => item.ProductId == masterEntity.Id;
				}

				/// <summary>
				/// Rows are grouped by product id with default Guid equality, while the result
				/// dictionary uses GuidComparer. Each component's name comes from the
				/// NutritionComponent entity looked up by ComponentId, and its size is null when
				/// SizeId is null.
				/// </summary>
				internal static Dictionary<Guid, List<FoodValueComponent>> Load(IDbCommand command, IDeserializationContext deserializationContext) => ProductsFoodComponentsTableItemHelpers
					.ReadAll(command)
					.GroupBy(item => item.ProductId)
					.ToDictionary(group
						              => group.Key,
					              group => group.Select(item => new FoodValueComponent((item.SizeId == null ? null : deserializationContext.GetExistingServerEntity<ProductSize>((Guid)item.SizeId)),
						                                                                   SimpleCacheItem.Deserialize<HashSet<Guid>>(item.DepartmentIds), item.ComponentId, item.Amount,
						                                                                   deserializationContext.GetExistingServerEntity<NutritionComponent>(item.ComponentId).Name, item.Priority)).ToList(), GuidComparer.Default);
			}
			#endregion

			#region Таблицы products_food_values
			/// <summary>
			/// Задаёт класс, отвечающий за операции с таблицами значений пищевой ценности для блюд.
			/// </summary>
			private sealed class FoodValuesDataAccessor
				: BaseRelatedTableDataAccessor<Product, ProductsFoodValuesTableItem> {

				/// <summary>
				/// Each non-empty food value becomes one row holding its size, caloricity and
				/// departments; its components are written by the accessor above.
				/// </summary>
				internal FoodValuesDataAccessor(CashServerDbManager db) : base(db, false) { }

				/// <summary>
				/// Empty food values are skipped. A null size is stored as a null SizeId, and null
				/// department ids are stored as null rather than serialized.
				/// </summary>
				protected override IEnumerable<ProductsFoodValuesTableItem> ConvertMasterEntitiesToRelatedEntities(IEnumerable<Product> entities) {
					return entities.SelectMany(product => product.FoodValues, (product, foodValue) => new {product, foodValue})
					               .Where(a => !a.foodValue.IsEmpty)
					               .Select(a => new ProductsFoodValuesTableItem {
						                                                            ProductId = a.product.Id,
						                                                            SizeId = a.foodValue.Size?.Id,
						                                                            Caloricity = a.foodValue.Caloricity,
						                                                            DepartmentIds = a.foodValue.DepartmentIds != null ? SimpleCacheItem.Serialize(a.foodValue.DepartmentIds) : null
					                                                            });
				}

				/// <summary>
				/// Matches on the owning product's id.
				/// </summary>
				protected override Expression<Func<ProductsFoodValuesTableItem, bool>> CreateDeletePredicate(Product masterEntity) {
					return item => item.ProductId == masterEntity.Id;
				}

				/// <summary>
				/// Every food value of a product receives that product's components, of which FoodValue
				/// keeps those with its size and departments; a food value whose product has no
				/// component rows is kept with no components.
				/// </summary>
				internal static Dictionary<Guid, List<FoodValue>> Load(Dictionary<Guid, List<FoodValueComponent>> components, IDbCommand command, IDeserializationContext deserializationContext) => ProductsFoodValuesTableItemHelpers
					.ReadAll(command)
					.Select(fv => new {
						                     fv.ProductId,
						                     Components = components.GetOrDefault(fv.ProductId, new List<FoodValueComponent>()),
						                     fv.Caloricity,
						                     fv.DepartmentIds,
						                     fv.SizeId
					                     })
					.GroupBy(x => x.ProductId, GuidComparer.Default)
					.ToDictionary(group => group.Key,
					              group => group.Select(item => new FoodValue((item.SizeId == null ? null : deserializationContext.GetExistingServerEntity<ProductSize>((Guid)item.SizeId)), item.Caloricity, SimpleCacheItem.Deserialize<HashSet<Guid>>(item.DepartmentIds),
					                                                          item.Components.ToList())).ToList(), GuidComparer.Default);
			}
			#endregion
			#endregion

			#region Таблицы products_rate_schedules_settings, products_rate_schedules_rates
			#region Таблицы products_rate_schedules_settings
			/// <summary>
			/// Задаёт класс, отвечающий за операции с таблицами выполняющихся графиков ставки блюд.
			/// </summary>
			private sealed class RateSchedulesSettingsDataAccessor
				: BaseRelatedTableDataAccessor<Product, RatesSchedulesSettingsTableItem> {

				/// <summary>
				/// Holds one settings row per product that has a rate schedule.
				/// </summary>
				internal RateSchedulesSettingsDataAccessor(CashServerDbManager db) : base(db, false) { }

				/// <summary>
				/// Products without a RateSchedule are filtered out, so they write no settings row;
				/// Load then leaves their RateSchedule untouched.
				/// </summary>
				protected override IEnumerable<RatesSchedulesSettingsTableItem> ConvertMasterEntitiesToRelatedEntities(IEnumerable<Product> entities) {
					return entities.Where(product => product.RateSchedule != null).Select(product => new RatesSchedulesSettingsTableItem {
						                                                                                                                  ProductId = product.Id,
						                                                                                                                  IsRelative = product.RateSchedule.IsRelative,
						                                                                                                                  MinimumDuration = product.RateSchedule.MinimumDuration,
						                                                                                                                  DurationStep = product.RateSchedule.DurationStep
					                                                                                                                  });
				}

				/// <summary>
				/// Matches on the owning product's id.
				/// </summary>
				protected override Expression<Func<RatesSchedulesSettingsTableItem, bool>> CreateDeletePredicate(Product masterEntity) {
					return item => item.ProductId == masterEntity.Id;
				}

				/// <summary>
				/// The dictionary is keyed directly by product id, so two settings rows for one
				/// product would make ToDictionary throw.
				/// </summary>
				internal static Dictionary<Guid, RateSchedule> Load(Dictionary<Guid, List<Rate>> rates, IDbCommand command) => RatesSchedulesSettingsTableItemHelpers.ReadAll(command)
					.ToDictionary(item => item.ProductId,
					              item => {
						              // Null when the product has no rate rows. In that case an
						              // empty sequence is passed, so the schedule is still
						              // created, with no rates.
						              var rateOfProduct = rates.GetOrDefault(item.ProductId);
						              return RateSchedule.Create(rateOfProduct ?? Enumerable.Empty<Rate>(),
						                                         item.IsRelative, item.MinimumDuration, item.DurationStep);
					              }, GuidComparer.Default);
			}
			#endregion
			#region Таблицы products_rate_schedules_rates
			/// <summary>
			/// Задаёт класс, отвечающий за операции с таблицами ставки мест обслуживания выполняющихся графиков ставки блюд.
			/// </summary>
			private sealed class RateSchedulesRatesDataAccessor
				: BaseRelatedTableDataAccessor<Product, RatesSchedulesRatesTableItem> {

				/// <summary>
				/// Rates are stored as their intervals, one row per interval.
				/// </summary>
				internal RateSchedulesRatesDataAccessor(CashServerDbManager db) : base(db, false) { }

				/// <summary>
				/// For each scheduled product, each rate is expanded into one row per interval,
				/// carrying the rate service product's id, so a rate with no intervals yields no
				/// rows. For example, a rate with intervals on two days writes two rows with the
				/// same RateServiceProductId.
				/// </summary>
				protected override IEnumerable<RatesSchedulesRatesTableItem> ConvertMasterEntitiesToRelatedEntities(IEnumerable<Product> entities) {
					return entities.Where(product => product.RateSchedule != null)
					               .SelectMany(product => product.RateSchedule.Rates, (product, rate) => new {product, rate})
					               .SelectMany(a => a.rate.Intervals, (a, interval) => new RatesSchedulesRatesTableItem {
						                                                                                                    ProductId = a.product.Id,
						                                                                                                    RateServiceProductId = a.rate.RateService.Id,
						                                                                                                    IntervalDay = interval.Day,
						                                                                                                    IntervalBegin = interval.Begin,
						                                                                                                    IntervalEnd = interval.End
					                                                                                                    });
				}

				/// <summary>
				/// Matches on the owning product's id.
				/// </summary>
				protected override Expression<Func<RatesSchedulesRatesTableItem, bool>> CreateDeletePredicate(Product masterEntity) {
					return item => item.ProductId == masterEntity.Id;
				}

				/// <summary>
				/// Rows are grouped by product and then by rate service product. Each inner group
				/// becomes one Rate whose intervals are built from its rows and whose service
				/// product is resolved through the context.
				/// </summary>
				internal static Dictionary<Guid, List<Rate>> Load(IDbCommand command, IDeserializationContext deserializationContext) {
					return RatesSchedulesRatesTableItemHelpers.ReadAll(command)
					                                          .GroupBy(item => item.ProductId, GuidComparer.Default)
					                                          .ToDictionary(group => group.Key, group => group.GroupBy(item => item.RateServiceProductId, GuidComparer.Default)
					                                                                                          .Select(innerGroup =>
						                                                                                                  new Rate(
							                                                                                                  GetOrCreateServerEntity<Product>(deserializationContext, innerGroup.Key),
							                                                                                                  innerGroup.Select(item => new Interval(item.IntervalDay,
								                                                                                                                         item.IntervalBegin, item.IntervalEnd))))
					                                                                                          .ToList(), GuidComparer.Default);
				}
			}
			#endregion
			#endregion

			#region Таблицы products_containers, products_barcodes
			/// <summary>
			/// Задаёт класс, отвечающий за операции с таблицами тары блюд и их штрихкодов.
			/// </summary>
			private sealed class ContainersDataAccessor
				: BaseRelatedTableDataAccessor<Product, ProductsContainersTableItem> {

				/// <summary>
				/// Container rows are numbered per product so that barcodes can refer to them by
				/// number.
				/// </summary>
				internal ContainersDataAccessor(CashServerDbManager db) : base(db, false) { }

				/// <summary>
				/// Every product goes through GetContainers; products with no containers and no
				/// barcoded measuring-unit container yield nothing.
				/// </summary>
				protected override IEnumerable<ProductsContainersTableItem> ConvertMasterEntitiesToRelatedEntities(IEnumerable<Product> entities) {
					return entities.SelectMany(GetContainers);
				}

				/// <summary>
				/// Numbered containers are numbered from their index plus one, so the first is 1.
				/// Number 0 is reserved for the measuring-unit container.
				/// </summary>
				private static IEnumerable<ProductsContainersTableItem> GetContainers(Product product) {
					var containers = product.Containers.Select((container, i) => {
						return new ProductsContainersTableItem { ProductId = product.Id, ContainerNumber = i + 1, Name = container.Name, Amount = container.Amount, Weight = container.Weight, Gross = container.Gross, IsDefault = container.IsDefault };
					});
					// The measuring-unit container is written only when it exists and has at least
					// one barcode. Without barcodes there is nothing for Load to attach to number
					// 0.
					if (product.NullableMeasuringUnitContainer is IContainer freeProductContainer && freeProductContainer.Barcodes.Count > 0) {
						// Prepending keeps row 0 ahead of the numbered containers. Its name,
						// amount and weights are written, although Load takes only its barcodes.
						containers = new[] { new ProductsContainersTableItem { ProductId = product.Id, ContainerNumber = 0, Name=freeProductContainer.Name, Amount = freeProductContainer.Amount, Weight = freeProductContainer.Weight, Gross = freeProductContainer.Gross, IsDefault = freeProductContainer.IsDefault } }.Concat(containers);
					}

					return containers;
				}

				/// <summary>
				/// Matches on the owning product's id.
				/// </summary>
				protected override Expression<Func<ProductsContainersTableItem, bool>> CreateDeletePredicate(Product masterEntity) {
					return item => item.ProductId == masterEntity.Id;
				}

				/// <summary>
				/// Builds product id → (product-level barcodes, container list), matching barcodes
				/// to containers by their stored numbers.
				/// </summary>
				internal static Dictionary<Guid, Pair<IReadOnlyDictionary<string, BarcodeKind>, List<IContainer>>> Load(
					Dictionary<Guid, Dictionary<int, Dictionary<string, BarcodeKind>>> allBarcodes, IDbCommand command) {
					var response = new Dictionary<Guid, Pair<IReadOnlyDictionary<string, BarcodeKind>, List<IContainer>>>(GuidComparer.Default);
					IEnumerable<IGrouping<Guid, ProductsContainersTableItem>> containers =
						ProductsContainersTableItemHelpers.ReadAll(command).GroupBy(item => item.ProductId, GuidComparer.Default);
					foreach (var containersOfProduct in containers) {
						// Null when none of the product's containers has barcode rows.
						var allBarcodesOfProduct = allBarcodes.GetOrDefault(containersOfProduct.Key);
						IReadOnlyDictionary<string, BarcodeKind> productBarcodes = null;
						List<IContainer> productContainers = null;
						foreach (var container in containersOfProduct) {
							// A number 0 row does not become a container; only its barcodes are
							// kept, as the product-level barcodes.
							if (container.ContainerNumber == 0) {
								if (allBarcodesOfProduct != null) {
									productBarcodes = allBarcodesOfProduct.GetOrDefault(0);
								}
							}
							else {
								// Stays null when the product has no barcodes or none for this
								// container number. The null is passed to the Container
								// constructor.
								IReadOnlyDictionary<string, BarcodeKind> containerBarcodes = null;
								if (allBarcodesOfProduct != null) {
									containerBarcodes = allBarcodesOfProduct.GetOrDefault(container.ContainerNumber);
								}
								(productContainers ?? (productContainers = new List<IContainer>()))
								.Add(new Container(container.Name, container.Weight,
								                   container.Amount, container.Gross, container.IsDefault, containerBarcodes));
							}
						}
						// Every product with at least one container row gets an entry, even when
						// both parts of the pair are null.
						response.Add(containersOfProduct.Key, new Pair<IReadOnlyDictionary<string, BarcodeKind>, List<IContainer>>(productBarcodes, productContainers));
					}
					return response;
				}
			}

			/// <summary>
			/// Задаёт класс, отвечающий за операции с таблицей штрихкодов тары блюд.
			/// </summary>
			private sealed class BarcodesDataAccessor
				: BaseRelatedTableDataAccessor<Product, ProductsBarcodesTableItem> {

				/// <summary>
				/// Barcodes are stored by product and container number, using the same numbering as
				/// ContainersDataAccessor.
				/// </summary>
				internal BarcodesDataAccessor(CashServerDbManager db) : base(db, false) { }

				/// <summary>
				/// Every product goes through GetBarcodes; the rows come only from its containers'
				/// barcode dictionaries.
				/// </summary>
				protected override IEnumerable<ProductsBarcodesTableItem> ConvertMasterEntitiesToRelatedEntities(IEnumerable<Product> entities) {
					return entities.SelectMany(GetBarcodes);
				}

				/// <summary>
				/// Each numbered container's barcodes get its index plus one, the same number
				/// GetContainers assigns, so Load can rejoin them. The barcode kind is stored as
				/// its integer value.
				/// </summary>
				private static IEnumerable<ProductsBarcodesTableItem> GetBarcodes(Product product) {
					var barcodes = product.Containers.Select((container, i) => new {container, i})
					                      .SelectMany(
						                      a => a.container.Barcodes, (a, barcode) => new ProductsBarcodesTableItem {
							                                                                                               ProductId = product.Id,
							                                                                                               ContainerNumber = a.i + 1,
							                                                                                               Barcode = barcode.Key,
							                                                                                               Kind = (int)barcode.Value
						                                                                                               });
					// This uses the same condition as GetContainers, so barcode rows with number 0
					// are written exactly when a container row 0 is.
					if (product.NullableMeasuringUnitContainer is IContainer freeProductContainer && freeProductContainer.Barcodes.Count > 0) {
						var freeProductBarcodes = freeProductContainer.Barcodes.Select(barcode => new ProductsBarcodesTableItem {
							                                                                                                        ProductId = product.Id,
							                                                                                                        ContainerNumber = 0,
							                                                                                                        Barcode = barcode.Key,
							                                                                                                        Kind = (int)barcode.Value
						                                                                                                        });
						// The measuring-unit barcodes are prepended, which keeps the row order of
						// the two accessors alike.
						barcodes = freeProductBarcodes.Concat(barcodes);
					}

					return barcodes;
				}

				/// <summary>
				/// Matches on the owning product's id.
				/// </summary>
				protected override Expression<Func<ProductsBarcodesTableItem, bool>> CreateDeletePredicate(Product masterEntity) {
					return item => item.ProductId == masterEntity.Id;
				}

				/// <summary>
				/// Builds product → container number → barcode → kind. Within one product and
				/// container, a repeated barcode would make the innermost ToDictionary throw.
				/// </summary>
				internal static Dictionary<Guid, Dictionary<int, Dictionary<string, BarcodeKind>>> Load(IDbCommand command) {
					return ProductsBarcodesTableItemHelpers.ReadAll(command)
					                                       .GroupBy(item => item.ProductId, GuidComparer.Default)
					                                       .ToDictionary(group => group.Key, group => group.GroupBy(item => item.ContainerNumber)
					                                                                                       .ToDictionary(innerGroup => innerGroup.Key,
					                                                                                                     innerGroup => innerGroup.ToDictionary(
						                                                                                                     item => item.Barcode,
						                                                                                                     item => (BarcodeKind)item.Kind)),
					                                                     GuidComparer.Default);
				}
			}
			#endregion

			#region Таблицы products_cooking_times, products_disabled_sizes, products_size_factors
			#region Таблицы products_cooking_times
			/// <summary>
			/// Задаёт класс, отвечающий за операции с таблицей норм времени приготовления блюд.
			/// </summary>
			private sealed class CookingTimesDataAccessor
				: BaseRelatedTableDataAccessor<Product, ProductsCookingTimesTableItem> {

				/// <summary>
				/// Holds at most one cooking time row per product.
				/// </summary>
				internal CookingTimesDataAccessor(CashServerDbManager db) : base(db, false) { }

				/// <summary>
				/// Only products with a CookingTime write a row, storing its normal and peak
				/// values.
				/// </summary>
				protected override IEnumerable<ProductsCookingTimesTableItem> ConvertMasterEntitiesToRelatedEntities(IEnumerable<Product> entities) {
					return entities.Where(product => product.CookingTime != null).Select(product => new ProductsCookingTimesTableItem {
						                                                                                                               ProductId = product.Id,
						                                                                                                               Normal = product.CookingTime.Normal,
						                                                                                                               Peak = product.CookingTime.Peak
					                                                                                                               });
				}

				/// <summary>
				/// Matches on the owning product's id.
				/// </summary>
				protected override Expression<Func<ProductsCookingTimesTableItem, bool>> CreateDeletePredicate(Product masterEntity) {
					return item => item.ProductId == masterEntity.Id;
				}

				/// <summary>
				/// The dictionary is keyed by product id, so a second row for the same product
				/// would make ToDictionary throw.
				/// </summary>
				internal static Dictionary<Guid, CookingTimeStandard> Load(IDbCommand command) => ProductsCookingTimesTableItemHelpers.ReadAll(command)
					.ToDictionary(item => item.ProductId, item => {
						              return new CookingTimeStandard(item.Normal, item.Peak);
					              }, GuidComparer.Default);
			}
			#endregion

			#region Таблицы products_disabled_sizes
			/// <summary>
			/// Задаёт класс, отвечающий за операции с таблицей отключённых в блюде размеров блюд.
			/// </summary>
			private sealed class DisabledSizesDataAccessor
				: BaseRelatedTableDataAccessor<Product, ProductDisabledSizesTableItem> {

				/// <summary>
				/// Stores the sizes that are disabled for a product.
				/// </summary>
				internal DisabledSizesDataAccessor(CashServerDbManager db) : base(db, false) { }

				/// <summary>
				/// One row is written per disabled size of each product.
				/// </summary>
				protected override IEnumerable<ProductDisabledSizesTableItem> ConvertMasterEntitiesToRelatedEntities(IEnumerable<Product> entities) {
					return entities.SelectMany(product => product.DisabledSizes,
					                           (product, disabledSize) => new ProductDisabledSizesTableItem {ProductId = product.Id, SizeId = disabledSize.Id});
				}

				/// <summary>
				/// Matches on the owning product's id.
				/// </summary>
				protected override Expression<Func<ProductDisabledSizesTableItem, bool>> CreateDeletePredicate(Product masterEntity) {
					return item => item.ProductId == masterEntity.Id;
				}

				/// <summary>
				/// Sizes are resolved through the context and collected into a set that uses
				/// EntityEqualityComparer, so duplicate size rows for one product collapse into one
				/// entry.
				/// </summary>
				internal static Dictionary<Guid, HashSet<IProductSize>> Load(IDbCommand command, IDeserializationContext deserializationContext) => ProductDisabledSizesTableItemHelpers
					.ReadAll(command)
					.GroupBy(item => item.ProductId, GuidComparer.Default)
					.ToDictionary(group => group.Key, group
						              => group.Select(
							                      item => deserializationContext.GetExistingServerEntity<ProductSize>(item.SizeId))
						                      .ToHashSetImplicit<IProductSize>(EntityEqualityComparer.Default), GuidComparer.Default);
			}
			#endregion
			#region Таблицы products_size_factors
			/// <summary>
			/// Задаёт класс, отвечающий за операции с таблицей коэффициентов размеров блюд.
			/// </summary>
			private sealed class SizeFactorsDataAccessor
				: BaseRelatedTableDataAccessor<Product, ProductSizeFactorsTableItem> {

				/// <summary>
				/// Each row holds one amount/factor pair for one size of one product.
				/// </summary>
				internal SizeFactorsDataAccessor(CashServerDbManager db) : base(db, false) { }

				/// <summary>
				/// Products with null SizeFactors are skipped. Otherwise each size entry is
				/// expanded into one row per factor in its list.
				/// </summary>
				protected override IEnumerable<ProductSizeFactorsTableItem> ConvertMasterEntitiesToRelatedEntities(IEnumerable<Product> entities) =>
					entities.Where(product => product.SizeFactors != null)
					        .SelectMany(product => product.SizeFactors, (product, sizeFactors) => new {product, sizeFactors})
					        .SelectMany(a => a.sizeFactors.Value,
					                    (a, sizeFactor) => new ProductSizeFactorsTableItem {
						                                                                       ProductId = a.product.Id,
						                                                                       SizeId = a.sizeFactors.Key.Id,
						                                                                       Amount = sizeFactor.Amount,
						                                                                       Factor = sizeFactor.Factor
					                                                                       });

				/// <summary>
				/// Matches on the owning product's id.
				/// </summary>
				protected override Expression<Func<ProductSizeFactorsTableItem, bool>> CreateDeletePredicate(Product masterEntity) =>
					item => item.ProductId == masterEntity.Id;

				/// <summary>
				/// Builds product → size entity → factors, with each list sorted by Amount, largest
				/// first. For example, amounts 1, 5 and 3 come back as 5, 3, 1. The inner grouping
				/// uses default Guid equality, and the size dictionary compares entities with
				/// EntityEqualityComparer.
				/// </summary>
				internal static Dictionary<Guid, Dictionary<IProductSize, IReadOnlyList<ProductSizeFactor>>> Load(IDbCommand command, IDeserializationContext deserializationContext) {
					return ProductSizeFactorsTableItemHelpers.ReadAll(command)
					                                         .GroupBy(item => item.ProductId, GuidComparer.Default)
					                                         .ToDictionary(factorsByProduct => factorsByProduct.Key, factorsByProduct => factorsByProduct
						                                                                                                                     .GroupBy(x => x.SizeId).ToDictionary(
							                                                                                                                      factorsBySize => deserializationContext
								                                                                                                                      .GetExistingServerEntity<ProductSize>(factorsBySize.Key),
							                                                                                                                      factorsBySize => (IReadOnlyList<ProductSizeFactor>)factorsBySize.Select(x => new ProductSizeFactor(x.Amount, x.Factor))
							                                                                                                                                                                                      .OrderByDescending(x => x.Amount).ToList(),
							                                                                                                                      EntityEqualityComparer<IProductSize>.Default),
					                                                       GuidComparer.Default);
				}
			}
			#endregion
			#endregion

			#region Таблицы products_tags
			/// <summary>
			/// Задаёт класс, отвечающий за операции с таблицей тэгов продукта.
			/// </summary>
			private sealed class TagsDataAccessor
				: BaseRelatedTableDataAccessor<Product, ProductTagsTableItem> {

				/// <summary>
				/// Stores the tags assigned to a product.
				/// </summary>
				public TagsDataAccessor(CashServerDbManager db) : base(db, false) {
				}

				/// <summary>
				/// One row is written per tag of each product.
				/// </summary>
				protected override IEnumerable<ProductTagsTableItem> ConvertMasterEntitiesToRelatedEntities(IEnumerable<Product> entities) {
					return entities.SelectMany(product => product.ProductTags,
					                           (product, productTag) => new ProductTagsTableItem {ProductId = product.Id, ProductTagId = productTag.Id});
				}

				/// <summary>
				/// Matches on the owning product's id.
				/// </summary>
				protected override Expression<Func<ProductTagsTableItem, bool>> CreateDeletePredicate(Product masterEntity) {
					return item => item.ProductId == masterEntity.Id;
				}

				/// <summary>
				/// Tags are resolved through the context and collected into a set that uses
				/// EntityEqualityComparer, so repeated tag rows for one product collapse.
				/// </summary>
				internal static Dictionary<Guid, HashSet<IProductTag>> Load(IDbCommand command, IDeserializationContext deserializationContext) {
					return ProductTagsTableItemHelpers.ReadAll(command)
					                                  .GroupBy(item => item.ProductId, GuidComparer.Default)
					                                  .ToDictionary(group => @group.Key,
					                                                group => @group.Select(item => deserializationContext.GetExistingServerEntity<ProductTag>(item.ProductTagId))
					                                                               .ToHashSetImplicit<IProductTag>(EntityEqualityComparer.Default), GuidComparer.Default);
				}
			}
			#endregion
		}

		#endregion
		#region Таблицы roles и roles_permissions

		/// <summary>
		/// Задаёт класс, отвечающий за операции с таблицами ролей.
		/// </summary>
		// ReSharper disable once ClassNeverInstantiated.Local
		private sealed class RolesDataAccessor
			: BaseMasterTableEntityDataAccessor<Role> {
			/// <summary>
			/// A role's only related data is its permissions, which live in the shared permissions
			/// table.
			/// </summary>
			internal RolesDataAccessor(CashServerDbManager db) : base(db) { }

			/// <summary>
			/// The permissions accessor is common, so Insert and DeleteAll leave role permissions
			/// to the outer class, while InsertOrReplace and Delete handle them here.
			/// </summary>
			protected override IEnumerable<IRelatedTableDataAccessor<Role>> CreateRelatedTableDataAccessors() {
				return new PermissionsDataAccessor<Role>(Db).AsSequence<IRelatedTableDataAccessor<Role>>();
			}

			protected override void UpdateOrInsertMasterEntities(IReadOnlyCollection<Role> entities, IDbTransaction transaction, Action<Role> onUpdate) {
				// Role rows are upserted through RoleHelpers with an empty Guid array, and updated
				// roles are reported through onUpdate.
				RoleHelpers.UpdateOrInsertAndDelete(entities, Array.Empty<Guid>(), transaction, onUpdate);
			}

			/// <summary>
			/// Reads all roles and gives each one the permissions found under its id in the map
			/// that the outer Load built.
			/// </summary>
			internal static IReadOnlyList<Role> Load(Dictionary<Guid, Dictionary<Permission, PermissionState>> permissionOwnerIdToPermissions, IDbCommand command, IDeserializationContext deserializationContext) {

				// The map is required even when it is empty; null throws before the roles are
				// read.
				if (permissionOwnerIdToPermissions == null)
					throw new ArgumentNullException(nameof(permissionOwnerIdToPermissions));

				var roles = RoleHelpers.ReadAll(command, deserializationContext);
				foreach (var role in roles) {
					// A role with no permission rows has no entry in the map, so its Permissions
					// are left as ReadAll set them.
					if (permissionOwnerIdToPermissions.TryGetValue(role.Id, out var permissions))
						role.Permissions = permissions;
				}

				// The roles are returned in the order ReadAll produced them.
				return roles;
			}
		}

		#endregion
		#region Таблицы users, users_roles и users_permissions

		/// <summary>
		/// Задаёт класс, отвечающий за операции с таблицами сотрудников.
		/// </summary>
		// ReSharper disable once ClassNeverInstantiated.Local
		private sealed class UsersDataAccessor
			: BaseMasterTableEntityDataAccessor<User> {
			/// <summary>
			/// Users have two related tables: the shared permissions table and their own user-role
			/// link table.
			/// </summary>
			internal UsersDataAccessor(CashServerDbManager db) : base(db) { }
			#region Таблица users_roles

			/// <summary>
			/// Задаёт класс, отвечающий за операции с таблицей связей сотрудников с ролями.
			/// </summary>
			private sealed class UserRolesDataAccessor
				: BaseRelatedTableDataAccessor<User, UsersRolesTableItem> {
				/// <summary>
				/// The link table belongs to users only, so it is marked non-common and follows
				/// users through bulk insert and clear.
				/// </summary>
				internal UserRolesDataAccessor(CashServerDbManager db) : base(db, false) { }

				/// <summary>
				/// One row is written per role of each user, holding only the two ids.
				/// </summary>
				protected override IEnumerable<UsersRolesTableItem> ConvertMasterEntitiesToRelatedEntities(IEnumerable<User> entities) {
					return entities.SelectMany(user => user.Roles,
					                           (user, role) => new UsersRolesTableItem {UserId = user.Id, RoleId = role.Id});
				}

				/// <summary>
				/// Matches on the user id, so deleting a user's links leaves other users' links to
				/// the same roles in place.
				/// </summary>
				protected override Expression<Func<UsersRolesTableItem, bool>> CreateDeletePredicate(User masterEntity) {
					return item => item.UserId == masterEntity.Id;
				}

				/// <summary>
				/// Rows are grouped by user, and each role id is resolved through the context into
				/// an array. This lets users refer to roles whether or not the role list has been
				/// read yet.
				/// </summary>
				internal static Dictionary<Guid, IRole[]> Load(IDbCommand command, IDeserializationContext deserializationContext) {
					return UsersRolesTableItemHelpers.ReadAll(command)
					                                 .GroupBy(item => item.UserId, GuidComparer.Default)
					                                 .ToDictionary(group => group.Key,
					                                               group => group.Select(item => GetOrCreateServerEntity<Role>(deserializationContext, item.RoleId)).ToArray<IRole>(), GuidComparer.Default);
				}
			}
			#endregion

			/// <summary>
			/// The permissions accessor is common, and the user-role accessor is not. Insert
			/// therefore writes user-role links here but leaves permissions to the outer class,
			/// while InsertOrReplace and Delete handle both.
			/// </summary>
			protected override IEnumerable<IRelatedTableDataAccessor<User>> CreateRelatedTableDataAccessors() {
				yield return new PermissionsDataAccessor<User>(Db);
				yield return new UserRolesDataAccessor(Db);
			}

			protected override void UpdateOrInsertMasterEntities(IReadOnlyCollection<User> entities, IDbTransaction transaction, Action<User> onUpdate) {
				// User rows are upserted through UserHelpers with an empty Guid array, and updated
				// users are reported through onUpdate.
				UserHelpers.UpdateOrInsertAndDelete(entities, Array.Empty<Guid>(), transaction, onUpdate);
			}

			/// <summary>
			/// Reads users and their role links, then attaches permissions and roles to each user
			/// by id.
			/// </summary>
			internal static IReadOnlyList<User> Load(Dictionary<Guid, Dictionary<Permission, PermissionState>> permissionOwnerIdToPermissions, IDbCommand command, IDeserializationContext deserializationContext) {

				// Null throws before any row is read.
				if (permissionOwnerIdToPermissions == null)
					throw new ArgumentNullException(nameof(permissionOwnerIdToPermissions));

				var users = UserHelpers.ReadAll(command, deserializationContext);
				// Role links are read after the users, on the same command, into a map of user id
				// to role array.
				var roles = UserRolesDataAccessor.Load(command, deserializationContext);

				foreach (var user in users) {
					// A user is changed only where the map has an entry for its id, for
					// permissions and roles alike; users without such rows keep what ReadAll set.
					if (permissionOwnerIdToPermissions.TryGetValue(user.Id, out var permissions))
						user.Permissions = permissions;
					if (roles.TryGetValue(user.Id, out var userRoles))
						user.SetRoles(userRoles);
				}

				// The users are returned in the order ReadAll produced them.
				return users;
			}
		}

		#endregion
		#endregion
	}
}
