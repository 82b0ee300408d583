/*
 * Holds the per-session state that edit actions share: the user, the licensed operations allowed,
 * auth data built from the user, a cache of entities and the locks taken on them.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Editors;
using System;
using System.Reactive.Disposables;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using CachedEntities = IxteMex.Api.V4.Editors.CachedEntities;

namespace IxteMex.Api.V5.Editors
{
	/// <summary>
	/// API for guest orders editing
	/// </summary>
	internal sealed partial class EditSessionWriter : IDisposable
	{
	}

	internal sealed class SessionContext
	{
		private readonly IUser user;
		private readonly IxteMex.Api.Licensing.LicensableOperations allowedOperations;
		private readonly IAuthData authData;
		/// <summary>
		/// Actions read entities here and record changed ones, for example the client updated by a
		/// marketing-source edit.
		/// </summary>
		private readonly CachedEntities cachedEntities = new CachedEntities();
		/// <summary>
		/// Disposing this composite disposes every lock added to it, releasing them together.
		/// </summary>
		private readonly CompositeDisposable locksOnEntities = new CompositeDisposable();

		public SessionContext(IUser user, IxteMex.Api.Licensing.LicensableOperations allowedOperations)
		{
			if (user == null)
				throw new ArgumentNullException(nameof(user));
			this.user = user;
			this.allowedOperations = allowedOperations;
			// Auth data is created once per context, from the user checked above.
			authData = ServiceFactory.Instance.DataFactory.CreateAuthData(user);
		}

		public IUser User { get { return user; } }
		public IAuthData AuthData { get { return authData; } }
		public CachedEntities CachedEntities { get { return cachedEntities; } }
		public CompositeDisposable LocksOnEntities { get { return locksOnEntities; } }
		public IxteMex.Api.Licensing.LicensableOperations AllowedOperations { get { return allowedOperations; } }
	}
}
