/*
 * Wraps edited entities into ActionResult objects whose API projection is deferred until a
 * Projector is supplied. FromEntity adapts a projector-only function and ignores the
 * changed-entity lists. The FromOrderElement overloads also record in the shared SessionContext
 * that the element belongs to the given order and, by default, that it was newly added to it.
 * Their deferred projection reads the order back from context.OrderElementToOrder when it runs, so
 * a later call that registers the same element id under another order changes which order the
 * projection receives.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Framework.Data;

using V9Data = IxteMexApiV9::IxteMex.Api.Data.Common;

namespace IxteMex.Api.V9.Editors
{
	internal static partial class ActionResult
	{
		/// <summary>
		/// Returns null instead of throwing when entity is null, so callers must handle a missing
		/// result; getResult itself runs only later, inside GetResult.
		/// </summary>
		public static ActionResult<TEntity> FromEntity<TEntity>(
			TEntity entity,
			Func<IxteMex.Api.V9.Data.Projector, V9Data.IEntity> getResult)
				where TEntity : class
		{
			return entity != null ? new ActionResult<TEntity>(entity, (p, frontEntities, commonEntities) => getResult(p)) : null;
		}

		// ReSharper disable once UnusedMethodReturnValue.Global
		public static ActionResult<TEntity> FromOrderElement<TEntity>(
			IBaseOrderBuilder order,
			TEntity entity,
			Func<IxteMex.Api.V9.Data.Projector, Func<TEntity, IBaseOrderBuilder, V9Data.IEntity>> getResult,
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

			// Added element ids are grouped per order in a HashSet, so registering the same id
			// twice for one order keeps one entry; passing newlyAdded as false skips this and only
			// updates the element-to-order map.
			if (newlyAdded)
			{
				if (context.OrderToAddedElements.TryGetValue(order, out var guidsCollection))
				{
					guidsCollection.Add(entity.Id);
				}
				else
				{
					context.OrderToAddedElements[order] = new HashSet<Guid>{ entity.Id };
				}
			}

			// Overwrites any earlier mapping for this id, so the latest call decides which order
			// the projection below sees.
			context.OrderElementToOrder[entity.Id] = order;
			// getResult(p) yields a second function, applied to the entity and the order read from
			// the context at projection time rather than the order argument.
			return new ActionResult<TEntity>(entity, (p, frontEntities, commonEntities) => getResult(p)(entity, context.OrderElementToOrder[entity.Id]));
		}

		// ReSharper disable once UnusedMethodReturnValue.Global
		public static ActionResult<TEntity> FromOrderElement<TEntity>(
			IBaseOrderBuilder order,
			TEntity entity,
			IProductSize size,
			Func<IxteMex.Api.V9.Data.Projector, Func<TEntity, IProductSize, IBaseOrderBuilder, V9Data.IEntity>> getResult,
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
				if (context.OrderToAddedElements.TryGetValue(order, out var guidsCollection))
				{
					guidsCollection.Add(entity.Id);
				}
				else
				{
					context.OrderToAddedElements[order] = new HashSet<Guid>{ entity.Id };
				}
			}

			context.OrderElementToOrder[entity.Id] = order;
			// Same as the overload above, with the captured size passed unchanged to the
			// projection.
			return new ActionResult<TEntity>(entity, (p, frontEntities, commonEntities) => getResult(p)(entity, size, context.OrderElementToOrder[entity.Id]));
		}
	}
}
