/*
 * Holds a modifier group (its product group, a list of child modifiers, amount limits and a menu
 * index) and round-trips it through runtime serialization with GetObjectData and a private keyed
 * constructor. Items is stored as a single value, so each element must itself be serializable, as
 * ChildModifier is, for the list to survive.
 */
extern alias IxteMexApiV7;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Collections.Generic;

using JetBrains.Annotations;

using IxteMexApiV7::IxteMex.Api.Data.Assortment;
using IxteMexApiV7::IxteMex.Api.Exceptions;

// ReSharper disable once CheckNamespace
namespace IxteMex.Api.V7.Data.Assortment
{
	[Serializable]
	internal sealed class GroupModifier : IGroupModifier, ISerializable
	{
		public GroupModifier()
		{
		}

		[NotNull]
		public IProductGroup ProductGroup { get; set; }

		/// <summary>
		/// The setter is internal, so only code in this assembly can replace the list; outside
		/// callers can only read it.
		/// </summary>
		[NotNull]
		public IReadOnlyList<IChildModifier> Items { get; internal set; }

		[UsedImplicitly]
		public int MinimumAmount { get; set; }

		[UsedImplicitly]
		public int MaximumAmount { get; set; }

		[UsedImplicitly]
		public int FreeOfChargeAmount { get; set; }

		[UsedImplicitly]
		public int MenuIndex { get; set; }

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

		private GroupModifier(SerializationInfo info, StreamingContext context)
		{
			ProductGroup = (IProductGroup)info.GetValue("ProductGroup", typeof(IProductGroup));
			// The cast succeeds only if the stored list object implements
			// IReadOnlyList<IChildModifier>; a List<IChildModifier> or an IChildModifier array
			// both do.
			Items = (IReadOnlyList<IChildModifier>)info.GetValue("Items", typeof(IReadOnlyList<IChildModifier>));
			MinimumAmount = (int)info.GetValue("MinimumAmount", typeof(int));
			MaximumAmount = (int)info.GetValue("MaximumAmount", typeof(int));
			FreeOfChargeAmount = (int)info.GetValue("FreeOfChargeAmount", typeof(int));
			MenuIndex = (int)info.GetValue("MenuIndex", typeof(int));
		}
	}
}
