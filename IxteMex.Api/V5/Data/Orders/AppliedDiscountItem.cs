/*
 * Carries one discount and the sum it took off, and serializes itself through ISerializable, so a
 * formatter writes and reads exactly two named entries: Discount and DiscountSum.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.Orders;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using JetBrains.Annotations;

namespace IxteMex.Api.V5.Data.Orders
{
	[UsedImplicitly]
	[Serializable]
	internal sealed class AppliedDiscountItem : IAppliedDiscountItem, ISerializable
	{
		public AppliedDiscountItem() {}

		public IDiscountItem Discount { get; set; }
		public decimal DiscountSum { get; set; }

		/// <summary>
		/// The formatter calls this constructor during deserialization. Each key must match a name
		/// written in GetObjectData, or GetValue throws.
		/// </summary>
		private AppliedDiscountItem(SerializationInfo info, StreamingContext context)
		{
			Discount = (IDiscountItem)info.GetValue("Discount", typeof(IDiscountItem));
			DiscountSum = (decimal)info.GetValue("DiscountSum", typeof(decimal));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("Discount", Discount);
			info.AddValue("DiscountSum", DiscountSum);
		}
	}
}
