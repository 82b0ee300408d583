/*
 * Wraps the entity an edit step worked on together with a deferred callback that builds its API
 * entity, so the result is produced only when GetResult is called with a projector and the changed
 * front and common entities. The static ActionResult factories build these wrappers. One picks the
 * matching changed front entity by Id, one ignores both changed sets, and two record an order
 * element in the SessionContext maps and read its order back when the result is built.
 * LockedActionResult also carries the lock holder taken for the entity. None of the factory
 * callbacks uses the changed common entities.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using IxteMex.Api.V10.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.Framework.Data;
using IEntity = IxteMex.Api.Data.Common.IEntity;
using OrderBuilders = Brarovo.CashServer.Services.EntityBuilders.Orders;

namespace IxteMex.Api.V10.Editors
{
    /// <summary>
    /// What an edit action produced, built into its API entity once the session's changes are
    /// written (from the changed front and common entities).
    /// </summary>
    internal interface IActionResult
    {
        IEntity GetResult(Projector projector, IEnumerable<IFrontEntity> changedFrontEntities, IEnumerable<ICommonEntity> changedCommonEntities);
    }

    internal partial class ActionResult<TEntity> : IActionResult
        where TEntity : class
    {
        /// <summary>
        /// Deferred builder that runs only inside GetResult, so anything it captures is read at
        /// that moment, not at construction.
        /// </summary>
        private readonly Func<Projector, IEnumerable<IFrontEntity>, IEnumerable<ICommonEntity>, IEntity> getResult;

        public ActionResult(TEntity entity, Func<Projector, IEnumerable<IFrontEntity>, IEnumerable<ICommonEntity>, IEntity> getResult)
        {
            Entity = entity ?? throw new ArgumentNullException(nameof(entity));
            this.getResult = getResult ?? throw new ArgumentNullException(nameof(getResult));
        }

        /// <summary>
        /// The edited object itself, available to callers before the result is built; never null
        /// after construction.
        /// </summary>
        public TEntity Entity { get; }

        public IEntity GetResult(Projector projector, IEnumerable<IFrontEntity> changedFrontEntities, IEnumerable<ICommonEntity> changedCommonEntities)
        {
            return getResult(projector, changedFrontEntities, changedCommonEntities);
        }
    }

    /// <summary>
    /// Same deferred result, plus the lock holder taken for the entity, so callers can keep or
    /// release it along with the result.
    /// </summary>
    internal sealed class LockedActionResult<TEntity> : ActionResult<TEntity>
        where TEntity : class
    {
        public LockedActionResult(
            TEntity entity,
            Func<Projector, IEnumerable<IFrontEntity>, IEnumerable<ICommonEntity>, IEntity> getResult,
            ILockHolder lockHolder
        ) : base(entity, getResult)
        {
            LockHolder = lockHolder ?? throw new ArgumentNullException(nameof(lockHolder));
        }

        public ILockHolder LockHolder { get; }
    }

    internal static class ActionResult
    {
        /// <summary>
        /// Builds a locked result whose entity is the lock holder's Target. At GetResult time it
        /// picks the one changed front entity whose Id equals Target.Id and casts it to TEntity.
        /// Single throws if there is no such entity or more than one, and the cast throws if that
        /// entity is not a TEntity.
        /// </summary>
        public static LockedActionResult<TBuilder> FromLockedEntity<TBuilder, TEntity>(
            ILockHolder<TBuilder> entity,
                Func<Projector, TEntity, IEntity> getResult)
            where TBuilder : class, Brarovo.Framework.Data.IEntity
            where TEntity : class, ISynchronizedFrontEntity
        {
            // Throws on null before anything is captured; the callback later reads Target through
            // this same holder, so Target.Id is taken when GetResult runs.
            var tmp = entity ?? throw new ArgumentNullException(nameof(entity));

            return new LockedActionResult<TBuilder>(
                entity.Target,
                (p, frontEntities, _) => getResult(p, (TEntity)frontEntities.Single(e => e.Id == tmp.Target.Id)),
                entity
            );
        }

        /// <summary>
        /// Returns null instead of throwing when entity is null, so callers must check the result.
        /// The callback ignores both changed-entity sets and gets only the projector.
        /// </summary>
        public static ActionResult<TEntity> FromEntity<TEntity>(
            TEntity entity,
                Func<Projector, IEntity> getResult)
            where TEntity : class
        {
            return entity != null
                ? new ActionResult<TEntity>(entity, (p, frontEntities, _) => getResult(p))
                : default;
        }

        /// <summary>
        /// Registers entity as an element of order in the session context. It returns a result
        /// that, when built, passes the entity and its current order to the callback returned by
        /// getResult(projector).
        /// </summary>
        public static ActionResult<TEntity> FromOrderElement<TEntity>(
            OrderBuilders.IBaseOrderBuilder order,
            TEntity entity,
                Func<Projector, Func<TEntity, OrderBuilders.IBaseOrderBuilder, IEntity>> getResult,
            SessionContext context,
            bool newlyAdded = true)
            where TEntity : class, IWithId<Guid>
        {
            if (order == null) throw new ArgumentNullException(nameof(order));
            if (entity == null) throw new ArgumentNullException(nameof(entity));
            // Only newly added elements go into OrderToAddedElements; the per-order HashSet
            // ignores an Id added twice.
            if (newlyAdded)
            {
                if (context.OrderToAddedElements.TryGetValue(order, out var t))
                {
                    t.Add(entity.Id);
                }
                else
                {
                    context.OrderToAddedElements[order] = new HashSet<Guid> { entity.Id };
                }
            }
            // Always records the element-to-order link, overwriting any earlier one. The result
            // callback looks this map up at GetResult time. So if element X is first registered
            // under order A and a later call registers X under order B, the earlier result for X
            // also reports B.
            context.OrderElementToOrder[entity.Id] = order;

            return new ActionResult<TEntity>(
                entity,
                (p, frontEntities, _) => getResult(p)(entity, context.OrderElementToOrder[entity.Id])
            );
        }

        /// <summary>
        /// Same registration as the overload above; the product size given here is captured as is
        /// and passed to the callback with the entity and its current order.
        /// </summary>
        public static ActionResult<TEntity> FromOrderElement<TEntity>(
            OrderBuilders.IBaseOrderBuilder order,
            TEntity entity,
            IProductSize size,
                Func<Projector, Func<TEntity, IProductSize, OrderBuilders.IBaseOrderBuilder, IEntity>> getResult,
            SessionContext context,
            bool newlyAdded = true)
            where TEntity : class, IWithId<Guid>
        {
            if (order == null) throw new ArgumentNullException(nameof(order));
            if (entity == null) throw new ArgumentNullException(nameof(entity));
            if (newlyAdded)
            {
                if (context.OrderToAddedElements.TryGetValue(order, out var t))
                {
                    t.Add(entity.Id);
                }
                else
                {
                    context.OrderToAddedElements[order] = new HashSet<Guid> { entity.Id };
                }
            }
            context.OrderElementToOrder[entity.Id] = order;

            return new ActionResult<TEntity>(
                entity,
                (p, frontEntities, _) => getResult(p)(entity, size, context.OrderElementToOrder[entity.Id])
            );
        }
    }
}
