/*
 * Reads and writes one set of server entities (discount cards, users, roles, product groups and
 * products) kept in a SQL Server Compact database, with each entity's child collections stored in
 * separate related tables. Loading shares one TableDirect command across all readers, groups every
 * child table into dictionaries keyed by owner Guid, then attaches those groups to the master
 * entities. Writing opens a CashServerDbManager on the caller's transaction; master-table
 * accessors write their own rows and hand child rows to related-table accessors that are rebuilt
 * on every call. The permissions table is shared by users and roles, so the accessor flag
 * IsCommonTableDataAccessor decides which paths may touch it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.Linq;
using System.Linq.Expressions;
using BLToolkit.Data.Linq;
using Brarovo.Data;
using Brarovo.CashServer.BLToolkit.ResultSetHelpers;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.BLToolkit.DataAccessors.ServerEntities
{
  /// <summary>
  /// Static entry point for the relational store; the nested accessor classes below are private and
  /// are used only through these methods.
  /// </summary>
  internal static class ServerEntitiesDataAccessor
  {
    /// <summary>
    /// Builds the whole entity set in one pass over the tables. References between entities, such
    /// as a user's roles or a modifier's product, are stored as Guids and resolved by id through
    /// deserializationContext. Permissions are read once and shared by the user and role loaders
    /// because both owner types keep their rows in the same table.
    /// </summary>
    internal static RelationalStoredServerEntitiesSet Load([NotNull] SqlCeConnection connection, [NotNull] IDeserializationContext deserializationContext)
    {
      if (connection == null)
        throw new ArgumentNullException("connection");
      if (deserializationContext == null)
        throw new ArgumentNullException("deserializationContext");

      using (SqlCeCommand command = connection.CreateCommand())
      {
        // Every reader below receives this same command object, so the null transaction and the
        // TableDirect command type apply to all of them.
        command.Transaction = null;
        command.CommandType = System.Data.CommandType.TableDirect;
        IReadOnlyList<DiscountCard> discountCards = DiscountCardHelpers.ReadAll(command, deserializationContext);

        // Groups permission rows by owner id, then turns each group into a Permission-to-state
        // map, parsing the stored text with Permission.Parse. For example, rows (U1, A, Allow),
        // (U1, B, Deny) and (R1, A, Allow) give {U1: {A: Allow, B: Deny}, R1: {A: Allow}}. If one
        // owner has the same permission twice, the inner ToDictionary throws ArgumentException.
        // Owners with no rows get no entry.
        Dictionary<Guid, Dictionary<Permission, PermissionState>> permissionOwnerIdToPermissions =
          PermissionsTableItemHelpers.ReadAll(command)
            .GroupBy(item => item.PermissionOwnerId, GuidComparer.Default)
            .ToDictionary(group => group.Key,
                          group => group.ToDictionary(item => Permission.Parse(item.Permission), item => item.PermissionState),
                          GuidComparer.Default);
        // Users are read before roles. A user's role references are resolved through the
        // deserialization context by role id, not by looking them up in the roles list that is
        // read next.
        IReadOnlyList<User> users = UsersDataAccessor.Load(permissionOwnerIdToPermissions, command, deserializationContext);
        IReadOnlyList<Role> roles = RolesDataAccessor.Load(permissionOwnerIdToPermissions, command, deserializationContext);

        IReadOnlyList<ProductGroup> productGroups = ProductGroupHelpers.ReadAll(command, deserializationContext);
        // Products are read last and bring in all fourteen product child tables; see
        // ProductsDataAccessor.Load.
        IReadOnlyList<Product> products = ProductsDataAccessor.Load(command, deserializationContext);

        // The constructor takes roles before users, which is not the order in which they were
        // loaded.
        var result = new RelationalStoredServerEntitiesSet(discountCards, roles, users, productGroups, products);
        return result;
      }
    }

    /// <summary>
    /// Bulk-inserts every entity in the set together with its child rows, using the caller's
    /// transaction. An empty set returns before any database manager is created. Each master
    /// accessor writes only the child tables that belong to it alone. Permissions for users and
    /// roles are then written in one combined call, because their shared table is skipped by the
    /// per-type Insert.
    /// </summary>
    internal static void Insert([NotNull] IDbTransaction transaction, [NotNull] RelationalStoredServerEntitiesSet entitiesSet)
    {
      if (transaction == null)
        throw new ArgumentNullException("transaction");
      if (entitiesSet == null)
        throw new ArgumentNullException("entitiesSet");
      if (entitiesSet.IsEmpty)
        return;

      // The manager wraps the transaction it is given. Nothing here commits or rolls back; that
      // stays with whoever owns the transaction.
      using (var db = new CashServerDbManager(transaction))
      {
        new DiscountCardsDataAccessor(db).Insert(entitiesSet.DiscountCards);
        new UsersDataAccessor(db).Insert(entitiesSet.Users);
        new RolesDataAccessor(db).Insert(entitiesSet.Roles);
        new ProductGroupsDataAccessor(db).Insert(entitiesSet.ProductGroups);
        new ProductsDataAccessor(db).Insert(entitiesSet.Products);
        // Concat with an explicit SimplePermissionOwner type argument joins users and roles into
        // one sequence of owners. Because the result is a plain IEnumerable, the internal
        // IEnumerable overload of InsertForMasterEntities is chosen. That overload skips the count
        // check and simply inserts nothing when no owner has permissions.
        new PermissionsDataAccessor<SimplePermissionOwner>(db).InsertForMasterEntities(entitiesSet.Users.Concat<SimplePermissionOwner>(entitiesSet.Roles));
      }
    }

    /// <summary>
    /// Upserts every entity in the set. Unlike Insert, each master accessor's InsertOrReplace goes
    /// through all of its related accessors, the shared permissions one included. As a result, user
    /// and role permissions are rewritten per type here, and no combined permissions call is
    /// needed.
    /// </summary>
    internal static void InsertOrReplace([NotNull] IDbTransaction transaction, [NotNull] RelationalStoredServerEntitiesSet entitiesSet)
    {
      if (transaction == null)
        throw new ArgumentNullException("transaction");
      if (entitiesSet == null)
        throw new ArgumentNullException("entitiesSet");
      if (entitiesSet.IsEmpty)
        return;

      using (var db = new CashServerDbManager(transaction))
      {
        new DiscountCardsDataAccessor(db).InsertOrReplace(entitiesSet.DiscountCards);
        new UsersDataAccessor(db).InsertOrReplace(entitiesSet.Users);
        new RolesDataAccessor(db).InsertOrReplace(entitiesSet.Roles);
        new ProductGroupsDataAccessor(db).InsertOrReplace(entitiesSet.ProductGroups);
        new ProductsDataAccessor(db).InsertOrReplace(entitiesSet.Products);
      }
    }

    /// <summary>
    /// Empties all relational tables through a manager the caller already holds. The shared
    /// permissions table is cleared first and as a whole. The per-type DeleteAll calls that follow
    /// skip common-table accessors, so that table is not cleared a second time. Each type's own
    /// child tables are cleared before its master table.
    /// </summary>
    internal static void DeleteAll([NotNull] CashServerDbManager db)
    {
      if (db == null)
        throw new ArgumentNullException("db");

      new PermissionsDataAccessor<SimplePermissionOwner>(db).DeleteAll();
      new DiscountCardsDataAccessor(db).DeleteAll();
      new RolesDataAccessor(db).DeleteAll();
      new UsersDataAccessor(db).DeleteAll();
      new ProductGroupsDataAccessor(db).DeleteAll();
      new ProductsDataAccessor(db).DeleteAll();
    }

    /// <summary>
    /// Compares types exactly, so a subclass of one of the five listed types returns false here.
    /// Delete, which tests with `is`, would still accept that subclass.
    /// </summary>
    internal static bool IsRelationalStoredType(Type entityType)
    {
      if (entityType == null)
        throw new ArgumentNullException("entityType");

      return entityType == typeof(DiscountCard) ||
             entityType == typeof(Role) ||
             entityType == typeof(User) ||
             entityType == typeof(ProductGroup) ||
             entityType == typeof(Product);
    }

    /// <summary>
    /// Picks the accessor from the runtime type of the entity and deletes the entity's child rows
    /// and then its master row. Any type outside the five handled ones throws ArgumentException,
    /// and nothing is touched.
    /// </summary>
    internal static void Delete([NotNull] IDbTransaction transaction, [NotNull] ServerEntity entity)
    {
      if (transaction == null)
        throw new ArgumentNullException("transaction");
      if (entity == null)
        throw new ArgumentNullException("entity");

      if (entity is DiscountCard)
      {
        DeleteEntity(transaction, db => new DiscountCardsDataAccessor(db), entity);
      }
      else if (entity is Role)
      {
        DeleteEntity(transaction, db => new RolesDataAccessor(db), entity);
      }
      else if (entity is User)
      {
        DeleteEntity(transaction, db => new UsersDataAccessor(db), entity);
      }
      else if (entity is ProductGroup)
      {
        DeleteEntity(transaction, db => new ProductGroupsDataAccessor(db), entity);
      }
      else if (entity is Product)
      {
        DeleteEntity(transaction, db => new ProductsDataAccessor(db), entity);
      }
      else
        throw new ArgumentException(String.Format("entity of type '{0}' is not relational stored", entity.GetType()), "entity");
    }

    /// <summary>
    /// The factory delays building the accessor until the manager exists, so one generic method can
    /// serve every master type. The cast to TEntity cannot fail for the callers in Delete, because
    /// each one has just tested the entity's type with `is`.
    /// </summary>
    private static void DeleteEntity<TEntity>([NotNull] IDbTransaction transaction, [NotNull] Func<CashServerDbManager, BaseMasterTableEntityDataAccessor<TEntity>> accessorFactory, [NotNull] ServerEntity entity) where TEntity : ServerEntity
    {
      using (var db = new CashServerDbManager(transaction))
      {
        accessorFactory(db).Delete((TEntity)entity);
      }
    }

    /// <summary>
    /// Contract for a child table whose rows hang off a master entity: write rows for given
    /// masters, remove rows of given masters, or clear the table. IsCommonTableDataAccessor is true
    /// when the table is shared by several master types; the Insert and DeleteAll paths use it to
    /// leave such tables alone.
    /// </summary>
    private interface IRelatedTableDataAccessor<TMasterEntity> where TMasterEntity : class
    {
      void InsertForMasterEntities([NotNull] IReadOnlyCollection<TMasterEntity> entities);

      void DeleteForMasterEntities([NotNull] IReadOnlyCollection<TMasterEntity> entities);

      void DeleteForMasterEntity([NotNull] TMasterEntity entity);

      void DeleteAll();

      bool IsCommonTableDataAccessor { get; }
    }

    /// <summary>
    /// Base class for one master table. Subclasses supply the child-table accessors and the upsert
    /// of master rows, and this class sequences master rows and child rows around them. Db is fixed
    /// at construction and shared with every child accessor the subclass creates.
    /// </summary>
    private abstract class BaseMasterTableEntityDataAccessor<TEntity> where TEntity : ServerEntity
    {
      protected BaseMasterTableEntityDataAccessor([NotNull] CashServerDbManager db)
      {
        if (db == null)
          throw new ArgumentNullException("db");

        this.Db = db;
      }

      /// <summary>
      /// Inserts master rows first and then child rows, but only for tables that belong to this
      /// master type alone. Rows in shared tables, which here means permissions, are left to the
      /// caller. An empty collection returns before any statement runs.
      /// </summary>
      internal void Insert([NotNull] IReadOnlyCollection<TEntity> entities)
      {
        if (entities == null)
          throw new ArgumentNullException("entities");
        if (entities.Count == 0)
          return;

        Db.InsertBatch(entities);
        // CreateRelatedTableDataAccessors is called fresh here, so each call to Insert gets new
        // accessor instances bound to Db.
        foreach (IRelatedTableDataAccessor<TEntity> relatedTableDataAccessor in CreateRelatedTableDataAccessors().Where(accessor => !accessor.IsCommonTableDataAccessor))
        {
          relatedTableDataAccessor.InsertForMasterEntities(entities);
        }
      }

      /// <summary>
      /// Upserts master rows and then rebuilds all of their child rows. Entities reported as
      /// updated had child rows already, so those rows are deleted first; new entities have none.
      /// For example, with A new and B existing, existingEntities becomes [B], B's child rows are
      /// removed in every related table, and then child rows for both A and B are inserted.
      /// </summary>
      internal void InsertOrReplace([NotNull] IReadOnlyList<TEntity> entities)
      {
        if (entities == null)
          throw new ArgumentNullException("entities");
        if (entities.Count == 0)
          return;

        var existingEntities = new List<TEntity>();
        // Db.Transaction is cast to SqlCeTransaction because the row helpers need that concrete
        // type. A manager running on any other transaction type would fail here with
        // InvalidCastException.
        UpdateOrInsertMasterEntities(entities, (SqlCeTransaction)Db.Transaction, existingEntities.Add);
        // The accessor list is turned into a List once so both passes use the same instances.
        // Enumerating an iterator-based CreateRelatedTableDataAccessors twice would build a fresh
        // set each time.
        List<IRelatedTableDataAccessor<TEntity>> relatedTableDataAccessors = CreateRelatedTableDataAccessors().ToList();
        foreach (IRelatedTableDataAccessor<TEntity> relatedTableDataAccessor in relatedTableDataAccessors)
        {
          // Every delete, across all child tables, finishes before any insert starts. This pass
          // includes common-table accessors, so an updated user's or role's permissions are
          // cleared as well.
          relatedTableDataAccessor.DeleteForMasterEntities(existingEntities);
        }

        // Inserts child rows for every entity, new or updated, so the stored children end up
        // matching the in-memory collections.
        foreach (IRelatedTableDataAccessor<TEntity> relatedTableDataAccessor in relatedTableDataAccessors)
        {
          relatedTableDataAccessor.InsertForMasterEntities(entities);
        }
      }

      /// <summary>
      /// Returns the child-table accessors for this master type, each bound to Db. Return an empty
      /// sequence when the type has no child tables.
      /// </summary>
      protected abstract IEnumerable<IRelatedTableDataAccessor<TEntity>> CreateRelatedTableDataAccessors();

      /// <summary>
      /// Must write each entity as an update or an insert and call onUpdate for each one that
      /// already existed. InsertOrReplace treats every entity passed to onUpdate as having stored
      /// child rows that need clearing.
      /// </summary>
      protected abstract void UpdateOrInsertMasterEntities([NotNull] IReadOnlyCollection<TEntity> entities, [NotNull] SqlCeTransaction transaction, [NotNull] Action<TEntity> onUpdate);

      /// <summary>
      /// Removes the entity's rows from every related table, common ones included, before removing
      /// the master row itself. Reversing this order would run the master delete while child rows
      /// still point at it.
      /// </summary>
      internal void Delete([NotNull] TEntity entity)
      {
        if (entity == null)
          throw new ArgumentNullException("entity");

        foreach (IRelatedTableDataAccessor<TEntity> relatedTableDataAccessor in CreateRelatedTableDataAccessors())
        {
          relatedTableDataAccessor.DeleteForMasterEntity(entity);
        }
        Db.Delete(entity);
      }

      /// <summary>
      /// Clears non-common child tables and then the whole master table; the Delete call has no
      /// predicate. Shared tables are skipped so that one owner type cannot wipe rows that belong
      /// to another; ServerEntitiesDataAccessor.DeleteAll clears those separately.
      /// </summary>
      internal void DeleteAll()
      {
        foreach (IRelatedTableDataAccessor<TEntity> relatedTableDataAccessor in CreateRelatedTableDataAccessors().Where(accessor => !accessor.IsCommonTableDataAccessor))
        {
          relatedTableDataAccessor.DeleteAll();
        }
        Db.GetTable<TEntity>().Delete();
      }

      protected CashServerDbManager Db { get; private set; }
    }

    /// <summary>
    /// Base class for one child table keyed by a master entity. Subclasses flatten masters into
    /// rows and supply the predicate that matches one master's rows. The static Load helpers in
    /// subclasses use GetOrCreateServerEntity to turn stored ids back into entities.
    /// </summary>
    private abstract class BaseRelatedTableDataAccessor<TMasterEntity, TRelatedEntity> : IRelatedTableDataAccessor<TMasterEntity>
      where TMasterEntity : ServerEntity
      where TRelatedEntity : class
    {
      protected BaseRelatedTableDataAccessor([NotNull] CashServerDbManager db, Boolean isCommonTableDataAccessor)
      {
        if (db == null)
          throw new ArgumentNullException("db");

        this.db = db;
        IsCommonTableDataAccessor = isCommonTableDataAccessor;
      }

      public Boolean IsCommonTableDataAccessor { get; private set; }

      /// <summary>
      /// Looks up a root entity by id and the requested type, then casts it to T. It is static so
      /// the static Load methods can use it without an accessor instance or a database manager.
      /// </summary>
      protected static T GetOrCreateServerEntity<T>([NotNull] IDeserializationContext deserializationContext, Guid id) where T : ServerEntity
      {
        return (T)deserializationContext.GetRootEntity<ServerEntity>(id, typeof(T));
      }

      /// <summary>
      /// Public interface entry point. It returns early on an empty collection, and the cast to
      /// IEnumerable sends the call to the internal overload instead of recursing into this one.
      /// </summary>
      public void InsertForMasterEntities([NotNull] IReadOnlyCollection<TMasterEntity> entities)
      {
        if (entities == null)
          throw new ArgumentNullException("entities");
        if (entities.Count == 0)
          return;

        InsertForMasterEntities((IEnumerable<TMasterEntity>)entities);
      }

      /// <summary>
      /// Materializes the rows first because masters may produce none. For example, products
      /// without a cooking time produce no cooking-time rows, and then no batch insert is issued at
      /// all.
      /// </summary>
      internal void InsertForMasterEntities([NotNull] IEnumerable<TMasterEntity> entities)
      {
        if (entities == null)
          throw new ArgumentNullException("entities");

        List<TRelatedEntity> relatedEntities = ConvertMasterEntitiesToRelatedEntities(entities).ToList();
        if (relatedEntities.Count == 0)
          return;

        db.InsertBatch(relatedEntities);
      }

      protected abstract IEnumerable<TRelatedEntity> ConvertMasterEntitiesToRelatedEntities([NotNull] IEnumerable<TMasterEntity> entities);

      /// <summary>
      /// Runs one delete statement for each master entity, not a single combined delete. An empty
      /// collection issues no statement.
      /// </summary>
      public void DeleteForMasterEntities([NotNull] IReadOnlyCollection<TMasterEntity> entities)
      {
        if (entities == null)
          throw new ArgumentNullException("entities");
        if (entities.Count == 0)
          return;

        foreach (TMasterEntity entity in entities)
        {
          DeleteForMasterEntity(entity);
        }
      }

      public void DeleteForMasterEntity([NotNull] TMasterEntity entity)
      {
        if (entity == null)
          throw new ArgumentNullException("entity");

        // The predicate is an expression tree, so the filter on the master id is part of the table
        // delete and not a filter applied in memory.
        db.GetTable<TRelatedEntity>().Delete(CreateDeletePredicate(entity));
      }

      /// <summary>
      /// Clears every row in the table whatever its owner. For the shared permissions table this
      /// removes rows for users and roles alike, which is why the master accessors skip common
      /// tables in DeleteAll.
      /// </summary>
      public void DeleteAll()
      {
        db.GetTable<TRelatedEntity>().Delete();
      }

      /// <summary>
      /// Must return a predicate that matches exactly the rows owned by masterEntity. Each subclass
      /// compares the row's owner column with masterEntity.Id.
      /// </summary>
      protected abstract Expression<Func<TRelatedEntity, Boolean>> CreateDeletePredicate(TMasterEntity masterEntity);

      private readonly CashServerDbManager db;
    }

    /// <summary>
    /// Discount cards have no child tables, so only their master rows are ever written or deleted.
    /// </summary>
    private sealed class DiscountCardsDataAccessor : BaseMasterTableEntityDataAccessor<DiscountCard>
    {
      internal DiscountCardsDataAccessor([NotNull] CashServerDbManager db) : base(db)
      {
      }

      protected override IEnumerable<IRelatedTableDataAccessor<DiscountCard>> CreateRelatedTableDataAccessors()
      {
        return Enumerable.Empty<IRelatedTableDataAccessor<DiscountCard>>();
      }

      protected override void UpdateOrInsertMasterEntities(IReadOnlyCollection<DiscountCard> entities, SqlCeTransaction transaction, Action<DiscountCard> onUpdate)
      {
        // Passes no ids for deletion, so this call only updates or inserts the given cards.
        DiscountCardHelpers.UpdateOrInsertAndDelete(entities, Array.Empty<Guid>(), transaction, onUpdate);
      }
    }

    /// <summary>
    /// Child accessor for the permissions table shared by users and roles; the constructor marks it
    /// as common. One instance is created per owner type, and all of them read and write the same
    /// table.
    /// </summary>
    private sealed class PermissionsDataAccessor<TPermissionOwner> : BaseRelatedTableDataAccessor<TPermissionOwner, PermissionsTableItem>
      where TPermissionOwner : SimplePermissionOwner
    {
      internal PermissionsDataAccessor([NotNull] CashServerDbManager db) : base(db, true)
      {
      }

      protected override IEnumerable<PermissionsTableItem> ConvertMasterEntitiesToRelatedEntities(IEnumerable<TPermissionOwner> entities)
      {
        // Writes one row per entry in the owner's permission map. An owner with {A: Allow, B:
        // Deny} yields two rows with the same PermissionOwnerId. The stored text comes from the
        // key's _Value, and the loader turns it back into a key with Permission.Parse.
        return entities.SelectMany(permissionOwner => permissionOwner.Permissions,
                                   (permissionOwner, kvp) => new PermissionsTableItem { PermissionOwnerId = permissionOwner.Id, Permission = kvp.Key._Value, PermissionState = kvp.Value });
      }

      protected override Expression<Func<PermissionsTableItem, Boolean>> CreateDeletePredicate(TPermissionOwner masterEntity)
      {
        // The lambda captures masterEntity, and its Id is compared with the owner column.
        return item => item.PermissionOwnerId == masterEntity.Id;
      }
    }

    /// <summary>
    /// Product groups have no child tables, so this accessor handles only master rows.
    /// </summary>
    private sealed class ProductGroupsDataAccessor : BaseMasterTableEntityDataAccessor<ProductGroup>
    {
      internal ProductGroupsDataAccessor([NotNull] CashServerDbManager db) : base(db)
      {
      }

      protected override IEnumerable<IRelatedTableDataAccessor<ProductGroup>> CreateRelatedTableDataAccessors()
      {
        return Enumerable.Empty<IRelatedTableDataAccessor<ProductGroup>>();
      }

      protected override void UpdateOrInsertMasterEntities(IReadOnlyCollection<ProductGroup> entities, SqlCeTransaction transaction, Action<ProductGroup> onUpdate)
      {
        // Passes no ids for deletion, so this call only updates or inserts the given groups.
        ProductGroupHelpers.UpdateOrInsertAndDelete(entities, Array.Empty<Guid>(), transaction, onUpdate);
      }
    }

    /// <summary>
    /// Master accessor for products. Products own fourteen child tables, none of them shared, and
    /// the static Load rebuilds all fourteen child collections from them.
    /// </summary>
    private sealed class ProductsDataAccessor : BaseMasterTableEntityDataAccessor<Product>
    {
      internal ProductsDataAccessor([NotNull] CashServerDbManager db) : base(db)
      {
      }

      /// <summary>
      /// Each enumeration yields new accessor instances in this order. Because none is common,
      /// Insert, DeleteAll and InsertOrReplace all process all fourteen.
      /// </summary>
      protected override IEnumerable<IRelatedTableDataAccessor<Product>> CreateRelatedTableDataAccessors()
      {
        yield return new SimpleModifiersDataAccessor(Db);
        yield return new GroupModifiersDataAccessor(Db);
        yield return new ChildModifiersDataAccessor(Db);
        yield return new ModifierSchemaAdditionsDataAccessor(Db);
        yield return new ExcludedSectionsDataAccessor(Db);
        yield return new FoodValuesDataAccessor(Db);
        yield return new RateSchedulesSettingsDataAccessor(Db);
        yield return new RateSchedulesRatesDataAccessor(Db);
        yield return new ContainersDataAccessor(Db);
        yield return new BarcodesDataAccessor(Db);
        yield return new CookingTimesDataAccessor(Db);
        yield return new DisabledSizesDataAccessor(Db);
        yield return new SizeFactorsDataAccessor(Db);
        yield return new TagsDataAccessor(Db);
      }

      protected override void UpdateOrInsertMasterEntities(IReadOnlyCollection<Product> entities, SqlCeTransaction transaction, Action<Product> onUpdate)
      {
        // Passes no ids for deletion, so this call only updates or inserts the given products.
        ProductHelpers.UpdateOrInsertAndDelete(entities, Array.Empty<Guid>(), transaction, onUpdate);
      }

      /// <summary>
      /// Reads the product rows, then every child table into a dictionary keyed by product id, then
      /// attaches the groups to each product. Some loaders depend on others: child modifiers feed
      /// group modifiers, rates feed rate-schedule settings, and barcodes feed containers, so the
      /// inner call runs first in each case. A product with no rows in a table gets no setter call
      /// and keeps whatever ReadAll gave it.
      /// </summary>
      internal static IReadOnlyList<Product> Load([NotNull] SqlCeCommand command, [NotNull] IDeserializationContext deserializationContext)
      {
        IReadOnlyList<Product> products = ProductHelpers.ReadAll(command, deserializationContext);
        // Modifier products are resolved through the context by id, so a modifier may point at a
        // product that appears later in the products list.
        Dictionary<Guid, List<ISimpleChoiceBinding>> simpleModifiers = SimpleModifiersDataAccessor.Load(command, deserializationContext);
        Dictionary<Guid, List<IGroupChoiceBinding>> groupModifiers = GroupModifiersDataAccessor.Load(
          ChildModifiersDataAccessor.Load(command, deserializationContext),
          command,
          deserializationContext);
        Dictionary<Guid, List<IModifierSchemaAddition>> modifierSchemaAdditions = ModifierSchemaAdditionsDataAccessor.Load(command, deserializationContext);
        Dictionary<Guid, List<IRestaurantSection>> excludedSections = ExcludedSectionsDataAccessor.Load(command, deserializationContext);
        Dictionary<Guid, FoodValue> foodValues = FoodValuesDataAccessor.Load(command);
        Dictionary<Guid, RateSchedule> rateSchedulesSettings = RateSchedulesSettingsDataAccessor.Load(
          RateSchedulesRatesDataAccessor.Load(command, deserializationContext),
          command);
        // Barcodes are grouped by product and container number before containers are read, so each
        // container row can pick up its barcodes as it is built.
        Dictionary<Guid, Pair<List<String>, List<IContainer>>> containers = ContainersDataAccessor.Load(BarcodesDataAccessor.Load(command), command);
        Dictionary<Guid, CookingTimeStandard> cookingTimesStandards = CookingTimesDataAccessor.Load(command);
        Dictionary<Guid, HashSet<IProductSize>> disabledSizes = DisabledSizesDataAccessor.Load(command, deserializationContext);
        Dictionary<Guid, Dictionary<IProductSize, IReadOnlyList<ProductSizeFactor>>> sizeFactors = SizeFactorsDataAccessor.Load(command, deserializationContext);
        Dictionary<Guid, HashSet<IProductTag>> productTags = TagsDataAccessor.Load(command, deserializationContext);

        // Each lookup is independent; a missing key simply skips that setter.
        foreach (Product product in products)
        {
          List<ISimpleChoiceBinding> productSimpleModifiers;
          if (simpleModifiers.TryGetValue(product.Id, out productSimpleModifiers))
          {
            // AsReadOnly hands the product a read-only wrapper over the list built by the loader,
            // not a copy of it.
            product.SetSimpleModifiers(productSimpleModifiers.AsReadOnly());
          }

          List<IGroupChoiceBinding> productGroupModifiers;
          if (groupModifiers.TryGetValue(product.Id, out productGroupModifiers))
          {
            product.SetGroupModifiers(productGroupModifiers.AsReadOnly());
          }

          List<IModifierSchemaAddition> productModifierSchemaAdditions;
          if (modifierSchemaAdditions.TryGetValue(product.Id, out productModifierSchemaAdditions))
          {
            product.SetModifierSchemaAdditions(productModifierSchemaAdditions.AsReadOnly());
          }

          List<IRestaurantSection> productExcludedSections;
          if (excludedSections.TryGetValue(product.Id, out productExcludedSections))
          {
            product.SetExcludedSections(productExcludedSections);
          }

          FoodValue productFoodValue;
          if (foodValues.TryGetValue(product.Id, out productFoodValue))
          {
            product.SetFoodValue(productFoodValue);
          }

          RateSchedule productRateSchedule;
          if (rateSchedulesSettings.TryGetValue(product.Id, out productRateSchedule))
          {
            // Unlike the other child data, the rate schedule is assigned through a property and
            // not a setter method.
            product.RateSchedule = productRateSchedule;
          }

          Pair<List<String>, List<IContainer>> productContainersAndBarcodes;
          if (containers.TryGetValue(product.Id, out productContainersAndBarcodes))
          {
            // First holds the measuring-unit barcodes and Second the numbered containers; either
            // one may be null, see ContainersDataAccessor.Load.
            product.SetContainersAndBarcodes(productContainersAndBarcodes.First, productContainersAndBarcodes.Second);
          }

          CookingTimeStandard productCookingTime;
          if (cookingTimesStandards.TryGetValue(product.Id, out productCookingTime))
          {
            product.SetCookingTime(productCookingTime);
          }

          HashSet<IProductSize> productDisabledSizes;
          if (disabledSizes.TryGetValue(product.Id, out productDisabledSizes))
          {
            product.SetDisabledSize(productDisabledSizes);
          }

          Dictionary<IProductSize, IReadOnlyList<ProductSizeFactor>> productSizeFactors;
          if (sizeFactors.TryGetValue(product.Id, out productSizeFactors))
          {
            product.SetSizeFactors(productSizeFactors);
          }

          HashSet<IProductTag> productProductTagsList;
          if (productTags.TryGetValue(product.Id, out productProductTagsList))
          {
            product.SetProductTags(productProductTagsList);
          }
        }

        return products;
      }

      /// <summary>
      /// Child table for simple modifier bindings, with one row per binding per product and the
      /// modifier product stored by id.
      /// </summary>
      private sealed class SimpleModifiersDataAccessor : BaseRelatedTableDataAccessor<Product, SimpleModifiersTableItem>
      {
        internal SimpleModifiersDataAccessor([NotNull] CashServerDbManager db) : base(db, false)
        {
        }

        protected override IEnumerable<SimpleModifiersTableItem> ConvertMasterEntitiesToRelatedEntities(IEnumerable<Product> entities)
        {
          // Flattens each product's SimpleModifiers into rows that carry the amount limits, the
          // rank and the splittable flag. A product with no simple modifiers adds no rows.
          return entities.SelectMany(product => product.SimpleModifiers,
                                     (product, modifier) => new SimpleModifiersTableItem
                                                            {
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

        protected override Expression<Func<SimpleModifiersTableItem, Boolean>> CreateDeletePredicate(Product masterEntity)
        {
          return item => item.ProductId == masterEntity.Id;
        }

        /// <summary>
        /// Groups rows by product and turns each row into a SimpleChoiceBinding whose modifier
        /// product is resolved by id. The list keeps the rows in the order they were read.
        /// </summary>
        internal static Dictionary<Guid, List<ISimpleChoiceBinding>> Load(SqlCeCommand command, IDeserializationContext deserializationContext)
        {
          return SimpleModifiersTableItemHelpers.ReadAll(command)
                                                .GroupBy(item => item.ProductId, GuidComparer.Default)
                                                .ToDictionary(group => group.Key,
                                                              group => group.Select(item =>
                                                                                    (ISimpleChoiceBinding)new SimpleChoiceBinding(GetOrCreateServerEntity<Product>(deserializationContext, item.ModifierProductId),
                                                                                                                                  item.MinimumAmount,
                                                                                                                                  item.MaximumAmount,
                                                                                                                                  item.FreeOfChargeAmount,
                                                                                                                                  item.DefaultAmount,
                                                                                                                                  item.Rank,
                                                                                                                                  item.IsSplittable))
                                                                   .ToList(),
                                                              GuidComparer.Default);
        }
      }

      /// <summary>
      /// Child table for group modifier bindings, one row per product group offered as a modifier.
      /// Child bindings inside a group live in the child-modifiers table and are joined in at load
      /// time.
      /// </summary>
      private sealed class GroupModifiersDataAccessor : BaseRelatedTableDataAccessor<Product, GroupModifiersTableItem>
      {
        internal GroupModifiersDataAccessor([NotNull] CashServerDbManager db) : base(db, false)
        {
        }

        protected override IEnumerable<GroupModifiersTableItem> ConvertMasterEntitiesToRelatedEntities(IEnumerable<Product> entities)
        {
          return entities.SelectMany(product => product.GroupModifiers,
                                     (product, groupModifier) => new GroupModifiersTableItem
                                                                 {
                                                                   ProductId = product.Id,
                                                                   ProductGroupId = groupModifier.ProductGroup.Id,
                                                                   MaximumAmount = groupModifier.MaximumAmount,
                                                                   MinimumAmount = groupModifier.MinimumAmount,
                                                                   FreeOfChargeAmount = groupModifier.FreeOfChargeAmount,
                                                                   Rank = groupModifier.Rank,
                                                                   IsSplittable = groupModifier.IsSplittable
                                                                 });
        }

        protected override Expression<Func<GroupModifiersTableItem, Boolean>> CreateDeletePredicate(Product masterEntity)
        {
          return item => item.ProductId == masterEntity.Id;
        }

        /// <summary>
        /// Builds group bindings per product and attaches the child bindings stored for the same
        /// product and group. For example, if product P has group rows G1 and G2 and
        /// allChildModifiers is {P: {G1: [c1, c2]}}, then G1's binding gets [c1, c2] and G2's gets
        /// null.
        /// </summary>
        internal static Dictionary<Guid, List<IGroupChoiceBinding>> Load(
          Dictionary<Guid, Dictionary<Guid, List<IChildChoiceBinding>>> allChildModifiers,
          SqlCeCommand command, IDeserializationContext deserializationContext)
        {
          var groupModifiers = new Dictionary<Guid, List<IGroupChoiceBinding>>(GuidComparer.Default);
          foreach (IGrouping<Guid, GroupModifiersTableItem> group in GroupModifiersTableItemHelpers.ReadAll(command).GroupBy(item => item.ProductId, GuidComparer.Default))
          {
            // Null when the product has no child modifier rows at all; the inner loop then passes
            // null child lists for every group.
            Dictionary<Guid, List<IChildChoiceBinding>> productChildModifiersByGroupId = allChildModifiers.GetOrDefault(group.Key);
            var productGroupModifiersList = new List<IGroupChoiceBinding>();
            // The list is registered before it is filled. Add cannot hit a duplicate here because
            // GroupBy yields each product id once.
            groupModifiers.Add(group.Key, productGroupModifiersList);
            foreach (GroupModifiersTableItem tableItem in group)
            {
              List<IChildChoiceBinding> productGroupChildModifiers = null;
              if (productChildModifiersByGroupId != null)
              {
                productGroupChildModifiers = productChildModifiersByGroupId.GetOrDefault(tableItem.ProductGroupId);
              }
              productGroupModifiersList.Add(
                new GroupChoiceBinding(
                  GetOrCreateServerEntity<ProductGroup>(deserializationContext, tableItem.ProductGroupId),
                  tableItem.MinimumAmount,
                  tableItem.MaximumAmount,
                  tableItem.FreeOfChargeAmount,
                  tableItem.Rank,
                  productGroupChildModifiers,
                  tableItem.IsSplittable));
            }
          }
          return groupModifiers;
        }
      }

      /// <summary>
      /// Child table for child bindings inside group modifiers, keyed by both the product and the
      /// product group the binding belongs to.
      /// </summary>
      private sealed class ChildModifiersDataAccessor : BaseRelatedTableDataAccessor<Product, ChildModifiersTableItem>
      {
        internal ChildModifiersDataAccessor([NotNull] CashServerDbManager db) : base(db, false)
        {
        }

        protected override IEnumerable<ChildModifiersTableItem> ConvertMasterEntitiesToRelatedEntities(IEnumerable<Product> entities)
        {
          // Walks product, then group binding, then child binding, and writes one row per child
          // binding with both owner ids. Only bindings found in
          // ChildBindingsWithAmountRestrictions are written.
          return entities
            .SelectMany(product => product.GroupModifiers, (product, groupModifier) => new { product, groupModifier })
            .SelectMany(a => a.groupModifier.ChildBindingsWithAmountRestrictions,
                        (a, childModifier) => new ChildModifiersTableItem
                                              {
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

        protected override Expression<Func<ChildModifiersTableItem, Boolean>> CreateDeletePredicate(Product masterEntity)
        {
          return item => item.ProductId == masterEntity.Id;
        }

        /// <summary>
        /// Builds a two-level map, product id then product group id, to a list of child bindings.
        /// For example, rows (P, G1, m1), (P, G1, m2) and (P, G2, m3) give {P: {G1: [m1, m2], G2:
        /// [m3]}}. GroupModifiersDataAccessor.Load looks up both levels.
        /// </summary>
        internal static Dictionary<Guid, Dictionary<Guid, List<IChildChoiceBinding>>> Load(SqlCeCommand command, IDeserializationContext deserializationContext)
        {
          return ChildModifiersTableItemHelpers
            .ReadAll(command)
            .GroupBy(item => item.ProductId, GuidComparer.Default)
            .ToDictionary(group => group.Key,
                          group => group.GroupBy(item => item.ProductGroupId, GuidComparer.Default)
                                        .ToDictionary(innerGroup => innerGroup.Key,
                                                      innerGroup => innerGroup.Select(item =>
                                                                                      (IChildChoiceBinding)new ChildChoiceBinding(GetOrCreateServerEntity<Product>(deserializationContext, item.ModifierProductId),
                                                                                                                                  minimumAmount: item.MinimumAmount,
                                                                                                                                  maximumAmount: item.MaximumAmount,
                                                                                                                                  freeOfChargeAmount: item.FreeOfChargeAmount,
                                                                                                                                  defaultAmount: item.DefaultAmount,
                                                                                                                                  hideIfDefaultAmount: item.HideIfDefaultAmount))
                                                                             .ToList(),
                                                      GuidComparer.Default),
                          GuidComparer.Default);
        }
      }

      /// <summary>
      /// Child table for modifier schema additions. Each addition refers to either a product, a
      /// product group or both, and either reference may be absent.
      /// </summary>
      private sealed class ModifierSchemaAdditionsDataAccessor : BaseRelatedTableDataAccessor<Product, ModifierSchemaAdditionsTableItem>
      {
        internal ModifierSchemaAdditionsDataAccessor([NotNull] CashServerDbManager db) : base(db, false)
        {
        }

        protected override IEnumerable<ModifierSchemaAdditionsTableItem> ConvertMasterEntitiesToRelatedEntities(IEnumerable<Product> entities)
        {
          // A missing product or product group is written as Guid.Empty, because the row stores
          // plain Guid columns.
          return entities.SelectMany(product => product.ModifierSchemaAdditions,
                                     (product, modifier) => new ModifierSchemaAdditionsTableItem
                                                            {
                                                              ProductId = product.Id,
                                                              ModifierProductId = modifier.Product?.Id ?? Guid.Empty,
                                                              ModifierProductGroupId = modifier.ProductGroup?.Id ?? Guid.Empty,
                                                              FreeOfChargeAmount = modifier.FreeOfChargeAmount,
                                                              DefaultAmount = modifier.DefaultAmount,
                                                              MinimumAmount = modifier.MinimumAmount,
                                                              MaximumAmount = modifier.MaximumAmount
                                                            });
        }

        protected override Expression<Func<ModifierSchemaAdditionsTableItem, Boolean>> CreateDeletePredicate(Product masterEntity)
        {
          return item => item.ProductId == masterEntity.Id;
        }

        /// <summary>
        /// The reverse of the write mapping: a Guid.Empty column becomes a null reference, and any
        /// other id is resolved through the context as the matching product or product group.
        /// </summary>
        internal static Dictionary<Guid, List<IModifierSchemaAddition>> Load(SqlCeCommand command, IDeserializationContext deserializationContext)
        {
          return ModifierSchemaAdditionsTableItemHelpers.ReadAll(command)
                                                        .GroupBy(item => item.ProductId, GuidComparer.Default)
                                                        .ToDictionary(group => group.Key,
                                                                      group => group.Select(item =>
                                                                                            (IModifierSchemaAddition)new ModifierSchemaAddition(
                                                                                              productGroup: Equals(item.ModifierProductGroupId, Guid.Empty) ? null : GetOrCreateServerEntity<ProductGroup>(deserializationContext, item.ModifierProductGroupId),
                                                                                              product: Equals(item.ModifierProductId, Guid.Empty) ? null : GetOrCreateServerEntity<Product>(deserializationContext, item.ModifierProductId),
                                                                                              defaultAmount: item.DefaultAmount,
                                                                                              freeOfChargeAmount: item.FreeOfChargeAmount,
                                                                                              minimumAmount: item.MinimumAmount,
                                                                                              maximumAmount: item.MaximumAmount))
                                                                             .ToList(),
                                                                      GuidComparer.Default);
        }
      }

      /// <summary>
      /// Child table for the restaurant sections a product is excluded from, one row per product
      /// and section pair.
      /// </summary>
      private sealed class ExcludedSectionsDataAccessor : BaseRelatedTableDataAccessor<Product, ProductsExcludedSectionsTableItem>
      {
        internal ExcludedSectionsDataAccessor([NotNull] CashServerDbManager db) : base(db, false)
        {
        }

        protected override IEnumerable<ProductsExcludedSectionsTableItem> ConvertMasterEntitiesToRelatedEntities(IEnumerable<Product> entities)
        {
          return entities.SelectMany(product => product.ExcludedSections,
                                     (product, restaurantSection) => new ProductsExcludedSectionsTableItem
                                                                     {
                                                                       ProductId = product.Id,
                                                                       RestaurantSectionId = restaurantSection.Id
                                                                     });
        }

        protected override Expression<Func<ProductsExcludedSectionsTableItem, Boolean>> CreateDeletePredicate(Product masterEntity)
        {
          return item => item.ProductId == masterEntity.Id;
        }

        /// <summary>
        /// Sections are fetched with GetExistingServerEntity and not with GetOrCreateServerEntity,
        /// unlike the product and group references in the other loaders.
        /// </summary>
        internal static Dictionary<Guid, List<IRestaurantSection>> Load(SqlCeCommand command, IDeserializationContext deserializationContext)
        {
          return ProductsExcludedSectionsTableItemHelpers.ReadAll(command)
                                                         .GroupBy(item => item.ProductId, GuidComparer.Default)
                                                         .ToDictionary(group => group.Key,
                                                                       group => group.Select(item => deserializationContext.GetExistingServerEntity<RestaurantSection>(item.RestaurantSectionId))
                                                                                     .Cast<IRestaurantSection>()
                                                                                     .ToList(),
                                                                       GuidComparer.Default);
        }
      }

      /// <summary>
      /// Child table with at most one food-value row per product.
      /// </summary>
      private sealed class FoodValuesDataAccessor : BaseRelatedTableDataAccessor<Product, ProductsFoodValuesTableItem>
      {
        internal FoodValuesDataAccessor([NotNull] CashServerDbManager db) : base(db, false)
        {
        }

        protected override IEnumerable<ProductsFoodValuesTableItem> ConvertMasterEntitiesToRelatedEntities(IEnumerable<Product> entities)
        {
          // Products whose FoodValue reports IsEmpty get no row, and on load such products get no
          // SetFoodValue call.
          return entities.Where(product => !product.FoodValue.IsEmpty)
                         .Select(product => new ProductsFoodValuesTableItem
                                            {
                                              ProductId = product.Id,
                                              Fat = product.FoodValue.Fat,
                                              Protein = product.FoodValue.Protein,
                                              Carbohydrate = product.FoodValue.Carbohydrate,
                                              Caloricity = product.FoodValue.Caloricity
                                            });
        }

        protected override Expression<Func<ProductsFoodValuesTableItem, Boolean>> CreateDeletePredicate(Product masterEntity)
        {
          return item => item.ProductId == masterEntity.Id;
        }

        /// <summary>
        /// Keyed directly by product id with no grouping, so two rows for the same product make
        /// ToDictionary throw ArgumentException.
        /// </summary>
        internal static Dictionary<Guid, FoodValue> Load(SqlCeCommand command)
        {
          return ProductsFoodValuesTableItemHelpers.ReadAll(command)
                                                   .ToDictionary(item => item.ProductId, item => new FoodValue(item.Fat, item.Protein, item.Carbohydrate, item.Caloricity),
                                                                 GuidComparer.Default);
        }
      }

      /// <summary>
      /// Child table for the per-product rate-schedule settings (relative flag, minimum duration
      /// and duration step). The rates themselves live in the rate-schedule rates table.
      /// </summary>
      private sealed class RateSchedulesSettingsDataAccessor : BaseRelatedTableDataAccessor<Product, RatesSchedulesSettingsTableItem>
      {
        internal RateSchedulesSettingsDataAccessor([NotNull] CashServerDbManager db) : base(db, false)
        {
        }

        protected override IEnumerable<RatesSchedulesSettingsTableItem> ConvertMasterEntitiesToRelatedEntities(IEnumerable<Product> entities)
        {
          // Only products with a RateSchedule get a settings row; the rates accessor uses the same
          // filter.
          return entities.Where(product => product.RateSchedule != null)
                         .Select(product => new RatesSchedulesSettingsTableItem
                                            {
                                              ProductId = product.Id,
                                              IsRelative = product.RateSchedule.IsRelative,
                                              MinimumDuration = product.RateSchedule.MinimumDuration,
                                              DurationStep = product.RateSchedule.DurationStep
                                            });
        }

        protected override Expression<Func<RatesSchedulesSettingsTableItem, Boolean>> CreateDeletePredicate(Product masterEntity)
        {
          return item => item.ProductId == masterEntity.Id;
        }

        /// <summary>
        /// Combines each settings row with that product's rates. A product with settings but no
        /// rate rows still gets a schedule, built from an empty rate sequence. Rates for a product
        /// that has no settings row are dropped, since only settings rows are iterated.
        /// </summary>
        internal static Dictionary<Guid, RateSchedule> Load(Dictionary<Guid, List<Rate>> rates, SqlCeCommand command)
        {
          return RatesSchedulesSettingsTableItemHelpers
            .ReadAll(command)
            .ToDictionary(item => item.ProductId,
                          item =>
                          {
                            IEnumerable<Rate> productRates = rates.GetOrDefault(item.ProductId);
                            return RateSchedule.Create(productRates ?? Enumerable.Empty<Rate>(), item.IsRelative, item.MinimumDuration, item.DurationStep);
                          },
                          GuidComparer.Default);
        }
      }

      /// <summary>
      /// Child table that stores rate schedules flattened down to intervals, one row per product,
      /// rate service and interval.
      /// </summary>
      private sealed class RateSchedulesRatesDataAccessor : BaseRelatedTableDataAccessor<Product, RatesSchedulesRatesTableItem>
      {
        internal RateSchedulesRatesDataAccessor([NotNull] CashServerDbManager db) : base(db, false)
        {
        }

        protected override IEnumerable<RatesSchedulesRatesTableItem> ConvertMasterEntitiesToRelatedEntities(IEnumerable<Product> entities)
        {
          // Each rate becomes one row per interval, with the rate service stored by product id. A
          // rate with no intervals leaves no rows and cannot be read back.
          return entities
            .Where(product => product.RateSchedule != null)
            .SelectMany(product => product.RateSchedule.Rates, (product, rate) => new { product, rate })
            .SelectMany(a => a.rate.Intervals,
                        (a, interval) => new RatesSchedulesRatesTableItem
                                         {
                                           ProductId = a.product.Id,
                                           RateServiceProductId = a.rate.RateService.Id,
                                           IntervalDay = interval.Day,
                                           IntervalBegin = interval.Begin,
                                           IntervalEnd = interval.End
                                         });
        }

        protected override Expression<Func<RatesSchedulesRatesTableItem, Boolean>> CreateDeletePredicate(Product masterEntity)
        {
          return item => item.ProductId == masterEntity.Id;
        }

        /// <summary>
        /// Groups rows by product and then by rate-service id, and builds one Rate per rate service
        /// from its intervals. For example, rows (P, S1, Mon), (P, S1, Tue) and (P, S2, Mon) give
        /// P: [Rate(S1, 2 intervals), Rate(S2, 1 interval)].
        /// </summary>
        internal static Dictionary<Guid, List<Rate>> Load(SqlCeCommand command, IDeserializationContext deserializationContext)
        {
          return RatesSchedulesRatesTableItemHelpers.ReadAll(command)
                                                    .GroupBy(item => item.ProductId, GuidComparer.Default)
                                                    .ToDictionary(group => group.Key,
                                                                  group => group.GroupBy(item => item.RateServiceProductId, GuidComparer.Default)
                                                                                .Select(innerGroup =>
                                                                                        new Rate(rateService: GetOrCreateServerEntity<Product>(deserializationContext, innerGroup.Key),
                                                                                                 intervals: innerGroup.Select(item => new Interval(item.IntervalDay, item.IntervalBegin, item.IntervalEnd)))).ToList(),
                                                                  GuidComparer.Default);
        }
      }

      /// <summary>
      /// Child table for product containers. Numbered containers are stored as 1 and up; the
      /// measuring-unit container uses number 0, and its row exists only to anchor its barcodes.
      /// </summary>
      private sealed class ContainersDataAccessor : BaseRelatedTableDataAccessor<Product, ProductsContainersTableItem>
      {
        internal ContainersDataAccessor([NotNull] CashServerDbManager db) : base(db, false)
        {
        }

        protected override IEnumerable<ProductsContainersTableItem> ConvertMasterEntitiesToRelatedEntities(IEnumerable<Product> entities)
        {
          // SelectMany over a method group expands each product into its container rows.
          return entities.SelectMany(GetContainers);
        }

        private static IEnumerable<ProductsContainersTableItem> GetContainers(Product product)
        {
          // Сначала выдаём контейнеры, игнорируя основную упаковку. Используем это значение как базовое.
          IEnumerable<ProductsContainersTableItem> result =
            product.Containers.Select((container, i) => new ProductsContainersTableItem
                                                        {
                                                          ProductId = product.Id,
                                                          ContainerNumber = i + 1,
                                                          Name = container.Name,
                                                          Amount = container.Amount,
                                                          Weight = container.Weight,
                                                          Gross = container.Gross,
                                                          IsDefault = container.IsDefault
                                                        });

          // Container numbers are the position in product.Containers plus one, and they must match
          // the numbering in BarcodesDataAccessor.GetBarcodes, because barcodes are joined back to
          // containers by these numbers.
          IContainer measuringUnitContainer = product.NullableMeasuringUnitContainer;
          // The row with number 0 is written only when the measuring unit has barcodes, since Load
          // reads nothing from that row except its barcodes. For example, two containers plus a
          // measuring unit with one barcode give rows 0, 1 and 2, with 0 first via StartWith.
          if (measuringUnitContainer != null && measuringUnitContainer.Barcodes.Count > 0)
          {
            result = result.StartWith(new ProductsContainersTableItem
                                      {
                                        ProductId = product.Id,
                                        ContainerNumber = 0,
                                        Name = measuringUnitContainer.Name,
                                        Amount = measuringUnitContainer.Amount,
                                        Weight = measuringUnitContainer.Weight,
                                        Gross = measuringUnitContainer.Gross,
                                        IsDefault = measuringUnitContainer.IsDefault
                                      });
          }

          return result;
        }

        protected override Expression<Func<ProductsContainersTableItem, Boolean>> CreateDeletePredicate(Product masterEntity)
        {
          return item => item.ProductId == masterEntity.Id;
        }

        /// <summary>
        /// Rebuilds, per product, the measuring-unit barcode list and the container list. Row 0
        /// only picks up barcodes under key 0, while every other row becomes a Container with the
        /// barcodes stored under its number. Both halves of the pair start as null and stay null
        /// when nothing fills them, so a product with only row 0 gets a null container list.
        /// </summary>
        internal static Dictionary<Guid, Pair<List<String>, List<IContainer>>> Load(Dictionary<Guid, Dictionary<Int32, List<String>>> allBarcodes, SqlCeCommand command)
        {
          var result = new Dictionary<Guid, Pair<List<String>, List<IContainer>>>(GuidComparer.Default);

          foreach (IGrouping<Guid, ProductsContainersTableItem> group in ProductsContainersTableItemHelpers.ReadAll(command).GroupBy(item => item.ProductId, GuidComparer.Default))
          {
            Dictionary<Int32, List<String>> allProductBarcodes = allBarcodes.GetOrDefault(group.Key);

            List<String> measuringUnitBarcodes = null;
            List<IContainer> containers = null;

            foreach (ProductsContainersTableItem item in group)
            {
              // Для основной упаковки - только штрихкоды
              if (item.ContainerNumber == 0)
              {
                if (allProductBarcodes != null)
                {
                  measuringUnitBarcodes = allProductBarcodes.GetOrDefault(0);
                }
              }
              else
              {
                List<String> barcodes = null;
                if (allProductBarcodes != null)
                {
                  // Null when this container number has no barcodes; the container is then built
                  // with a null barcode list.
                  barcodes = allProductBarcodes.GetOrDefault(item.ContainerNumber);
                }

                if (containers == null)
                  containers = new List<IContainer>();

                // Containers are added in the order the rows arrive. ContainerNumber decides which
                // barcodes a container gets, but not its position in the list.
                containers.Add(new Container(item.Name, item.Weight, item.Amount, item.Gross, item.IsDefault, barcodes));
              }
            }

            result.Add(group.Key, new Pair<List<String>, List<IContainer>>(measuringUnitBarcodes, containers));
          }

          return result;
        }
      }

      /// <summary>
      /// Child table for barcodes, one row per barcode, tied to a container by product id and
      /// container number.
      /// </summary>
      private sealed class BarcodesDataAccessor : BaseRelatedTableDataAccessor<Product, ProductsBarcodesTableItem>
      {
        internal BarcodesDataAccessor([NotNull] CashServerDbManager db) : base(db, false)
        {
        }

        protected override IEnumerable<ProductsBarcodesTableItem> ConvertMasterEntitiesToRelatedEntities(IEnumerable<Product> entities)
        {
          return entities.SelectMany(GetBarcodes);
        }

        private static IEnumerable<ProductsBarcodesTableItem> GetBarcodes(Product product)
        {
          // Uses the same index-plus-one numbering as ContainersDataAccessor.GetContainers, so
          // each barcode row points at the container row written for the same position.
          IEnumerable<ProductsBarcodesTableItem> result =
            product.Containers.SelectMany((container, i) => container.Barcodes.Select(barcode => new ProductsBarcodesTableItem
                                                                                                 {
                                                                                                   ProductId = product.Id,
                                                                                                   ContainerNumber = i + 1,
                                                                                                   Barcode = barcode
                                                                                                 }));

          IContainer measuringUnitContainer = product.NullableMeasuringUnitContainer;
          if (measuringUnitContainer != null && measuringUnitContainer.Barcodes.Count > 0)
          {
            // Measuring-unit barcodes take number 0 and are placed ahead of the container
            // barcodes. This happens under the same condition that makes GetContainers write the
            // number-0 container row.
            result = measuringUnitContainer.Barcodes.Select(barcode => new ProductsBarcodesTableItem
                                                                        {
                                                                          ProductId = product.Id,
                                                                          ContainerNumber = 0,
                                                                          Barcode = barcode
                                                                        })
                                           .Concat(result);
          }

          return result;
        }

        protected override Expression<Func<ProductsBarcodesTableItem, Boolean>> CreateDeletePredicate(Product masterEntity)
        {
          return item => item.ProductId == masterEntity.Id;
        }

        /// <summary>
        /// Builds a two-level map, product id then container number, to a list of barcode strings.
        /// ContainersDataAccessor.Load consumes it and ProductsDataAccessor.Load calls this loader
        /// first.
        /// </summary>
        internal static Dictionary<Guid, Dictionary<Int32, List<String>>> Load(SqlCeCommand command)
        {
          return ProductsBarcodesTableItemHelpers.ReadAll(command)
                                                 .GroupBy(item => item.ProductId, GuidComparer.Default)
                                                 .ToDictionary(group => group.Key,
                                                               group => group.GroupBy(item => item.ContainerNumber)
                                                                             .ToDictionary(innerGroup => innerGroup.Key,
                                                                                           innerGroup => innerGroup.Select(item => item.Barcode).ToList()),
                                                               GuidComparer.Default);
        }
      }

      /// <summary>
      /// Child table with at most one cooking-time row per product, holding the normal and peak
      /// values.
      /// </summary>
      private sealed class CookingTimesDataAccessor : BaseRelatedTableDataAccessor<Product, ProductsCookingTimesTableItem>
      {
        internal CookingTimesDataAccessor([NotNull] CashServerDbManager db) : base(db, false)
        {
        }

        protected override IEnumerable<ProductsCookingTimesTableItem> ConvertMasterEntitiesToRelatedEntities(IEnumerable<Product> entities)
        {
          // Products without a CookingTime get no row, and on load such products get no
          // SetCookingTime call.
          return entities.Where(product => product.CookingTime != null)
                         .Select(product => new ProductsCookingTimesTableItem
                                            {
                                              ProductId = product.Id,
                                              Normal = product.CookingTime.Normal,
                                              Peak = product.CookingTime.Peak
                                            });
        }

        protected override Expression<Func<ProductsCookingTimesTableItem, Boolean>> CreateDeletePredicate(Product masterEntity)
        {
          return item => item.ProductId == masterEntity.Id;
        }

        /// <summary>
        /// Keyed directly by product id, so a second row for the same product makes ToDictionary
        /// throw.
        /// </summary>
        internal static Dictionary<Guid, CookingTimeStandard> Load(SqlCeCommand command)
        {
          return ProductsCookingTimesTableItemHelpers
            .ReadAll(command)
            .ToDictionary(item => item.ProductId, item => new CookingTimeStandard(item.Normal, item.Peak), GuidComparer.Default);
        }
      }

      /// <summary>
      /// Child table for product sizes that are disabled for a product, one row per product and
      /// size pair.
      /// </summary>
      private sealed class DisabledSizesDataAccessor : BaseRelatedTableDataAccessor<Product, ProductDisabledSizesTableItem>
      {
        internal DisabledSizesDataAccessor([NotNull] CashServerDbManager db) : base(db, false)
        {
        }

        protected override IEnumerable<ProductDisabledSizesTableItem> ConvertMasterEntitiesToRelatedEntities(IEnumerable<Product> entities)
        {
          return entities.SelectMany(product => product.DisabledSizes,
                                     (product, disabledSize) => new ProductDisabledSizesTableItem
                                                                {
                                                                  ProductId = product.Id,
                                                                  SizeId = disabledSize.Id
                                                                });
        }

        protected override Expression<Func<ProductDisabledSizesTableItem, Boolean>> CreateDeletePredicate(Product masterEntity)
        {
          return item => item.ProductId == masterEntity.Id;
        }

        /// <summary>
        /// Collects sizes into a set compared with EntityEqualityComparer, so repeated rows for the
        /// same size collapse into one entry.
        /// </summary>
        internal static Dictionary<Guid, HashSet<IProductSize>> Load(SqlCeCommand command, IDeserializationContext deserializationContext)
        {
          return ProductDisabledSizesTableItemHelpers.ReadAll(command)
                                                     .GroupBy(item => item.ProductId, GuidComparer.Default)
                                                     .ToDictionary(group => group.Key,
                                                                   group => group.Select(item => deserializationContext.GetExistingServerEntity<ProductSize>(item.SizeId))
                                                                                 .ToHashSet<IProductSize>(EntityEqualityComparer.Default),
                                                                   GuidComparer.Default);
        }
      }

      /// <summary>
      /// Child table for tags attached to a product, one row per product and tag pair.
      /// </summary>
      private sealed class TagsDataAccessor : BaseRelatedTableDataAccessor<Product, ProductTagsTableItem>
      {
        public TagsDataAccessor([NotNull] CashServerDbManager db) : base(db, false)
        {
        }

        protected override IEnumerable<ProductTagsTableItem> ConvertMasterEntitiesToRelatedEntities(IEnumerable<Product> entities)
        {
          return entities.SelectMany(product => product.ProductTags, (product, productTag) => new ProductTagsTableItem
                                                                                              {
                                                                                                ProductId = product.Id,
                                                                                                ProductTagId = productTag.Id
                                                                                              });
        }

        protected override Expression<Func<ProductTagsTableItem, Boolean>> CreateDeletePredicate(Product masterEntity)
        {
          return item => item.ProductId == masterEntity.Id;
        }

        /// <summary>
        /// As with disabled sizes, tags go into a set using EntityEqualityComparer, so duplicate
        /// rows produce a single tag.
        /// </summary>
        internal static Dictionary<Guid, HashSet<IProductTag>> Load(SqlCeCommand command, IDeserializationContext deserializationContext)
        {
          return ProductTagsTableItemHelpers
            .ReadAll(command)
            .GroupBy(item => item.ProductId, GuidComparer.Default)
            .ToDictionary(group => group.Key,
                          group => group.Select(item => deserializationContext.GetExistingServerEntity<ProductTag>(item.ProductTagId))
                                        .ToHashSet<IProductTag>(EntityEqualityComparer.Default),
                          GuidComparer.Default);
        }
      }

      /// <summary>
      /// Child table for size factors: for each product and size, a list of amount and factor
      /// pairs, one row per pair.
      /// </summary>
      private sealed class SizeFactorsDataAccessor : BaseRelatedTableDataAccessor<Product, ProductSizeFactorsTableItem>
      {
        internal SizeFactorsDataAccessor([NotNull] CashServerDbManager db) : base(db, false)
        {
        }

        protected override IEnumerable<ProductSizeFactorsTableItem> ConvertMasterEntitiesToRelatedEntities(IEnumerable<Product> entities)
        {
          // Products with a null SizeFactors map produce no rows. Otherwise each size entry
          // expands into one row per factor, keyed by product id and size id.
          return entities
            .Where(product => product.SizeFactors != null)
            .SelectMany(product => product.SizeFactors, (product, sizeFactors) => new { product, sizeFactors })
            .SelectMany(a => a.sizeFactors.Value,
                        (a, sizeFactor) => new ProductSizeFactorsTableItem
                                           {
                                             ProductId = a.product.Id,
                                             SizeId = a.sizeFactors.Key.Id,
                                             Amount = sizeFactor.Amount,
                                             Factor = sizeFactor.Factor
                                           });
        }

        protected override Expression<Func<ProductSizeFactorsTableItem, Boolean>> CreateDeletePredicate(Product masterEntity)
        {
          return item => item.ProductId == masterEntity.Id;
        }

        /// <summary>
        /// Groups rows by product and then by size id, resolves each size through the context, and
        /// sorts each size's factors by Amount from largest to smallest. For example, stored
        /// amounts 1, 5 and 3 load as 5, 3, 1, whatever order the rows were read in.
        /// </summary>
        internal static Dictionary<Guid, Dictionary<IProductSize, IReadOnlyList<ProductSizeFactor>>> Load(SqlCeCommand command, IDeserializationContext deserializationContext)
        {
          return ProductSizeFactorsTableItemHelpers
            .ReadAll(command)
            .GroupBy(item => item.ProductId, GuidComparer.Default)
            .ToDictionary(factorsByProduct => factorsByProduct.Key,
                          factorsByProduct => factorsByProduct.GroupBy(x => x.SizeId)
                                                              .ToDictionary(factorsBySize => (IProductSize)deserializationContext.GetExistingServerEntity<ProductSize>(factorsBySize.Key),
                                                                            factorsBySize => (IReadOnlyList<ProductSizeFactor>)factorsBySize.Select(x => new ProductSizeFactor(x.Amount, x.Factor))
                                                                                                                                            .OrderByDescending(x => x.Amount)
                                                                                                                                            .ToList(),
                                                                            EntityEqualityComparer<IProductSize>.Default),
                          GuidComparer.Default);
        }
      }
    }

    /// <summary>
    /// Master accessor for roles. Its only related table is the shared permissions table, so Insert
    /// and DeleteAll touch no child rows for roles, while InsertOrReplace and Delete do.
    /// </summary>
    private sealed class RolesDataAccessor : BaseMasterTableEntityDataAccessor<Role>
    {
      internal RolesDataAccessor([NotNull] CashServerDbManager db) : base(db)
      {
      }

      protected override IEnumerable<IRelatedTableDataAccessor<Role>> CreateRelatedTableDataAccessors()
      {
        return new PermissionsDataAccessor<Role>(this.Db).AsSequence<IRelatedTableDataAccessor<Role>>();
      }

      protected override void UpdateOrInsertMasterEntities(IReadOnlyCollection<Role> entities, SqlCeTransaction transaction, Action<Role> onUpdate)
      {
        // Passes no ids for deletion, so this call only updates or inserts the given roles.
        RoleHelpers.UpdateOrInsertAndDelete(entities, Array.Empty<Guid>(), transaction, onUpdate);
      }

      /// <summary>
      /// Reads the role rows and assigns each role the permission map prepared by the top-level
      /// Load. A role with no permission rows keeps the Permissions value it had after ReadAll.
      /// </summary>
      internal static IReadOnlyList<Role> Load([NotNull] Dictionary<Guid, Dictionary<Permission, PermissionState>> permissionOwnerIdToPermissions,
        [NotNull] SqlCeCommand command,
        [NotNull] IDeserializationContext deserializationContext)
      {
        if (permissionOwnerIdToPermissions == null)
          throw new ArgumentNullException("permissionOwnerIdToPermissions");

        IReadOnlyList<Role> roles = RoleHelpers.ReadAll(command, deserializationContext);
        foreach (Role role in roles)
        {
          Dictionary<Permission, PermissionState> permissions;
          if (permissionOwnerIdToPermissions.TryGetValue(role.Id, out permissions))
          {
            role.Permissions = permissions;
          }
        }

        return roles;
      }
    }

    /// <summary>
    /// Master accessor for users, with two child tables: the shared permissions table and the
    /// user-roles table, which belongs to users alone.
    /// </summary>
    private sealed class UsersDataAccessor : BaseMasterTableEntityDataAccessor<User>
    {
      internal UsersDataAccessor([NotNull] CashServerDbManager db) : base(db)
      {
      }

      protected override IEnumerable<IRelatedTableDataAccessor<User>> CreateRelatedTableDataAccessors()
      {
        // The permissions accessor is common and so is skipped by Insert and DeleteAll; the
        // user-roles accessor is handled on every path.
        yield return new PermissionsDataAccessor<User>(Db);
        yield return new UserRolesDataAccessor(Db);
      }

      protected override void UpdateOrInsertMasterEntities(IReadOnlyCollection<User> entities, SqlCeTransaction transaction, Action<User> onUpdate)
      {
        // Passes no ids for deletion, so this call only updates or inserts the given users.
        UserHelpers.UpdateOrInsertAndDelete(entities, Array.Empty<Guid>(), transaction, onUpdate);
      }

      /// <summary>
      /// Reads the user rows and then the user-role links, and attaches to each user its permission
      /// map and role array when they exist. A user missing from either map keeps what ReadAll gave
      /// it.
      /// </summary>
      internal static IReadOnlyList<User> Load([NotNull] Dictionary<Guid, Dictionary<Permission, PermissionState>> permissionOwnerIdToPermissions, [NotNull] SqlCeCommand command,
        [NotNull] IDeserializationContext deserializationContext)
      {
        if (permissionOwnerIdToPermissions == null)
          throw new ArgumentNullException("permissionOwnerIdToPermissions");

        IReadOnlyList<User> users = UserHelpers.ReadAll(command, deserializationContext);
        Dictionary<Guid, IRole[]> userRolesters = UserRolesDataAccessor.Load(command, deserializationContext);
        foreach (User user in users)
        {
          Dictionary<Permission, PermissionState> permissions;
          if (permissionOwnerIdToPermissions.TryGetValue(user.Id, out permissions))
          {
            user.Permissions = permissions;
          }

          IRole[] roles;
          if (userRolesters.TryGetValue(user.Id, out roles))
          {
            user.SetRoles(roles);
          }
        }

        return users;
      }

      /// <summary>
      /// Child table linking users to roles, one row per user and role pair, keyed by UserId.
      /// </summary>
      private sealed class UserRolesDataAccessor : BaseRelatedTableDataAccessor<User, UsersRolesTableItem>
      {
        internal UserRolesDataAccessor([NotNull] CashServerDbManager db) : base(db, false)
        {
        }

        protected override IEnumerable<UsersRolesTableItem> ConvertMasterEntitiesToRelatedEntities(IEnumerable<User> entities)
        {
          // Only the role id is stored; the role's own data stays in the roles table.
          return entities.SelectMany(user => user.Roles,
                                     (user, role) => new UsersRolesTableItem
                                                     {
                                                       UserId = user.Id,
                                                       RoleId = role.Id
                                                     });
        }

        protected override Expression<Func<UsersRolesTableItem, Boolean>> CreateDeletePredicate(User masterEntity)
        {
          return item => item.UserId == masterEntity.Id;
        }

        /// <summary>
        /// Groups links by user and resolves each role id through the context, which works even
        /// though roles are loaded after users. Each user's roles come back as an array in the
        /// order the rows were read.
        /// </summary>
        internal static Dictionary<Guid, IRole[]> Load(SqlCeCommand command, IDeserializationContext deserializationContext)
        {
          return UsersRolesTableItemHelpers.ReadAll(command).GroupBy(item => item.UserId, GuidComparer.Default)
                                           .ToDictionary(group => group.Key,
                                                         group => group.Select(item => GetOrCreateServerEntity<Role>(deserializationContext, item.RoleId))
                                                                       .Cast<IRole>()
                                                                       .ToArray(),
                                                         GuidComparer.Default);
        }
      }
    }
  }
}
