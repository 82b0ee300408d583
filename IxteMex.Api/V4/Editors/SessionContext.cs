/*
 * Holds one editor session's state: the user, its licensed operations, auth data built once from
 * that user, an entity cache, and a composite disposable that gathers entity locks.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Editors;
using System;

using Brarovo.CashServer.Services;
using IxteMex.Api.Licensing;


namespace IxteMex.Api.V4.Editors
{
	internal sealed class SessionContext
	{
		private readonly Brarovo.CashServer.Services.Data.IUser user;

		private readonly LicensableOperations allowedOperations;

		private readonly Brarovo.CashServer.Services.Data.IAuthData authData;

		private readonly CachedEntities cachedEntities = new CachedEntities();

		/// <summary>
		/// Disposing the composite disposes every lock added to it; this class never disposes it
		/// itself.
		/// </summary>
		private readonly System.Reactive.Disposables.CompositeDisposable locksOnEntities = new System.Reactive.Disposables.CompositeDisposable();

		public SessionContext(Brarovo.CashServer.Services.Data.IUser user, LicensableOperations allowedOperations)
		{
			// The null check runs before CreateAuthData, so a null user throws
			// ArgumentNullException instead of reaching the data factory.
			if (user == null)
				throw new ArgumentNullException("user");
			this.user = user;
			this.allowedOperations = allowedOperations;
			// Auth data is created once here and returned unchanged by AuthData.
			authData = ServiceFactory.Instance.DataFactory.CreateAuthData(user);
		}

		public Brarovo.CashServer.Services.Data.IUser User
		{
			get { return user; }
		}

		public Brarovo.CashServer.Services.Data.IAuthData AuthData
		{
			get { return authData; }
		}

		public CachedEntities CachedEntities { get { return cachedEntities; } }

		public System.Reactive.Disposables.CompositeDisposable LocksOnEntities { get { return locksOnEntities; } }

		public LicensableOperations AllowedOperations { get { return allowedOperations; } }
	}
}
