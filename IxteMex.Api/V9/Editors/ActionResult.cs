/*
 * Holds the deferred result of an edit action: ActionResult<TEntity> keeps the edited entity and a
 * function that builds its API entity. Nothing is projected when the result is created; GetResult
 * runs the stored function later with the projector and the front and common entities changed in
 * the session.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Framework.Data;

using V9Data = IxteMexApiV9::IxteMex.Api.Data.Common;

namespace IxteMex.Api.V9.Editors
{
	/// <summary>
	/// What an edit action produced, built into its API entity once the session's changes are written.
	/// </summary>
	internal interface IActionResult
	{
		V9Data.IEntity GetResult(IxteMex.Api.V9.Data.Projector projector, IEnumerable<IFrontEntity> changedFrontEntities, IEnumerable<ICommonEntity> changedCommonEntities);
	}

	internal partial class ActionResult<TEntity> : IActionResult
		where TEntity : class
	{
		private readonly Func<IxteMex.Api.V9.Data.Projector, IEnumerable<IFrontEntity>, IEnumerable<ICommonEntity>, V9Data.IEntity> getResult;

		/// <summary>
		/// Both arguments are required; a null entity or function throws ArgumentNullException, so
		/// Entity and GetResult never work with null.
		/// </summary>
		public ActionResult(TEntity entity, Func<IxteMex.Api.V9.Data.Projector, IEnumerable<IFrontEntity>, IEnumerable<ICommonEntity>, V9Data.IEntity> getResult)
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

		public TEntity Entity { get; }

		/// <summary>
		/// Passes its arguments straight to the stored function, which may use or ignore the
		/// changed-entity lists.
		/// </summary>
		public V9Data.IEntity GetResult(IxteMex.Api.V9.Data.Projector projector, IEnumerable<IFrontEntity> changedFrontEntities, IEnumerable<ICommonEntity> changedCommonEntities)
		{
			return getResult(projector, changedFrontEntities, changedCommonEntities);
		}
	}
}
