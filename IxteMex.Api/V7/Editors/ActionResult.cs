/*
 * Wraps the entity an edit action touched together with a deferred callback that builds its API
 * result from a projector and the changed front and common entities. Callers pass only the
 * projector and changed sets into GetResult. The static factories adapt narrower callbacks to that
 * three-argument shape: by matching the locked entity's Id among the changed front entities, by
 * ignoring the changed sets, or by looking up the owning order in the shared session map. Order
 * elements must be registered through FromOrderElement before their result is requested, since the
 * lookup happens only when the result is built.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using Brarovo.Framework.Data;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IEntity = IxteMexApiV7::IxteMex.Api.Data.Common.IEntity;

namespace IxteMex.Api.V7.Editors {
    /// <summary>
    /// What an edit action produced, built into its API entity once the session's changes are written.
    /// </summary>
    internal interface IActionResult {
        /// <summary>
        /// Callers hand over the projector and both changed collections; each implementation
        /// decides which of them it actually reads.
        /// </summary>
        IEntity GetResult(Data.Projector projector, IEnumerable<IFrontEntity> changedFrontEntities, IEnumerable<ICommonEntity> changedCommonEntities);
    }

    internal class ActionResult<TEntity> : IActionResult
        where TEntity : class {
        /// <summary>
        /// Deferred builder run only when GetResult is called, so it sees the changed entities
        /// passed in at that time rather than any state from construction.
        /// </summary>
        private readonly Func<Data.Projector, IEnumerable<IFrontEntity>, IEnumerable<ICommonEntity>, IEntity> getResult;

        /// <summary>
        /// Both arguments are required; a null throws at once instead of failing later inside
        /// GetResult.
        /// </summary>
        public ActionResult(TEntity entity, Func<Data.Projector, IEnumerable<IFrontEntity>, IEnumerable<ICommonEntity>, IEntity> getResult) {
            if (entity == null) {
                throw new ArgumentNullException("entity");
            }
            if (getResult == null) {
                throw new ArgumentNullException("getResult");
            }

            Entity = entity;
            this.getResult = getResult;
        }

        public TEntity Entity { get; }

        public IEntity GetResult(Data.Projector projector, IEnumerable<IFrontEntity> changedFrontEntities, IEnumerable<ICommonEntity> changedCommonEntities) {
            return getResult(projector, changedFrontEntities, changedCommonEntities);
        }
    }

    /// <summary>
    /// Same deferred result, plus the lock holder the entity was obtained through, exposed so
    /// callers can reach it alongside the entity.
    /// </summary>
    internal sealed class LockedActionResult<TEntity> : ActionResult<TEntity>
        where TEntity : class {
        public LockedActionResult(TEntity entity,
                                  Func<Data.Projector, IEnumerable<IFrontEntity>, IEnumerable<ICommonEntity>, IEntity> getResult,
                                  ILockHolder lockHolder) : base(entity, getResult) {
            if (lockHolder == null) {
                throw new ArgumentNullException("lockHolder");
            }

            LockHolder = lockHolder;
        }

        public ILockHolder LockHolder { get; }
    }

    internal static class ActionResult {
        /// <summary>
        /// The entity stored is the lock holder's Target, and the holder itself is kept as
        /// LockHolder.
        /// </summary>
        public static LockedActionResult<TBuilder> FromLockedEntity<TBuilder, TEntity>(ILockHolder<TBuilder> entity,
                                                                                       Func<Data.Projector, TEntity, IEntity>
                                                                                           getResult)
                where TBuilder : class, Brarovo.Framework.Data.IEntity
                where TEntity : class, ISynchronizedFrontEntity {
            if (entity == null) {
                throw new ArgumentNullException("entity");
            }

            return new LockedActionResult<TBuilder>(
                entity.Target,
                (p, frontEntities, commonEntities) =>
                getResult(p, (TEntity)frontEntities.Single(e => e.Id == entity.Target.Id)),
                entity);
        }

        public static ActionResult<TEntity> FromEntity<TEntity>(TEntity entity, Func<Data.Projector, IEntity> getResult)
            where TEntity : class {
            // Unlike the other factories, a null entity yields a null result instead of an
            // exception; the changed collections are ignored by the callback.
            return ReferenceEquals(entity, null)
                       ? null
                       : new ActionResult<TEntity>(
                             entity,
                             (p, frontEntities, commonEntities) => getResult(p));
        }

        public static ActionResult<TEntity> FromOrderElement<TEntity>(IBaseOrderBuilder order,
                                                                      TEntity entity,
                                                                      Func<Data.Projector, Func<TEntity, IBaseOrderBuilder, IEntity>> getResult,
                                                                      SessionContext context)
            where TEntity : class, IWithId<Guid> {
            if (order == null) {
                throw new ArgumentNullException("order");
            }
            if (entity == null) {
                throw new ArgumentNullException("entity");
            }
            // Overwrites any earlier mapping for the same element Id, so the last order registered
            // for an element wins.
            context.OrderElementToOrder[entity.Id] = order;

            return new ActionResult<TEntity>(
                entity,
                (p, frontEntities, commonEntities) => getResult(p)(entity, context.OrderElementToOrder[entity.Id]));
        }
    }
}
