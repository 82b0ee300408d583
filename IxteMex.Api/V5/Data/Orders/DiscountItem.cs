/*
 * Describes a discount by its type and whether it is applied selectively, and serializes both as
 * the named entries DiscountType and IsSelectivelyApplied through ISerializable.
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
	internal sealed class DiscountItem : IDiscountItem, ISerializable
	{
		public DiscountItem() {}

		public IDiscountType DiscountType { get; set; }
		public bool IsSelectivelyApplied { get; set; }

		/// <summary>
		/// Only the formatter uses this constructor. The bool is unboxed directly, so a missing
		/// entry throws instead of falling back to false.
		/// </summary>
		private DiscountItem(SerializationInfo info, StreamingContext context)
		{
			DiscountType = (IDiscountType)info.GetValue("DiscountType", typeof(IDiscountType));
			IsSelectivelyApplied = (bool)info.GetValue("IsSelectivelyApplied", typeof(bool));
		}

		/// <summary>
		/// LinkDemand requires the immediate caller to hold SerializationFormatter permission
		/// before it can pull the object's data.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("DiscountType", DiscountType);
			info.AddValue("IsSelectivelyApplied", IsSelectivelyApplied);
		}
	}
}
