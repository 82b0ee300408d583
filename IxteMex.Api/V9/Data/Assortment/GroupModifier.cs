/*
 * Describes a group modifier: a product group, its list of child modifiers, amount limits and a
 * menu position, all serialized by key through ISerializable. The Items list is written as one
 * value, so its runtime list type and every IChildModifier inside it must be serializable for
 * GetObjectData to succeed.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.V9.Data.Assortment
{
	[Serializable]
	sealed class GroupModifier : IGroupModifier, ISerializable
	{
		public GroupModifier()
		{
		}

		public IProductGroup ProductGroup { get; set; }

		/// <summary>
		/// Only code in this assembly can replace the list; outside callers can read it but cannot
		/// swap it.
		/// </summary>
		public IReadOnlyList<IChildModifier> Items { get; internal set; }

		public int MinimumAmount { get; set; }

		public int MaximumAmount { get; set; }

		public int FreeOfChargeAmount { get; set; }

		public int MenuIndex { get; set; }

		GroupModifier(SerializationInfo info, StreamingContext context)
		{
			ProductGroup = (IProductGroup) info.GetValue("ProductGroup", typeof (IProductGroup));
			// Items comes back as whatever list type was stored, or as null if null was written.
			Items = (IReadOnlyList<IChildModifier>) info.GetValue("Items", typeof (IReadOnlyList<IChildModifier>));
			MinimumAmount = (int) info.GetValue("MinimumAmount", typeof (Int32));
			MaximumAmount = (int) info.GetValue("MaximumAmount", typeof (Int32));
			FreeOfChargeAmount = (int) info.GetValue("FreeOfChargeAmount", typeof (Int32));
			MenuIndex = (int) info.GetValue("MenuIndex", typeof (Int32));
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
			info.AddValue("FreeOfChargeAmount", FreeOfChargeAmount);
			info.AddValue("MenuIndex", MenuIndex);
		}
	}
}
