/*
 * Wraps the entity an edit action produced together with a deferred callback that later builds the
 * API result entity. The callback gets a projector and the entities the session changed.
 * LockedActionResult also carries the lock held on the entity. The static ActionResult factories
 * adapt simpler callbacks to that three-argument shape, each choosing which inputs the final
 * result depends on.
 */
#region

using System;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Api.V8Preview1.Data;
using IEntity = IxteMex.Api.Data.Common.IEntity;

#endregion

namespace IxteMex.Api.V8Preview1.Editors
{
	internal class ActionResult<TEntity> : IActionResult where TEntity : class
	{
		#region Public properties and indexers

		public TEntity Entity { get; private set; }

		#endregion

		#region Constructor

		/// <summary>
		/// Both arguments are required. The result itself is not computed here but each time
		/// GetResult runs, so it reflects the state at that moment.
		/// </summary>
		public ActionResult(TEntity entity, Func<Projector, System.Collections.Generic.IEnumerable<IFrontEntity>, System.Collections.Generic.IEnumerable<ICommonEntity>, IEntity> getResult)
		{
			if (entity == null)
			{
				throw new ArgumentNullException("entity");
			}

			if (getResult == null)
			{
				throw new ArgumentNullException("getResult");
			}

			Entity = entity;
			this.getResult = getResult;
		}

		#endregion

		#region Private fields

		private readonly Func<Projector, System.Collections.Generic.IEnumerable<IFrontEntity>, System.Collections.Generic.IEnumerable<ICommonEntity>, IEntity> getResult;

		#endregion

		/// <summary>
		/// This only forwards to the stored callback. Any exception raised while projecting, such
		/// as a failed lookup inside a factory-built lambda, surfaces from this call rather than
		/// from construction.
		/// </summary>
		public IEntity GetResult(Projector projector, System.Collections.Generic.IEnumerable<IFrontEntity> changedFrontEntities, System.Collections.Generic.IEnumerable<ICommonEntity> changedCommonEntities)
		{
			return getResult(projector, changedFrontEntities, changedCommonEntities);
		}
	}

	internal sealed class LockedActionResult<TEntity> : ActionResult<TEntity> where TEntity : class
	{
		#region Public properties and indexers

		public ILockHolder LockHolder { get; private set; }

		#endregion

		#region Constructor

		public LockedActionResult(TEntity entity, Func<Projector, System.Collections.Generic.IEnumerable<IFrontEntity>, System.Collections.Generic.IEnumerable<ICommonEntity>, IEntity> getResult, ILockHolder lockHolder)
			: base(entity, getResult)
		{
			if (lockHolder == null)
			{
				throw new ArgumentNullException("lockHolder");
			}

			LockHolder = lockHolder;
		}

		#endregion
	}

	internal static class ActionResult
	{
		#region Public methods

		public static LockedActionResult<TBuilder> FromLockedEntity<TBuilder, TEntity>(ILockHolder<TBuilder> entity, Func<Projector, TEntity, IEntity> getResult) where TBuilder : class, Brarovo.Framework.Data.IEntity where TEntity : class, ISynchronizedFrontEntity
		{
			if (entity == null)
			{
				throw new ArgumentNullException("entity");
			}

			// The lambda captures the lock holder, not its target, so entity.Target is read again
			// when the result is built.
			return new LockedActionResult<TBuilder>(
				entity.Target,
				(p, frontEntities, _) => getResult(p, (TEntity)frontEntities.Single(e => e.Id == entity.Target.Id)),
				entity);
		}

		public static ActionResult<TEntity> FromEntity<TEntity>(TEntity entity, Func<Projector, IEntity> getResult) where TEntity: class
		{
			// A null entity yields a null result instead of an exception. The changed entity lists
			// are ignored by this callback.
			return entity != null
				? new ActionResult<TEntity>(entity, (p, frontEntities, commonEntities) => getResult(p))
				: null;
		}

		public static ActionResult<TEntity> FromOrderElement<TEntity>(IBaseOrderBuilder order, TEntity entity, Func<Projector, Func<TEntity, IBaseOrderBuilder, IEntity>> getResult, SessionContext context)
			where TEntity: class, IWithId<Guid>
		{
			if (order == null)
			{
				throw new ArgumentNullException("order");
			}
			if (entity == null)
			{
				throw new ArgumentNullException("entity");
			}

			// The indexer assignment overwrites any earlier mapping for the same element Id rather
			// than failing on duplicates.
			context.OrderElementToOrder[entity.Id] = order;
			// The order is looked up when the result is built, not captured now. If the same
			// element Id is later mapped to another order, that later order is passed in.
			return new ActionResult<TEntity>(entity, (p, frontEntities, commonEntities) => getResult(p)(entity, context.OrderElementToOrder[entity.Id]));
		}

		#endregion
	}
}
