/*
 * Groups child modifiers under a product group, with amount limits and a menu position, and
 * serializes that state by hand. The whole Items list is stored as one value under the key Items.
 * The child modifiers are serialized along with it and come back as whatever list object was
 * written.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.V10.Data.Assortment {
	[Serializable]
	internal sealed class GroupModifier : IGroupModifier, ISerializable
	{
		public IProductGroup ProductGroup { get; set; }

		/// <summary>
		/// Only code in this assembly or the deserialization constructor can replace the list,
		/// because its setter is internal. It stays null if it is never assigned.
		/// </summary>
		public IReadOnlyList<IChildModifier> Items { get; internal set; }

		public int MinimumAmount { get; set; }

		public int MaximumAmount { get; set; }

		public int FreeOfChargeAmount { get; set; }

		public int MenuIndex { get; set; }

		public GroupModifier() {
		}

		private GroupModifier(SerializationInfo info, StreamingContext context)
		{
			this.ProductGroup = (IProductGroup)info.GetValue("ProductGroup", typeof(IProductGroup));
			Items = (IReadOnlyList<IChildModifier>)info.GetValue("Items", typeof(IReadOnlyList<IChildModifier>));
			MinimumAmount = (int)info.GetValue("MinimumAmount", typeof(int));
			MaximumAmount = (int)info.GetValue("MaximumAmount", typeof(int));
			FreeOfChargeAmount = (int)info.GetValue("FreeOfChargeAmount", typeof(int));
			MenuIndex = (int)info.GetValue("MenuIndex", typeof(int));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");
			info.AddValue("ProductGroup", this.ProductGroup);
			info.AddValue("Items", Items);
			info.AddValue("MinimumAmount", MinimumAmount);
			info.AddValue("MaximumAmount", MaximumAmount);
			info.AddValue("FreeOfChargeAmount", FreeOfChargeAmount);
			info.AddValue("MenuIndex", MenuIndex);
		}
	}
}
