/*
 * Pairs the entity an edit action touched with a deferred builder for its API entity, which runs
 * later with a Projector and the session's changed front and common entities. The static
 * ActionResult factories decide what each builder reads. FromLockedEntity finds the single changed
 * front entity whose Id matches the locked target. FromEntity ignores the changed entities.
 * FromOrderElement records the element and its order in the SessionContext, then looks the order
 * up again when the result is built. Results for order elements therefore depend on the context's
 * OrderToAddedElements and OrderElementToOrder maps from creation until GetResult runs.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using IxteMex.Api.V10Preview1.Data;
using Brarovo.Framework.Data;

namespace IxteMex.Api.V10Preview1.Editors
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    using Api = IxteMexApiV10Preview1::IxteMex.Api.Data.Common;

    /// <summary>
    /// What an edit action produced, built into its API entity once the session's changes are
    /// written (from the changed front and common entities).
    /// </summary>
    internal interface IActionResult
    {
        Api.IEntity GetResult(Projector projector, IEnumerable<IFrontEntity> changedFrontEntities, IEnumerable<ICommonEntity> changedCommonEntities);
    }

    internal class ActionResult<TEntity> : IActionResult where TEntity: class
    {
        /// <summary>
        /// Deferred builder that GetResult invokes with the arguments it receives; the constructor
        /// rejects null, so GetResult never calls through null.
        /// </summary>
        private readonly Func<Projector, IEnumerable<IFrontEntity>, IEnumerable<ICommonEntity>, Api.IEntity> getResult;

        /// <summary>
        /// The changed entity; never null, since the constructor rejects null.
        /// </summary>
        public TEntity Entity { get; }

        public ActionResult(
            TEntity entity,
            Func<Projector, IEnumerable<IFrontEntity>, IEnumerable<ICommonEntity>, Api.IEntity> getResult)
        {
            if (entity == null)
            {
                throw new ArgumentNullException(nameof(entity));
            }

            if (getResult == null)
            {
                throw new ArgumentNullException(nameof(getResult));
            }

            Entity = entity;
            this.getResult = getResult;
        }

        /// <summary>
        /// Builds nothing itself; each factory's lambda chooses which of the three arguments it
        /// uses.
        /// </summary>
        public Api.IEntity GetResult(Projector projector, IEnumerable<IFrontEntity> changedFrontEntities, IEnumerable<ICommonEntity> changedCommonEntities)
            => getResult(projector, changedFrontEntities, changedCommonEntities);
    }

    /// <summary>
    /// Also carries the ILockHolder the entity was taken from; in FromLockedEntity, the holder's
    /// Target is the same object stored as Entity.
    /// </summary>
    internal sealed class LockedActionResult<TEntity> : ActionResult<TEntity> where TEntity : class
    {
        public LockedActionResult(
            TEntity entity, 
            Func<Projector, IEnumerable<IFrontEntity>, IEnumerable<ICommonEntity>, Api.IEntity> getResult,
            ILockHolder lockHolder) : base(entity, getResult)
        {
            if (lockHolder == null)
            {
                throw new ArgumentNullException(nameof(lockHolder));
            }

            LockHolder = lockHolder;
        }

        public ILockHolder LockHolder { get; }
    }

    internal static class ActionResult
    {
        /// <summary>
        /// The API result is built from the saved front entity rather than from the builder. At
        /// result time, the changed front entities must contain exactly one item with the target's
        /// Id. Otherwise Single throws InvalidOperationException, and a matching item of another
        /// type throws InvalidCastException.
        /// </summary>
        public static LockedActionResult<TBuilder> FromLockedEntity<TBuilder, TEntity>(
            ILockHolder<TBuilder> entity,
            Func<Projector, TEntity, Api.IEntity> getResult)
            where TBuilder : class, IEntity
            where TEntity : class, ISynchronizedFrontEntity
        {
            if (entity == null)
            {
                throw new ArgumentNullException(nameof(entity));
            }

            // The lambda reads entity.Target.Id only when it runs, so it uses the target's Id at
            // that moment.
            return new LockedActionResult<TBuilder>(entity.Target,
                (p, frontEntities, commonEntities) => getResult(p, (TEntity)frontEntities.Single(e => e.Id == entity.Target.Id)),
                entity);
        }

        public static ActionResult<TEntity> FromEntity<TEntity>(
            TEntity entity,
            Func<Projector, Api.IEntity> getResult)
            where TEntity : class
        {
            // A null entity returns null rather than throwing; the changed entities are ignored,
            // and the builder gets only the projector.
            return entity != null ? new ActionResult<TEntity>(entity, (p, frontEntities, commonEntities) => getResult(p)) : null;
        }


        public static ActionResult<TEntity> FromOrderElement<TEntity>(
            IBaseOrderBuilder order,
            TEntity entity,
            Func<Projector, Func<TEntity, IBaseOrderBuilder, Api.IEntity>> getResult,
            SessionContext context,
            bool newlyAdded = true)
            where TEntity : class, IWithId<Guid>
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            if (entity == null)
            {
                throw new ArgumentNullException(nameof(entity));
            }

            // Only newly added elements join the order's set in OrderToAddedElements; the set is
            // created on first use, and adding an Id that is already there has no effect.
            if (newlyAdded)
            {
                HashSet<Guid> items;
                if (context.OrderToAddedElements.TryGetValue(order, out items))
                {
                    items.Add(entity.Id);
                }
                else
                {
                    context.OrderToAddedElements[order] = new HashSet<Guid> { entity.Id };
                }
            }

            // Overwrites any earlier order for this element. The lambda reads the map again when
            // it runs, so it uses the latest order stored under the Id, and a removed key throws
            // KeyNotFoundException.
            context.OrderElementToOrder[entity.Id] = order;
            return new ActionResult<TEntity>(
                entity,
                (p, frontEntities, commonEntities) => getResult(p)(entity, context.OrderElementToOrder[entity.Id]));
        }

        /// <summary>
        /// Same bookkeeping as the overload above, but the builder also gets the product size that
        /// was captured here.
        /// </summary>
        public static ActionResult<TEntity> FromOrderElement<TEntity>(
            IBaseOrderBuilder order,
            TEntity entity,
            IProductSize size,
            Func<Projector, Func<TEntity, IProductSize, IBaseOrderBuilder, Api.IEntity>> getResult,
            SessionContext context,
            bool newlyAdded = true)
            where TEntity : class, IWithId<Guid>
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            if (entity == null)
            {
                throw new ArgumentNullException(nameof(entity));
            }

            if (newlyAdded)
            {
                HashSet<Guid> items;
                if (context.OrderToAddedElements.TryGetValue(order, out items))
                {
                    items.Add(entity.Id);
                }
                else
                {
                    context.OrderToAddedElements[order] = new HashSet<Guid> { entity.Id };
                }
            }

            context.OrderElementToOrder[entity.Id] = order;

            // The size is fixed at creation, while the order is still looked up by element Id when
            // the result is built.
            return new ActionResult<TEntity>(
                entity,
                (p, frontEntities, commonEntities) => getResult(p)(entity, size, context.OrderElementToOrder[entity.Id]));
        }
    }
}
