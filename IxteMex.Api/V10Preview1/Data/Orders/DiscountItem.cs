/*
 * Describes a discount attached to an order: its type, a flag and a linked payment item.
 * GetObjectData stores these three values by name, and the private constructor restores them from
 * the same keys.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Brarovo.Data;
using Brarovo.Framework;

using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;

namespace IxteMex.Api.V10Preview1.Data.Orders
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	[Serializable]
	sealed class DiscountItem : IDiscountItem, ISerializable
	{
		public DiscountItem()
		{
		}

		public IDiscountType DiscountType { get; set; }

		public bool IsSelectivelyApplied { get; set; }

		public IPaymentItem DiscountPaymentItem { get; set; }

		/// <summary>
		/// Only deserialization reaches this constructor. The reference values are read with
		/// GetValue and then cast, so a stored object that does not implement the expected
		/// interface fails with an exception.
		/// </summary>
		private DiscountItem(SerializationInfo info, StreamingContext context)
		{
			DiscountType = (IDiscountType)info.GetValue("DiscountType", typeof(IDiscountType));
			IsSelectivelyApplied = info.GetBoolean("IsSelectivelyApplied");
			DiscountPaymentItem = (IPaymentItem)info.GetValue("DiscountPaymentItem", typeof(IPaymentItem));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// A null info is rejected before any value is added.
			if (info == null)
				throw new ArgumentNullException(nameof(info));

			info.AddValue("DiscountType", DiscountType);
			info.AddValue("IsSelectivelyApplied", IsSelectivelyApplied);
			info.AddValue("DiscountPaymentItem", DiscountPaymentItem);
		}
	}
}
