/*
 * Wraps an order guest as an order item info that keeps only the guest's name, read once at
 * construction, and compares instances by that name.
 */
using System;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment
{
	/// <summary>
	/// Guest row that holds only the name, copied at construction.
	/// </summary>
	public sealed class OrderGuestInfo : IOrderItemInfoBase
	{
		public string Name { get; }

		public OrderGuestInfo(IBaseOrderGuest guest)
		{
			if (guest == null)
			{
				throw new ArgumentNullException("guest");
			}
			this.Name = guest.Name;
		}

		public override bool Equals(object obj)
		{
			OrderGuestInfo other = obj as OrderGuestInfo;
			// Ordinal name match only, so two guests with equal names, or both with null names,
			// are equal.
			return other != null && string.Equals(this.Name, other.Name);
		}

		public override int GetHashCode()
		{
			return this.Name == null ? 0 : this.Name.GetHashCode();
		}
	}
}
