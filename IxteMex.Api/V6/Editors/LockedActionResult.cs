/*
 * Adds a lock holder to ActionResult. The base constructor runs first, so a null entity or
 * function throws before the lockHolder check.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using IxteMexApiV6::IxteMex.Api.Data.Common;

namespace IxteMex.Api.V6.Editors
{
	internal sealed class LockedActionResult<TEntity> : ActionResult<TEntity>
		where TEntity : class
	{
		public LockedActionResult(
			TEntity entity,
			Func<Data.Projector, IEnumerable<IFrontEntity>, IEnumerable<ICommonEntity>, IEntity> getResult,
			ILockHolder lockHolder
			)
			: base(entity, getResult)
		{
			// A null lock holder is rejected, so LockHolder is always set.
			if (lockHolder == null) throw new ArgumentNullException("lockHolder");
			LockHolder = lockHolder;
		}

		public ILockHolder LockHolder { get; }
	}
}
