using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Extensions
{
	/// <summary>
	/// Extension methods for <see cref="ILockedObjectsToken"/> and related entities.
	/// </summary>
	public static class LockedObjectsTokenExtensions
	{
		/// <summary>
		/// Gets the empty token.
		/// </summary>
		public static ILockedObjectsToken Empty { get; } = new EmptyLockedObjectsToken();

		/// <summary>
		/// Creates a new token with this token concatenated with specified ones.
		/// </summary>
		/// <param name="token">The current token.</param>
		/// <param name="otherTokens">The tokens to be concatenated with the current token.</param>
		/// <returns>A new token.</returns>
		public static ILockedObjectsToken Concat(
			this ILockedObjectsToken token,
			params ILockedObjectsToken[] otherTokens)
		{
			// Null checks run before any token is combined, so a null argument fails here rather
			// than later inside the composite.
			if (token == null)
				throw new ArgumentNullException(nameof(token));
			if (otherTokens == null)
				throw new ArgumentNullException(nameof(otherTokens));
			// The current token goes first, followed by the others in their given order;
			// duplicates and invalid tokens are dropped by the composite.
			return new CompositeLockedObjectsToken(otherTokens.StartWith(token));
		}

		/// <summary>
		/// Creates a new token with these tokens concatenated with specified ones.
		/// </summary>
		/// <param name="tokens">The tokens to be concatenated.</param>
		/// <returns>A new token.</returns>
		public static ILockedObjectsToken Concat(
			this IEnumerable<ILockedObjectsToken> tokens)
		{
			if (tokens == null)
				throw new ArgumentNullException(nameof(tokens));
			// An empty sequence gives a composite with no tokens, whose IsValid is false and whose
			// CheckLock returns false for every object.
			return new CompositeLockedObjectsToken(tokens);
		}

		/// <summary>
		/// Verify that these objects are locked with this token and throws an exception if at least one isn't locked.
		/// </summary>
		/// <param name="token">The token to verify.</param>
		/// <param name="lockables">The objects to verify.</param>
		public static void VerifyLock(this ILockedObjectsToken token, params ILockable[] lockables)
		{
			// Goes through the collection overload so both overloads share the same null and empty
			// handling.
			VerifyLock(token, (IReadOnlyCollection<ILockable>) lockables);
		}

		/// <summary>
		/// Verify that these objects are locked with this token and throws an exception if at least one isn't locked.
		/// </summary>
		/// <param name="token">The token to verify.</param>
		/// <param name="lockables">The objects to verify.</param>
		public static void VerifyLock(this ILockedObjectsToken token, IReadOnlyCollection<ILockable> lockables)
		{
			if (lockables == null)
				throw new ArgumentNullException(nameof(lockables));
			// An empty collection throws ArgumentException from CheckLock on the shown token
			// types, not InvalidOperationException.
			if (!token.CheckLock(lockables))
				throw new InvalidOperationException();
		}

		/// <summary>
		/// Check these objects are locked with this token and return false if at least one isn't locked.
		/// </summary>
		/// <param name="token">The token to check locking objects.</param>
		/// <param name="lockables">The objects to check.</param>
		public static bool CheckLock(this ILockedObjectsToken token, params ILockable[] lockables)
		{
			 // The array converts to IReadOnlyCollection, so this call goes to the interface
			 // method, not back to this overload.
			 return token.CheckLock(lockables);
		}

		/// <summary>
		/// Every object must be locked by at least one inner token; a single token need not cover
		/// the whole set.
		/// </summary>
		private sealed class CompositeLockedObjectsToken : ILockedObjectsToken
		{
			private readonly ILockedObjectsToken[] tokens;

			public CompositeLockedObjectsToken(IEnumerable<ILockedObjectsToken> tokens)
			{
				// Nested composites are flattened one level at a time, because each already holds
				// a flat array. Invalid tokens are dropped when the composite is built, so later
				// validity changes are not seen here.
				this.tokens = tokens
					.SelectMany(t => t is CompositeLockedObjectsToken c ? c.tokens : t.AsSequence())
					.Where(t => t.IsValid)
					.Distinct()
					.ToArray();
			}

			public bool CheckLock(IReadOnlyCollection<ILockable> lockables)
			{
				if (lockables == null)
					throw new ArgumentNullException(nameof(lockables));
				if (lockables.Count == 0)
					throw new ArgumentException("Lockable entities sequence is empty.", nameof(lockables));
				// Example: with tokens A and B, objects X and Y pass when A locks X and B locks Y.
				return lockables.All(lockable => tokens.Any(t => t.CheckLock(lockable)));
			}

			/// <summary>
			/// Stays false when the array is empty, for example when every input token was invalid.
			/// </summary>
			public bool IsValid => tokens.Any(t => t.IsValid);
		}

		/// <summary>
		/// Shared through the Empty property, so one instance serves every caller.
		/// </summary>
		private sealed class EmptyLockedObjectsToken : ILockedObjectsToken
		{
			public bool CheckLock(IReadOnlyCollection<ILockable> lockables)
			{
				if (lockables == null)
					throw new ArgumentNullException(nameof(lockables));
				if (lockables.Count == 0)
					throw new ArgumentException("Lockable entities sequence is empty.", nameof(lockables));
				// Never reports a lock, but still rejects null and empty input in the same way as
				// the composite.
				return false;
			}

			public bool IsValid => false;
		}
	}
}
