/*
 * Pairs a user with a cash register as a value object: equality requires the same exact type and
 * equal user and register, and the hash combines both.
 */
using System;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services
{
	public sealed class UserAndCashRegister
	{
		private readonly IUser user;
		private readonly ICashRegister cashRegister;

		/// <summary>
		/// This constructor leaves both fields null, which is why the hash code below checks each
		/// field for null.
		/// </summary>
		private UserAndCashRegister()
		{
		}

		public UserAndCashRegister(IUser user, ICashRegister cashRegister)
		{
			if(user == null)
				throw new ArgumentNullException("user");
			if(cashRegister == null)
				throw new ArgumentNullException("cashRegister");

			this.user = user;
			this.cashRegister = cashRegister;
		}

		public IUser User
		{
			get { return user; }
		}

		public ICashRegister CashRegister
		{
			get { return cashRegister; }
		}

		public override bool Equals(object obj)
		{
			if(ReferenceEquals(null, obj))
				return false;
			if(ReferenceEquals(this, obj))
				return true;
			if(obj.GetType() != GetType())
				return false;
			return Equals((UserAndCashRegister) obj);
		}

		private bool Equals(UserAndCashRegister other)
		{
			// Uses static object.Equals, so each pair is compared with the member's own Equals and
			// two null members count as equal.
			return Equals(user, other.user) && Equals(cashRegister, other.cashRegister);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// Multiplies the user's hash by 397 before XOR with the register's hash, so
				// swapped hash values do not cancel out; unchecked lets the product wrap on
				// overflow instead of throwing.
				return ((user != null ? user.GetHashCode() : 0)*397) ^ (cashRegister != null ? cashRegister.GetHashCode() : 0);
			}
		}
	}
}
