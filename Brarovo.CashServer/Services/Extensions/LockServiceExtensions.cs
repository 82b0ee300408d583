using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.LockInfo;

namespace Brarovo.CashServer.Services.Extensions
{
	/// <summary>
	/// Extension methods for <see cref="ILockService"/>.
	/// </summary>
	public static class LockServiceExtensions
	{
		/// <summary>
		/// Gets simple lock for given objects. Throws an exception in case of failure.
		/// </summary>
		/// <param name="lockService">Service to get lock from.</param>
		/// <param name="lockingObjects">Objects to lock.</param>
		/// <returns>Lock holder object.</returns>
		public static ILockHolder GetNewLock(this ILockService lockService, params ILockable[] lockingObjects)
		{
			if (lockService == null)
				throw new ArgumentNullException(nameof(lockService));
			// The empty token means no parent lock. True asks the service to throw on failure,
			// where the silent overloads pass false.
			return lockService.GetLock(LockedObjectsTokenExtensions.Empty, true, lockingObjects);
		}

		/// <summary>
		/// Gets simple lock for given objects. Returns null if lock can't be received.
		/// </summary>
		/// <param name="lockService">Service to get lock from.</param>
		/// <param name="lockingObjects">Objects to lock.</param>
		/// <returns>Lock holder object.</returns>
		public static ILockHolder GetNewLockSilent(this ILockService lockService, params ILockable[] lockingObjects)
		{
			// The cast picks the generic overload with T inferred as ILockable, not this params
			// overload again.
			return lockService.GetNewLockSilent((IReadOnlyCollection<ILockable>) lockingObjects);
		}

		/// <summary>
		/// Gets simple lock for given objects. Returns null if lock can't be received.
		/// </summary>
		/// <param name="lockService">Service to get lock from.</param>
		/// <param name="lockingObjects">Objects to lock.</param>
		/// <returns>Lock holder object.</returns>
		public static ILockHolder GetNewLockSilent<T>(this ILockService lockService, IReadOnlyCollection<T> lockingObjects)
			where T : class, ILockable
		{
			if (lockService == null)
				throw new ArgumentNullException(nameof(lockService));
			// False means failure is reported as a null holder instead of an exception.
			return lockService.GetLock(LockedObjectsTokenExtensions.Empty, false, lockingObjects);
		}

		/// <summary>
		/// Gets a detailed lock for given objects. Throws an exception in case of failure.
		/// </summary>
		/// <param name="lockService">Service to get lock from.</param>
		/// <param name="lockingObjects">Objects to lock.</param>
		/// <returns>Lock holder object.</returns>
		public static IDetailedLockHolder GetDetailedLock<T>(this ILockService lockService, IReadOnlyCollection<T> lockingObjects)
			where T : class, ILockable
		{
			if (lockService == null)
				throw new ArgumentNullException(nameof(lockService));
			// Passes the empty token, so the detailed lock has no parent lock.
			return lockService.GetDetailedLock(LockedObjectsTokenExtensions.Empty, lockingObjects);
		}

		/// <summary>
		/// Gets lock for given objects under a parent lock token. Throws an exception in case of failure.
		/// </summary>
		/// <param name="lockService">Service to get lock from.</param>
		/// <param name="token">Parent lock token.</param>
		/// <param name="lockingObjects">Objects to lock.</param>
		/// <returns>Lock holder object.</returns>
		public static ILockHolder GetLock(this ILockService lockService, ILockedObjectsToken token, params ILockable[] lockingObjects)
		{
			if (lockService == null)
				throw new ArgumentNullException(nameof(lockService));
			// A null token is passed straight on to the service and is not checked here.
			return lockService.GetLock(token, true, lockingObjects);
		}

		/// <summary>
		/// Gets lock for given objects under a parent lock token. Returns null if lock can't be received.
		/// </summary>
		/// <param name="lockService">Service to get lock from.</param>
		/// <param name="token">Parent lock token.</param>
		/// <param name="lockingObjects">Objects to lock.</param>
		/// <returns>Lock holder object.</returns>
		public static ILockHolder GetLockSilent(this ILockService lockService, ILockedObjectsToken token, params ILockable[] lockingObjects)
		{
			if (lockService == null)
				throw new ArgumentNullException(nameof(lockService));
			// Same as GetLock, but returns null instead of throwing when the lock cannot be taken.
			return lockService.GetLock(token, false, lockingObjects);
		}
	}
}
