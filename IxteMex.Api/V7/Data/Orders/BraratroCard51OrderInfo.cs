/*
 * Carries a coupon code, a list of manual-condition ids, a fixed-discount flag and a
 * Guid-to-decimal discount map through .NET runtime serialization. GetObjectData writes each value
 * under a string key, and the private constructor reads the same keys back. The two key sets must
 * stay identical, because SerializationInfo.GetValue throws SerializationException for a key that
 * was never written.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV7::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V7.Data.Orders
{
	[Serializable]
	internal sealed class BraratroCard51OrderInfo : IBraratroCard51OrderInfo, ISerializable
	{
		public BraratroCard51OrderInfo()
		{
		}

		public String Coupon { get; set; }

		/// <summary>
		/// The setter is internal, so only code in this assembly can replace the list.
		/// </summary>
		public IReadOnlyList<Guid> AppliedManualConditions { get; internal set; }

		public Boolean HasFixedDiscounts { get; set; }

		public Dictionary<Guid, decimal> DynamicDiscounts { get; set; }

		private BraratroCard51OrderInfo(SerializationInfo info, StreamingContext context)
		{
			Coupon = (String) info.GetValue("Coupon", typeof(String));
			AppliedManualConditions = (IReadOnlyList<Guid>) info.GetValue("AppliedManualConditions", typeof(IReadOnlyList<Guid>));
			HasFixedDiscounts = (Boolean) info.GetValue("HasFixedDiscounts", typeof(Boolean));
			// A Dictionary read back by a formatter gets its entries only in a later
			// deserialization callback, so code added to this constructor must not read from it.
			DynamicDiscounts = (Dictionary<Guid, decimal>) info.GetValue("DynamicDiscounts", typeof(Dictionary<Guid, decimal>));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException(nameof(info));
			}
			info.AddValue("Coupon", Coupon);
			info.AddValue("AppliedManualConditions", AppliedManualConditions);
			info.AddValue("HasFixedDiscounts", HasFixedDiscounts);
			info.AddValue("DynamicDiscounts", DynamicDiscounts);
		}
	}
}
