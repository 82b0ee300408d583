/*
 * Holds the state one edit session shares across editor code: the user, auth data derived from
 * that user, and the licensed operations allowed. It also keeps collections that start empty and
 * are filled as the session runs: cached entities, held locks, user events and the
 * order-element-to-order map. None of these properties has a setter, so callers mutate the
 * collections in place.
 */
#region

using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using IxteMex.Api.Licensing;

#endregion

namespace IxteMex.Api.V8Preview1.Editors
{
	internal sealed class SessionContext
	{
		#region Public properties and indexers

		public CachedEntities CachedEntities { get; } = new CachedEntities();

		public List<ILockHolder> LocksOnEntities { get; } = new List<ILockHolder>();

		public List<IUserEventBuilder> UserEvents { get; } = new List<IUserEventBuilder>();

		public IUser User { get; }

		public IAuthData AuthData { get; }

		public LicensableOperations AllowedOperations { get; }

		/// <summary>
		/// Keyed by order element Id. ActionResult.FromOrderElement writes an entry here and reads
		/// it back when the result is projected.
		/// </summary>
		public Dictionary<Guid, IBaseOrderBuilder> OrderElementToOrder { get; } = new Dictionary<Guid, IBaseOrderBuilder>();

		#endregion

		#region Constructor

		public SessionContext(IUser user, LicensableOperations allowedOperations)
		{
			if (user == null)
			{
				throw new ArgumentNullException("user");
			}

			User = user;
			AllowedOperations = allowedOperations;
			// Auth data is created once per context, after the null check, so the factory never
			// receives a null user.
			AuthData = ServiceFactory.Instance.DataFactory.CreateAuthData(user);
		}

		#endregion
	}
}
