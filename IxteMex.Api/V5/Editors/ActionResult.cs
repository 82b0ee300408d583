/*
 * Pairs an entity changed by an edit action with an optional lock held on it and a deferred way to
 * project it into an API entity. The static factories build that projection. The locked-entity
 * forms look up the target by Id among the changed entities passed to GetResult, while FromEntity
 * ignores them. Every factory returns null when given a null entity.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Editors;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using IxteMex.Api.V5.Data;
using IEntity = Brarovo.Framework.Data.IEntity;
using IApiEntity = IxteMexApiV5::IxteMex.Api.V5.Data.Common.IEntity;

namespace IxteMex.Api.V5.Editors
{
	internal sealed class ActionResult<TEntity> : IActionResult where TEntity: class
	{
		private readonly IDisposable lockHolder;
		private readonly TEntity entity;
		private readonly Func<Projector, IEnumerable<IEntity>, IApiEntity> getResult;

		public ActionResult(TEntity entity, Func<Projector, IEnumerable<IEntity>, IApiEntity> getResult, IDisposable lockHolder)
		{
			if (entity == null)
				throw new ArgumentNullException(nameof(entity));
			if (getResult == null)
				throw new ArgumentNullException(nameof(getResult));

			this.lockHolder = lockHolder;
			this.entity = entity;
			this.getResult = getResult;
		}

		public TEntity Entity { get { return entity; } }

		/// <summary>
		/// Falls back to Disposable.Empty so callers can dispose the result without a null check;
		/// FromEntity never supplies a lock.
		/// </summary>
		public IDisposable LockHolder => lockHolder ?? Disposable.Empty;

		public IApiEntity GetResult(Projector projector, IEnumerable<IEntity> changedEntities)
		{
			return getResult(projector, changedEntities);
		}
	}

	internal static class ActionResult
	{
		public static ActionResult<TBuilder> FromLockedEntity<TBuilder, TEntity>(ILockHolder<TBuilder> entity, Func<Projector, TEntity, IApiEntity> getResult)
			where TBuilder : class, IEntity
			where TEntity : class, ISynchronizedFrontEntity
		{
			// Single throws unless exactly one changed entity has the target's Id. The cast goes
			// through object because TBuilder and TEntity are unrelated generic parameters, so it
			// fails at run time if the match is not a TEntity.
			return entity != null
				? new ActionResult<TBuilder>(entity.Target, (p, cache) => getResult.Invoke(p, (TEntity)(object)cache.Single(e => e.Id == entity.Target.Id)), entity)
				: null;
		}

		public static ActionResult<TEntity> FromLockedEntity<TEntity>(ILockHolder<TEntity> entity, Func<Projector, TEntity, IApiEntity> getResult)
			where TEntity : class, ISynchronizedFrontEntity
		{
			return entity != null
				? new ActionResult<TEntity>(entity.Target, (p, cache) => getResult.Invoke(p, (TEntity)(object)cache.Single(e => e.Id == entity.Target.Id)), entity)
				: null;
		}

		public static ActionResult<TEntity> FromEntity<TEntity>(TEntity entity, Func<Projector, IApiEntity> getResult)
			where TEntity : class
		{
			return entity != null
				? new ActionResult<TEntity>(entity, (p, cache) => getResult.Invoke(p), null)
				: null;
		}
	}
}
