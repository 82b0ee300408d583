/*
 * Pairs an edited entity with a function that builds the action's result later, from a projector
 * and the front and common entities that changed. The function is stored and only runs when
 * GetResult is called. FromLockedEntity builds the locked variant from a lock holder. It adapts a
 * caller's function that takes one entity: from the changed front entities it picks the one whose
 * Id matches and casts it to TEntity. Single throws if zero or several match, and the cast throws
 * if that entity has another type.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMexApiV6::IxteMex.Api.Data.Common;

namespace IxteMex.Api.V6.Editors
{
	internal partial class ActionResult<TEntity> : IActionResult
		where TEntity : class
	{
		/// <summary>
		/// Held unchanged and run on each GetResult call, so every call recomputes the result.
		/// </summary>
		private readonly Func<Data.Projector, IEnumerable<IFrontEntity>, IEnumerable<ICommonEntity>, IEntity> getResult;

		public ActionResult(
			TEntity entity,
			Func<Data.Projector, IEnumerable<IFrontEntity>, IEnumerable<ICommonEntity>, IEntity> getResult)
		{
			// Both arguments are required, so Entity and GetResult never see null.
			if (entity == null) throw new ArgumentNullException("entity");
			if (getResult == null) throw new ArgumentNullException("getResult");

			Entity = entity;
			this.getResult = getResult;
		}

		public TEntity Entity { get; }

		public IEntity GetResult(
			Data.Projector projector,
			IEnumerable<IFrontEntity> changedFrontEntities, IEnumerable<ICommonEntity> changedCommonEntities)
		{
			return getResult(projector, changedFrontEntities, changedCommonEntities);
		}
	}

	internal static class ActionResult
	{
		/// <summary>
		/// Entity and lock holder come from the same ILockHolder, and the result lambda reads
		/// entity.Target.Id each time it runs.
		/// </summary>
		public static LockedActionResult<TBuilder> FromLockedEntity<TBuilder, TEntity>(ILockHolder<TBuilder> entity,
			Func<Data.Projector, TEntity, IEntity> getResult)
			where TBuilder : class, Brarovo.Framework.Data.IEntity
			where TEntity : class, ISynchronizedFrontEntity
		{
			if (entity == null) throw new ArgumentNullException("entity");

			// The result is looked up among the changed front entities by the builder's Id.
			return new LockedActionResult<TBuilder>(
				entity.Target,
				(p, frontEntities, commonEntities) => getResult(p, (TEntity)frontEntities.Single(e => e.Id == entity.Target.Id)),
				entity);
		}
	}
}
