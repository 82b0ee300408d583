/*
 * Builds action results for entities held under a lock and keeps the lock holder beside the
 * result.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;

using V9Data = IxteMexApiV9::IxteMex.Api.Data.Common;

namespace IxteMex.Api.V9.Editors
{
	internal static partial class ActionResult
	{
		/// <summary>
		/// Wraps the lock holder's Target; at projection time the lambda picks the single changed
		/// front entity whose Id equals Target.Id and casts it to TEntity. Single throws when no
		/// changed entity, or more than one, has that id, and the cast throws if the match is not a
		/// TEntity.
		/// </summary>
		public static LockedActionResult<TBuilder> FromLockedEntity<TBuilder, TEntity>(ILockHolder<TBuilder> entity, Func<IxteMex.Api.V9.Data.Projector, TEntity, V9Data.IEntity> getResult)
			where TBuilder : class, Brarovo.Framework.Data.IEntity
			where TEntity : class, ISynchronizedFrontEntity
		{
			if (entity == null)
			{
				throw new ArgumentNullException(nameof(entity));
			}

			return new LockedActionResult<TBuilder>(
				entity.Target,
				(p, frontEntities, a) => getResult(p, (TEntity)frontEntities.Single(e => e.Id == entity.Target.Id)),
				entity);
		}
	}

	internal sealed class LockedActionResult<TEntity> : ActionResult<TEntity>
		where TEntity : class
	{
		public LockedActionResult(TEntity entity, Func<IxteMex.Api.V9.Data.Projector, IEnumerable<IFrontEntity>, IEnumerable<ICommonEntity>, V9Data.IEntity> getResult, ILockHolder lockHolder)
			: base(entity, getResult)
		{
			// The lock holder is required; null throws ArgumentNullException.
			LockHolder = lockHolder ?? throw new ArgumentNullException(nameof(lockHolder));
		}

		public ILockHolder LockHolder { get; }
	}
}
