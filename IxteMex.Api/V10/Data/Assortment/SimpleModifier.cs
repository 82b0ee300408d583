/*
 * Describes a single-product modifier with integer amount limits, a default amount, a free amount,
 * a menu index and a flag for independence from the parent amount. It has no Id. GetObjectData
 * writes its seven properties under their names, and the private constructor reads the same seven
 * keys, so the two lists must change together.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.V10.Data.Assortment {
	[Serializable]
	internal sealed class SimpleModifier : ISimpleModifier, ISerializable
	{
		public bool AmountIndependentOfParentAmount { get; set; }

		public IProduct Product { get; set; }

		public int MinimumAmount { get; set; }

		public int MaximumAmount { get; set; }

		public int DefaultAmount { get; set; }

		public int FreeOfChargeAmount { get; set; }

		public int MenuIndex { get; set; }

		public SimpleModifier() {
		}

		private SimpleModifier(SerializationInfo info, StreamingContext context)
		{
			AmountIndependentOfParentAmount = (bool)info.GetValue("AmountIndependentOfParentAmount", typeof(bool));
			this.Product = (IProduct)info.GetValue("Product", typeof(IProduct));
			MinimumAmount = (int)info.GetValue("MinimumAmount", typeof(int));
			MaximumAmount = (int)info.GetValue("MaximumAmount", typeof(int));
			DefaultAmount = (int)info.GetValue("DefaultAmount", typeof(int));
			FreeOfChargeAmount = (int)info.GetValue("FreeOfChargeAmount", typeof(int));
			MenuIndex = (int)info.GetValue("MenuIndex", typeof(int));
		}

		/// <summary>
		/// The write order here differs from ChildModifier's but does not matter, because
		/// SerializationInfo looks values up by name. The LinkDemand limits direct callers to those
		/// holding serialization formatter permission.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");
			info.AddValue("AmountIndependentOfParentAmount", AmountIndependentOfParentAmount);
			info.AddValue("Product", this.Product);
			info.AddValue("MinimumAmount", MinimumAmount);
			info.AddValue("MaximumAmount", MaximumAmount);
			info.AddValue("DefaultAmount", DefaultAmount);
			info.AddValue("FreeOfChargeAmount", FreeOfChargeAmount);
			info.AddValue("MenuIndex", MenuIndex);
		}
	}
}
