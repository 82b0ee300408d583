/*
 * Groups child modifiers under one product group with an overall minimum and maximum amount. It
 * serializes the group, its item list and both bounds as four named entries.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.Orders;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;

using JetBrains.Annotations;

using IxteMex.Api.V5.Data.Assortment;
using IxteMexApiV5::IxteMex.Api.V5.Data.Assortment;

namespace IxteMex.Api.V5.Data.Orders
{
	[UsedImplicitly]
	[Serializable]
	internal sealed class FixedGroupModifier : IFixedGroupModifier, ISerializable
	{
		public FixedGroupModifier() {}

		public IProductGroup ProductGroup { get; set; }
		/// <summary>
		/// The setter is internal, so code outside this assembly can read the list but cannot
		/// replace it.
		/// </summary>
		public IReadOnlyList<IFixedChildModifier> Items { get; internal set; }
		public int MinimumAmount { get; set; }
		public int MaximumAmount { get; set; }

		private FixedGroupModifier(SerializationInfo info, StreamingContext context)
		{
			ProductGroup = (IProductGroup)info.GetValue("ProductGroup", typeof(IProductGroup));
			// The whole list is stored as a single object entry. The formatter rebuilds it with
			// the concrete list type that was written, and the cast only checks that type against
			// IReadOnlyList.
			Items = (IReadOnlyList<IFixedChildModifier>)info.GetValue("Items", typeof(IReadOnlyList<IFixedChildModifier>));
			MinimumAmount = (int)info.GetValue("MinimumAmount", typeof(int));
			MaximumAmount = (int)info.GetValue("MaximumAmount", typeof(int));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("ProductGroup", ProductGroup);
			info.AddValue("Items", Items);
			info.AddValue("MinimumAmount", MinimumAmount);
			info.AddValue("MaximumAmount", MaximumAmount);
		}
	}
}
