/*
 * Adapts authentication data for print templates: the user is passed through the shared wrap
 * context, the card gets a small wrapper of its own, and the info text is forwarded. Both
 * constructor arguments must be non-null. Equality and hash code defer to the wrapped
 * authentication data, so two wrappers around equal data compare equal.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Wrappers = IxteMex.PrintTemplates.RmsEntityWrappers;

namespace Brarovo.CashServer.Services.RmsEntityRazorWrappers
{
	public sealed class AuthData : Wrappers.IAuthData
	{
		private readonly IAuthData authData;
		private readonly WrapContext context;

		public AuthData(IAuthData authData, WrapContext context)
		{
			if(authData == null)
				throw new ArgumentNullException("authData");
			if(context == null)
				throw new ArgumentNullException("context");

			this.authData = authData;
			this.context = context;
		}

		public Wrappers.IUser User
		{
			// The user is wrapped through the context passed in at construction, not by
			// constructing a new user wrapper here.
			get { return context.WrapOrGetWrapped(authData.User); }
		}

		public Wrappers.ICard Card
		{
			// A new card wrapper is made on every read, so callers comparing cards rely on
			// CardImpl's value equality rather than reference identity; no card gives null.
			get { return authData.Card != null ? new CardImpl(authData.Card) : null; }
		}

		public string InfoText
		{
			get { return authData.InfoText; }
		}

		private bool Equals(AuthData other)
		{
			if(other == null)
				return false;

			if(ReferenceEquals(this, other))
				return true;

			// Two wrappers are equal when their wrapped authentication data is equal; the context
			// is not compared.
			return authData.Equals(other.authData);
		}

		public override bool Equals(object obj)
		{
			if(ReferenceEquals(null, obj))
				return false;
			if(ReferenceEquals(this, obj))
				return true;
			return obj is AuthData && Equals((AuthData) obj);
		}

		public override int GetHashCode()
		{
			return authData.GetHashCode();
		}

		private sealed class CardImpl : Wrappers.ICard
		{
			private readonly Brarovo.Data.Card card;

			internal CardImpl(Brarovo.Data.Card card)
			{
				if(card == null)
					throw new ArgumentNullException("card");

				this.card = card;
			}

			public string SlipText
			{
				get { return card.SlipText; }
			}

			private bool Equals(CardImpl other)
			{
				// Compares the wrapped cards; other is never null here because the public Equals
				// rejects null and other types first.
				return card.Equals(other.card);
			}

			public override bool Equals(object obj)
			{
				if(ReferenceEquals(null, obj))
					return false;
				if(ReferenceEquals(this, obj))
					return true;
				return obj is CardImpl && Equals((CardImpl) obj);
			}

			public override int GetHashCode()
			{
				return card.GetHashCode();
			}
		}
	}
}
