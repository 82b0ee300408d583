/*
 * Creates a new order as one action in an edit session. First, the API-level arguments are checked
 * without touching service data. Then, when the changes are written, the API tables and waiter are
 * resolved to service entities and checked for deletion. A locked order builder is then obtained,
 * with the order's routine chosen from the three-state fast-food flag. The lock and the new order
 * are stored in the session context under the action's index, and a failed lock stops the action
 * with CannotCreateEntityException.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview1.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using Brarovo.Framework.Common;
using IEntity = IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity;
using IUser = IxteMexApiV10Preview1::IxteMex.Api.Data.Security.IUser;
using ITable = IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections.ITable;

namespace IxteMex.Api.V10Preview1.Editors.Actions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    [Serializable]
    internal sealed partial class CreateOrder : IEditActionBase
    {
        /// <summary>
        /// The waiter falls back to the session user when none is given, and the presence of tables
        /// decides which order-service overload builds the order.
        /// </summary>
        private static LockedActionResult<IBaseOrderBuilder> Apply(bool? isFastFoodOrder, bool hasFixedBraratroCardDiscounts, IReadOnlyCollection<Brarovo.CashServer.Services.Data.ITable> tables, Brarovo.CashServer.Services.Data.IUser waiter, SessionContext context)
        {
            // Maps the three-state flag onto a routine: null passes no routine, true gives
            // FastFood, false gives TableService.
            var settingToRoutineMapping = isFastFoodOrder == null ? null : isFastFoodOrder.Value ? (CashServerRoutine?)CashServerRoutine.FastFood : CashServerRoutine.TableService;
            Brarovo.CashServer.Services.Data.LockInfo.ILockHolder<IBaseOrderBuilder> order;
            if (!tables.IsNullOrEmpty())
            {
                // With tables, the default order type is looked up from the first table, so the
                // order of Tables matters for the type.
                order = ServiceFactory.Instance.Orders.GetNewOrder(
                    waiter ?? context.User,
                    new TablesList(tables), 
                    ServiceFactory.Instance.Orders.TryGetDefaultOrderType(tables.First()),
                    settingToRoutineMapping);
            }
            else
            {
                // Without tables, whether null or empty, the default order type comes from the
                // service alone.
                order = ServiceFactory.Instance.Orders.GetNewOrder(
                    waiter ?? context.User,
                    ServiceFactory.Instance.Orders.TryGetDefaultOrderType(),
                    settingToRoutineMapping);
            }

            // The check happens before Target is used, so a failed lock never reaches the discount
            // assignment below.
            if (!order.IsSuccessLock)
            {
                throw new CannotCreateEntityException();
            }

            // Set on the locked builder so the flag is part of the entity wrapped in the result.
            order.Target.BraratroCard51Info.HasFixedDiscounts = hasFixedBraratroCardDiscounts;
            
            // Wraps the lock holder together with a conversion from the service entity, giving
            // callers both the lock and the created entity.
            return ActionResult.FromLockedEntity<IBaseOrderBuilder, Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(order, (p, e) => p.CreateFrom(e));
        }
        
        /// <summary>
        /// Overload that always uses the session user and no routine. It has no empty-list guard,
        /// so the caller must pass tables.
        /// </summary>
        internal static LockedActionResult<IBaseOrderBuilder> Apply(TablesList tables, SessionContext context)
        {
            Brarovo.CashServer.Services.Data.LockInfo.ILockHolder<IBaseOrderBuilder> order = ServiceFactory.Instance.Orders.GetNewOrder(context.User, tables, ServiceFactory.Instance.Orders.TryGetDefaultOrderType(tables.First));
            if (!order.IsSuccessLock)
            {
                throw new CannotCreateEntityException();
            }
            return ActionResult.FromLockedEntity<IBaseOrderBuilder, Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(order, (p, e) => p.CreateFrom(e));
        }

        /// <summary>
        /// Three states: null leaves the routine to the service, true asks for FastFood and false
        /// asks for TableService.
        /// </summary>
        public bool? IsFastFoodOrder { get; set; }

        public bool HasFixedBraratroCardDiscounts { get; set; }

        public IReadOnlyList<ITable> Tables { get; set; }

        public IUser Waiter { get; set; }

        string IEditActionBase.Description => GetType().Name;

        /// <summary>
        /// An empty sequence, so the action names no existing entities to lock beforehand.
        /// </summary>
        IEnumerable<Guid> IEditActionBase.GetLockableEntitiesIds()
        {
            yield break;
        }

        /// <summary>
        /// The action demands no permissions of its own.
        /// </summary>
        IEnumerable<Permission> IEditActionBase.GetRequiredPermissions()
        {
            return Array.Empty<Permission>();
        }

        void IEditActionBase.PreCheckArguments(SessionContext context)
        {
            PreCheckArguments(IsFastFoodOrder, HasFixedBraratroCardDiscounts, Tables, Waiter);
        }
        /// <summary>
        /// Runs on already-resolved service entities and rejects deleted tables or a deleted
        /// waiter. The two flags and the context take no part in it.
        /// </summary>
        private void CheckArguments(bool? isFastFoodOrder, bool hasFixedBraratroCardDiscounts, IReadOnlyCollection<Brarovo.CashServer.Services.Data.ITable> tables, Brarovo.CashServer.Services.Data.IUser waiter, SessionContext context)
        {
            if (!tables.IsNullOrEmpty())
                EditSessionWriter.CheckTablesAreNotDeleted(tables, nameof(CreateOrder));
            if (waiter != null)
                EditSessionWriter.CheckUserIsNotDeleted(waiter);
        }
        
        /// <summary>
        /// An empty or null Tables returns early, which also skips the routine check below. For
        /// example, Tables=null with IsFastFoodOrder=false passes here even under the FastFood
        /// routine.
        /// </summary>
        private void PreCheckArguments([AutoGenerated] bool? isFastFoodOrder, [AutoGenerated] bool hasFixedBraratroCardDiscounts, [AutoGenerated] IReadOnlyList<ITable> tables, [AutoGenerated] IUser waiter)
        {
            if (tables.IsNullOrEmpty())
            {
                return;
            }
            if (tables.Any(table => ReferenceEquals(table, null)))
            {
                throw new ArgumentException("CreateOrder.Tables contains null items.");
            }
            // Duplicates are compared by Id, so two distinct objects for the same table still
            // fail.
            if (tables.Count > 1)
            {
                if (tables.Select(table => table.Id).HasDuplicates())
                {
                    throw new ArgumentException("CreateOrder.Tables contains duplicate items.");
                }
            }
            // Only an explicit false is rejected under the FastFood routine; null and true pass.
            if (isFastFoodOrder.HasValue && !isFastFoodOrder.Value && ServiceFactory.Instance.Config.Routine == CashServerRoutine.FastFood)
            {
                var expectedApiModeString = CashServerRoutine.FastFood;
                var exceptionText = $"Cannot create TableService order in “{expectedApiModeString}” terminals group service mode.";
                throw new ArgumentException(exceptionText, nameof(isFastFoodOrder)); 
            }
        }

        void IEditActionBase.WriteChanges(SessionContext context, IDictionary<int, object> createdEntities, IDictionary<int, IActionResult> actionNumbersToCreatedApiEntities, int i)
        {
            var isFastFoodOrder = IsFastFoodOrder;
            var hasFixedBraratroCardDiscounts = HasFixedBraratroCardDiscounts;
            // A null Tables stays null, so Apply takes the no-tables branch.
            var tables = Tables?.Select(s => s == null ? null : EditSessionWriter.GetTable(s)).ToList();
            var waiter = Waiter == null ? null : EditSessionWriter.GetUser(Waiter);
            // Deleted entities are rejected before any order or lock is created.
            CheckArguments(isFastFoodOrder, hasFixedBraratroCardDiscounts, tables, waiter, context);
            var result = Apply(isFastFoodOrder, hasFixedBraratroCardDiscounts, tables, waiter, context);
            // The lock is kept by the session context rather than released here.
            context.LocksOnEntities.Add(result.LockHolder);
            // Indexed by action number so later actions in the session can refer to this order.
            createdEntities[i] = result.Entity;
            context.CachedEntities.Orders[result.Entity.Id] = result.Entity;
            actionNumbersToCreatedApiEntities[i] = result;
            // Marks the new order as changed in the session cache, alongside the Orders entry
            // keyed by its Id.
            context.CachedEntities.AddChangedOrder(result.Entity);
        }

        void IEditActionBase.CheckEntityStubs(int sessionNumber, int actionIndex)
        {
        }

        /// <summary>
        /// Shows the table count rather than the table items, and prints "null" when Tables or
        /// Waiter is missing.
        /// </summary>
        public override string ToString()
        {
            return $"{GetType().Name}: IsFastFoodOrder=\"{IsFastFoodOrder}\", HasFixedBraratroCardDiscounts=\"{HasFixedBraratroCardDiscounts}\", Tables within {Tables?.Count.ToString() ?? "null"} items, Waiter=\"{Waiter?.Id.ToString() ?? Waiter?.ToString() ?? "null"}\"";
        }
    }
}
