/*
 * Holds the coupon and discount state carried with an order in two serializable data classes, each
 * of which writes its properties under named keys and reads them back under the same keys. The
 * order class nests a coupon object and also keeps applied manual condition IDs and a map of
 * dynamic discount amounts. Its GetObjectData adds these as whole objects, so each is serialized
 * through its own type. A key renamed on only one side breaks the round trip.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMex.Api.Exceptions;
using IxteMexApiV8::IxteMex.Api.Exceptions;

namespace IxteMex.Api.V8.Data.Orders
{
	[Serializable]
	internal sealed class BraratroCard51CouponInfo : IBraratroCard51CouponInfo
	{
		public BraratroCard51CouponInfo() {}

		public string Series { get; set; }

		public string Number { get; set; }

		public bool Applied { get; set; }

		#region ISerializable Members

		private BraratroCard51CouponInfo(SerializationInfo info, StreamingContext context)
		{
			Series = (string)info.GetValue("Series", typeof(string));
			Number = (string)info.GetValue("Number", typeof(string));
			// The value is unboxed with a cast, so a stored null here throws instead of becoming
			// false.
			Applied = (bool)info.GetValue("Applied", typeof(bool));
		}

		[System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Flags=System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}
			info.AddValue("Series", Series);
			info.AddValue("Number", Number);
			info.AddValue("Applied", Applied);
		}

		#endregion
	}

	[Serializable]
	internal sealed class BraratroCard51OrderInfo : IBraratroCard51OrderInfo
	{
		public BraratroCard51OrderInfo() {}

		public IBraratroCard51CouponInfo Coupon { get; set; }

		/// <summary>
		/// Only code in this assembly can replace the list; other callers can only read it.
		/// </summary>
		public IReadOnlyList<Guid> AppliedManualConditions { get;  internal set; }

		public bool HasFixedDiscounts { get; set; }

		public Dictionary<Guid, decimal> DynamicDiscounts { get; set; }

		#region ISerializable Members

		private BraratroCard51OrderInfo(SerializationInfo info, StreamingContext context)
		{
            Coupon = (IBraratroCard51CouponInfo) info.GetValue("Coupon", typeof(IBraratroCard51CouponInfo));
		    // The stored object's runtime type must implement IReadOnlyList<Guid>, or this cast
		    // throws.
		    AppliedManualConditions = (IReadOnlyList<Guid>) info.GetValue("AppliedManualConditions", typeof(IReadOnlyList<Guid>));
		    HasFixedDiscounts = (bool) info.GetValue("HasFixedDiscounts", typeof(bool));
		    DynamicDiscounts = (Dictionary<Guid, decimal>) info.GetValue("DynamicDiscounts", typeof(Dictionary<Guid, decimal>));
		}

		[System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Flags=System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}
			// The coupon is stored as an object, so its own GetObjectData or default serialization
			// decides what is written.
			info.AddValue("Coupon", Coupon);
			info.AddValue("AppliedManualConditions", AppliedManualConditions);
			info.AddValue("HasFixedDiscounts", HasFixedDiscounts);
			info.AddValue("DynamicDiscounts", DynamicDiscounts);
		}

		#endregion
	}
}
