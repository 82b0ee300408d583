/*
 * Carries coupon and order-level discount data in two property bags that the runtime's
 * serialization formatters can write and rebuild. In each class, GetObjectData stores every
 * property under a fixed string key, and a private constructor reads the same keys back. The key
 * strings in the two methods must stay identical. The order info holds its coupons as a list of
 * the coupon interface, so each element is serialized by its own runtime type; for a
 * BraratroCard51CouponInfo element that means its GetObjectData.
 */
extern alias IxteMexApiV10Preview1;
namespace IxteMex.Api.V10Preview1.Data.Orders
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
	using System;
	using System.Collections.Generic;
	using System.Runtime.Serialization;
	using System.Security;
	using System.Security.Permissions;
		
	[Serializable]
	internal sealed class BraratroCard51CouponInfo : IBraratroCard51CouponInfo, ISerializable
	{
		public BraratroCard51CouponInfo() { }

		public string Series { get; set; }
		public string Number { get; set; }
		public bool Applied { get; set; }

		/// <summary>
		/// Private, so formatters reach it through reflection. GetValue throws if a key is absent,
		/// so a stream written without, for example, "Applied" cannot be read here.
		/// </summary>
		private BraratroCard51CouponInfo(SerializationInfo info, StreamingContext context)
		{
			Series = (string)info.GetValue("Series", typeof(string));
			Number = (string)info.GetValue("Number", typeof(string));
			Applied = (bool)info.GetValue("Applied", typeof(bool));
		}

		/// <summary>
		/// LinkDemand makes the immediate caller hold the SerializationFormatter permission under
		/// code access security, so only trusted formatter code can link to this method.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The check runs before any AddValue, so a null info fails with nothing written.
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("Series", Series);
			info.AddValue("Number", Number);
			info.AddValue("Applied", Applied);
		}
	}
		
	[Serializable]
	internal sealed class BraratroCard51OrderInfo : IBraratroCard51OrderInfo, ISerializable
	{
		public BraratroCard51OrderInfo() { }

		/// <summary>
		/// With internal set, only code in this assembly, such as the deserialization constructor,
		/// can replace these lists. Interface callers only read them.
		/// </summary>
		public IReadOnlyList<IBraratroCard51CouponInfo> Coupons { get; internal set; }
		public IReadOnlyList<Guid> AppliedManualConditions { get; internal set; }
		public bool HasFixedDiscounts { get; set; }
		public Dictionary<Guid, decimal> DynamicDiscounts { get; set; }

		/// <summary>
		/// Values come back by key name, not by position, so the order of the reads below need not
		/// match the order of the writes in GetObjectData.
		/// </summary>
		private BraratroCard51OrderInfo(SerializationInfo info, StreamingContext context)
		{
			Coupons = (IReadOnlyList<IBraratroCard51CouponInfo>)info.GetValue("Coupons", typeof(IReadOnlyList<IBraratroCard51CouponInfo>));
			AppliedManualConditions = (IReadOnlyList<Guid>)info.GetValue("AppliedManualConditions", typeof(IReadOnlyList<Guid>));
			HasFixedDiscounts = (bool)info.GetValue("HasFixedDiscounts", typeof(bool));
			DynamicDiscounts = (Dictionary<Guid, decimal>)info.GetValue("DynamicDiscounts", typeof(Dictionary<Guid, decimal>));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("Coupons", Coupons);
			info.AddValue("AppliedManualConditions", AppliedManualConditions);
			info.AddValue("HasFixedDiscounts", HasFixedDiscounts);
			info.AddValue("DynamicDiscounts", DynamicDiscounts);
		}
	}
}
