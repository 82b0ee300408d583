/*
 * Holds one discount applied to an order, with its total and its split per order item, and
 * serializes itself by hand. GetObjectData writes four named values and the private constructor
 * reads the same four names back, so the two must change together.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V10Preview1.Data.Orders
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	[Serializable]
	sealed class AppliedDiscountItem : IAppliedDiscountItem, ISerializable
	{
		public AppliedDiscountItem()
		{
		}

		public IDiscountItem Discount { get; set; }

		public decimal DiscountSum { get; set; }

		/// <summary>
		/// Keyed by order item Guid. Nothing here checks that the values add up to DiscountSum.
		/// </summary>
		public IReadOnlyDictionary<Guid, decimal> DiscountSumByOrderItemId { get; set; }

		public bool IsRounding { get; set; }

		/// <summary>
		/// The formatter calls this on deserialization. Each Get call throws SerializationException
		/// if its key is missing, so data lacking any of the four names cannot be loaded.
		/// </summary>
		private AppliedDiscountItem(SerializationInfo info, StreamingContext context)
		{
			Discount = (IDiscountItem)info.GetValue("Discount", typeof(IDiscountItem));
			DiscountSum = info.GetDecimal("DiscountSum");
			DiscountSumByOrderItemId = (IReadOnlyDictionary<Guid, decimal>)info.GetValue("DiscountSumByOrderItemId", typeof(IReadOnlyDictionary<Guid, decimal>));
			IsRounding = info.GetBoolean("IsRounding");
		}

		/// <summary>
		/// The LinkDemand asks the immediate caller for the serialization formatter permission
		/// under code access security.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException(nameof(info));

			info.AddValue("Discount", Discount);
			info.AddValue("DiscountSum", DiscountSum);
			info.AddValue("DiscountSumByOrderItemId", DiscountSumByOrderItemId);
			info.AddValue("IsRounding", IsRounding);
		}
	}
}
