/*
 * Wraps the entity touched by an edit action together with a deferred builder that produces that
 * action's API entity later, from a projector and the front and common entities the session
 * changed. The static factories capture their arguments in lambdas that match that builder's
 * signature. The locked variant also keeps the lock holder, and its builder looks up the changed
 * front entity by id. The order-element variants first record the element in the shared
 * SessionContext maps, and their builders read the element's order back from that context when
 * they run.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using Brarovo.Framework.Data;
using IEntity = IxteMexApiV10::IxteMex.Api.Data.Common.IEntity;

namespace IxteMex.Api.V10Preview2.Editors
{
    using IxteMexApiV10::IxteMex.Api;
	/// <summary>
	/// What an edit action produced, built into its API entity once the session's changes are
	/// written (from the changed front and common entities).
	/// </summary>
	internal interface IActionResult
	{
		IEntity GetResult(Data.Projector projector, IEnumerable<IFrontEntity> changedFrontEntities, IEnumerable<ICommonEntity> changedCommonEntities);
	}

	partial class ActionResult<TEntity> : IActionResult where TEntity : class
	{
		/// <summary>
		/// Deferred builder captured at construction and invoked unchanged by GetResult, so any
		/// lookups it makes happen only when the result is requested.
		/// </summary>
		private readonly Func<Data.Projector, IEnumerable<IFrontEntity>, IEnumerable<ICommonEntity>, IEntity> getResult;

		/// <summary>
		/// Both arguments are required and a null throws ArgumentNullException; the Entity property
		/// is then fixed for the lifetime of the result.
		/// </summary>
		public ActionResult(TEntity entity,
			Func<Data.Projector, IEnumerable<IFrontEntity>, IEnumerable<ICommonEntity>, IEntity> getResult)
		{
			if (entity == null)
            {
                throw new ArgumentNullException(nameof(entity));
            }

            if (getResult == null)
            {
                throw new ArgumentNullException(nameof(getResult));
            }

			this.Entity = entity;
			this.getResult = getResult;
		}

	    public TEntity Entity { get; }

	    public IEntity GetResult(Data.Projector projector, IEnumerable<IFrontEntity> changedFrontEntities, IEnumerable<ICommonEntity> changedCommonEntities)
		{
			return this.getResult(projector, changedFrontEntities, changedCommonEntities);
		}
	}

	/// <summary>
	/// Adds a required lock holder to the base result, so the lock that guarded the edit travels
	/// with the result.
	/// </summary>
	sealed class LockedActionResult<TEntity> : ActionResult<TEntity> where TEntity : class
	{
		public LockedActionResult(TEntity entity,
			Func<Data.Projector, IEnumerable<IFrontEntity>, IEnumerable<ICommonEntity>, IEntity> getResult,
            ILockHolder lockHolder)
			: base(entity, getResult)
		{
			if (lockHolder == null)
            {
                throw new ArgumentNullException(nameof(lockHolder));
            }

			this.LockHolder = lockHolder;
		}

		public ILockHolder LockHolder { get; }
	}

	static class ActionResult
	{
		/// <summary>
		/// The builder ignores the common entities and picks the one front entity whose Id equals
		/// the locked target's Id. Single throws if there is no such entity or more than one, and
		/// the cast throws if it is not a TEntity.
		/// </summary>
		public static LockedActionResult<TBuilder> FromLockedEntity<TBuilder, TEntity>(ILockHolder<TBuilder> entity,
			Func<Data.Projector, TEntity, IEntity> getResult)
			where TBuilder : class, Brarovo.Framework.Data.IEntity
			where TEntity : class, ISynchronizedFrontEntity
		{
            if (entity == null)
            {
                throw new ArgumentNullException(nameof(entity));
            }

			return new LockedActionResult<TBuilder>(entity.Target,
				(p, frontEntities, _) => getResult(p, (TEntity)frontEntities.Single(e => e.Id == entity.Target.Id)),
				entity);
		}

		/// <summary>
		/// Unlike the other factories, a null entity yields a null result instead of an exception.
		/// The builder uses only the projector.
		/// </summary>
		public static ActionResult<TEntity> FromEntity<TEntity>(TEntity entity,
			Func<Data.Projector, IEntity> getResult) where TEntity : class
        {
            if (entity == null)
            {
                return null;
            }

			return new ActionResult<TEntity>(entity, (p, frontEntities, commonEntities) => getResult(p));
		}

		public static ActionResult<TEntity> FromOrderElement<TEntity>(
			IBaseOrderBuilder order, TEntity entity,
			Func<Data.Projector, Func<TEntity, IBaseOrderBuilder, IEntity>> getResult, SessionContext context, bool newlyAdded = true)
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

		    // For a newly added element, its id is added to the order's set in
		    // OrderToAddedElements, and the set is created on first use. Adding the same id twice
		    // leaves the set unchanged.
		    if (newlyAdded)
		    {
		        HashSet<Guid> addedEntitiesInOrder;
		        if (context.OrderToAddedElements.TryGetValue(order, out addedEntitiesInOrder))
		        {
		            addedEntitiesInOrder.Add(entity.Id);
		        }
		        else
		        {
		            context.OrderToAddedElements[order] = new HashSet<Guid>{entity.Id};
		        }
		    }
		    // The element-to-order mapping is written whether or not the element is new, so a
		    // later call with the same id replaces the order it points to.
		    context.OrderElementToOrder[entity.Id] = order;

			// The order is read from the context when the builder runs, not taken from the order
			// passed here, so it reflects the latest mapping for this id. getResult(p) yields a
			// function that is applied immediately.
			return new ActionResult<TEntity>(entity,
				   (p, frontEntities, commonEntities)
					=> getResult(p)(entity, context.OrderElementToOrder[entity.Id]));
		}

		/// <summary>
		/// Same bookkeeping as the overload above; the product size is captured as given and passed
		/// to the builder with the entity and its mapped order.
		/// </summary>
		public static ActionResult<TEntity> FromOrderElement<TEntity>(
			IBaseOrderBuilder order, TEntity entity, IProductSize size,
			Func<Data.Projector, Func<TEntity, IProductSize, IBaseOrderBuilder, IEntity>> getResult, SessionContext context, bool newlyAdded = true) where TEntity : class, IWithId<Guid>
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
                HashSet<Guid> addedEntitiesInOrder;
                if (context.OrderToAddedElements.TryGetValue(order, out addedEntitiesInOrder))
                {
                    addedEntitiesInOrder.Add(entity.Id);
                }
                else
                {
                    context.OrderToAddedElements[order] = new HashSet<Guid> { entity.Id };
                }
            }
            context.OrderElementToOrder[entity.Id] = order;
		    
            return new ActionResult<TEntity>(entity,
				(p, frontEntities, commonEntities)
					=> getResult(p)(entity, size, context.OrderElementToOrder[entity.Id]));
		}
	}
}
