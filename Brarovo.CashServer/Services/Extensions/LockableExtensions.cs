/*
 * Routes locking of lockable objects through the lock service via extension calls, returning
 * holders that pair the lock with its typed target. New locks, token-based locks and silent
 * variants are all forwarded to the service taken from the service factory. The typed holder
 * delegates success state, the locked-objects token and disposal to the underlying holder. A
 * separate holder type represents a failed lock without calling the service at all.
 */
using System;
using System.Linq;
using Brarovo.Framework.Common;
using Brarovo.CashServer.Services.Data.LockInfo;

namespace Brarovo.CashServer.Services.Extensions
{
  /// <summary>Методы расширения для работы с LockService</summary>
  public static class LockableExtensions
  {
    /// <summary>
    /// Represents a lock that was never obtained: IsSuccessLock is false and Dispose does nothing.
    /// Reading LockedObjects or Target throws, so callers must check IsSuccessLock first.
    /// </summary>
    private sealed class FailedLockHolder<T> : ILockHolder<T>
      where T : class
    {
      #region ILockHolder<T> Members

      public void Dispose()
      {
      }

      public bool IsSuccessLock
      {
        get
        {
          return false;
        }
      }

      public ILockedObjectsToken LockedObjects
      {
        get
        {
          throw new InvalidOperationException();
        }
      }
      
      public T Target
      {
        get
        {
          throw new InvalidOperationException();
        }
      }
      #endregion
    }

    /// <summary>
    /// Adds a typed Target to an untyped holder. The constructor rejects null for either argument,
    /// so WrapWith with a null entity throws ArgumentNullException.
    /// </summary>
    private sealed class LockHolder<T> : ILockHolder<T>
      where T : class
    {
      private readonly ILockHolder baseLockHolder;

      public LockHolder(T target, ILockHolder lockHolder)
      {
        if (target == null)
          throw new ArgumentNullException("target");

        if (lockHolder == null)
          throw new ArgumentNullException("lockHolder");

        Target = target;
        baseLockHolder = lockHolder;
      }

      public T Target { get; }

      #region ILockHolder<T> Members

      public bool IsSuccessLock
      {
        get
        {
          return baseLockHolder.IsSuccessLock;
        }
      }

      public ILockedObjectsToken LockedObjects
      {
        get
        {
          return baseLockHolder.LockedObjects;
        }
      }

      /// <summary>
      /// Disposing the typed wrapper disposes the wrapped holder, so a using block on the wrapper
      /// covers the underlying lock.
      /// </summary>
      public void Dispose()
      {
        baseLockHolder.Dispose();
      }

      #endregion
    }
    
    /// <summary>
    /// The service is resolved from the factory on every access, not cached.
    /// </summary>
    private static ILockService LockService => ServiceFactory.Instance.Locks;

    public static ILockHolder<T> GetFailedLock<T>() where T : class
    {
      return new FailedLockHolder<T>();
    }

    /// <summary>
    /// The argument is ignored; it only lets the compiler infer T from the object.
    /// </summary>
    public static ILockHolder<T> GetFailedLock<T>(this T lockingObject) where T : class, ILockable
    {
      return new FailedLockHolder<T>();
    }

    /// <summary>
    /// The wrapper is created whatever the service returns, and IsSuccessLock reports the service's
    /// result.
    /// </summary>
    public static ILockHolder<T> GetNewLock<T>(this T lockableObject) where T : class, ILockable
    {
      return new LockHolder<T>(lockableObject, LockService.GetNewLock(lockableObject));
    }

    /// <summary>
    /// The multi-object form returns an untyped holder, since there is no single target to expose.
    /// </summary>
    public static ILockHolder GetNewLock<T>(params T[] lockableObjects) where T : class, ILockable
    {
      return LockService.GetNewLock(lockableObjects);
    }

    public static ILockHolder GetLock<T>(this System.Collections.Generic.IEnumerable<T> lockableObjects, ILockedObjectsToken token) where T : class, ILockable
    {
      return LockService.GetLock(token, lockableObjects.ToArray());
    }

    /// <summary>
    /// showErrorMessage defaults to true, and GetLockSilent makes the same call with false.
    /// </summary>
    public static ILockHolder<T> GetLock<T>(this T lockableObject, ILockedObjectsToken token, bool showErrorMessage = true) where T : class, ILockable
    {
      return new LockHolder<T>(lockableObject, LockService.GetLock(token, showErrorMessage, new[] { lockableObject }));
    }

    public static ILockHolder<T> GetLockSilent<T>(this T lockableObject, ILockedObjectsToken token) where T : class, ILockable
    {
      return GetLock(lockableObject, token, false);
    }

    public static ILockHolder<T> GetNewLockSilent<T>(this T lockableObject) where T : class, ILockable
    {
      return new LockHolder<T>(lockableObject, LockService.GetNewLockSilent(lockableObject));
    }

    /// <summary>
    /// The collection is passed straight to the service, and the result stays untyped.
    /// </summary>
    public static ILockHolder GetNewLockSilent<T>(this System.Collections.Generic.IReadOnlyCollection<T> lockableObjects) where T : class, ILockable
    {
      return LockService.GetNewLockSilent(lockableObjects);
    }

    public static ILockHolder<TEntity> WrapWith<TEntity>(this ILockHolder lockHolder, TEntity entity)
      where TEntity : class
    {
      return new LockHolder<TEntity>(entity, lockHolder);
    }
  }
}
