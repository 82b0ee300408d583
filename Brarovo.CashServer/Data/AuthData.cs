/*
 * Pairs an authenticated user with the optional card used to log in, compares such pairs by value,
 * and converts them to the Brarovo.Data form.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data
{
	public sealed class AuthData : IRmsCompatible<Brarovo.Data.AuthData>, IAuthData, IEquatable<AuthData>
	{
		[DefaultType(typeof(User))]
		private readonly IUser user;
		private readonly Card card;

		public IUser User
		{
			get { return user; }
		}
		public Card Card
		{
			get { return card; }
		}
		public string InfoText
		{
			// For a user named Admin this gives "Admin (no card)" when there is no card, and
			// "Admin (Crd**" followed by the card's SlipText and ")" when there is one.
			get { return Card == null ? $"{User.Name} (no card)" : $"{User.Name} (Crd**{Card.SlipText})"; }
		}

		private AuthData()
		{
		}

		public AuthData(IUser user, Card card)
		{
			if(user == null)
			{
				throw new ArgumentNullException("user");
			}
			this.user = user;
			this.card = card;
		}

		Brarovo.Data.AuthData IRmsCompatible<Brarovo.Data.AuthData>.ConvertTo()
		{
			// The cast requires User to be the concrete User class, so any other IUser
			// implementation throws InvalidCastException here.
			return new Brarovo.Data.AuthData(((User)User).NullSafeConvertTo<Brarovo.Data.User>(), Card);
		}

		#region Equality members

		public bool Equals(AuthData obj)
		{
			if(ReferenceEquals(null, obj))
			{
				return false;
			}
			if(ReferenceEquals(this, obj))
			{
				return true;
			}
			return Equals(obj.user, user) && Equals(obj.card, card);
		}

		public override bool Equals(object obj)
		{
			if(ReferenceEquals(null, obj))
			{
				return false;
			}
			if(ReferenceEquals(this, obj))
			{
				return true;
			}
			if(obj.GetType() != typeof(AuthData))
			{
				return false;
			}
			return Equals((AuthData) obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// Combines the same two fields that Equals compares, treating null as 0. Unchecked
				// lets the multiplication by 397 wrap on overflow instead of throwing.
				return ((user != null ? user.GetHashCode() : 0) * 397) ^ (card != null ? card.GetHashCode() : 0);
			}
		}

		public static bool operator ==(AuthData left, AuthData right)
		{
			return Equals(left, right);
		}

		public static bool operator !=(AuthData left, AuthData right)
		{
			return !Equals(left, right);
		}

		#endregion
	}
}
