/*
 * Describes a modifier tied directly to a product: minimum, maximum, default and free-of-charge
 * amounts, a menu index and the AmountIndependentOfParentAmount flag. All of these are
 * round-tripped through key-based custom serialization. Unlike ChildModifier it carries MenuIndex
 * and has no HideIfDefaultAmount, so the two types store different sets of keys.
 */
extern alias IxteMexApiV9;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.V9.Data.Assortment
{
	[Serializable]
	sealed class SimpleModifier : ISimpleModifier, ISerializable
	{
		public SimpleModifier()
		{
		}

		public bool AmountIndependentOfParentAmount { get; set; }

		public IProduct Product { get; set; }

		public int MinimumAmount { get; set; }

		public int MaximumAmount { get; set; }

		public int DefaultAmount { get; set; }

		public int FreeOfChargeAmount { get; set; }

		public int MenuIndex { get; set; }

		/// <summary>
		/// Each int is unboxed from the stored value. A missing key makes GetValue throw
		/// SerializationException, so a new property must also be written in GetObjectData, and
		/// data saved without that key will fail to load.
		/// </summary>
		SimpleModifier(SerializationInfo info, StreamingContext context)
		{
			AmountIndependentOfParentAmount = (bool) info.GetValue("AmountIndependentOfParentAmount", typeof (Boolean));
			Product = (IProduct) info.GetValue("Product", typeof (IProduct));
			MinimumAmount = (int) info.GetValue("MinimumAmount", typeof (Int32));
			MaximumAmount = (int) info.GetValue("MaximumAmount", typeof (Int32));
			DefaultAmount = (int) info.GetValue("DefaultAmount", typeof (Int32));
			FreeOfChargeAmount = (int) info.GetValue("FreeOfChargeAmount", typeof (Int32));
			MenuIndex = (int) info.GetValue("MenuIndex", typeof (Int32));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");
			info.AddValue("AmountIndependentOfParentAmount", AmountIndependentOfParentAmount);
			info.AddValue("Product", Product);
			info.AddValue("MinimumAmount", MinimumAmount);
			info.AddValue("MaximumAmount", MaximumAmount);
			info.AddValue("DefaultAmount", DefaultAmount);
			info.AddValue("FreeOfChargeAmount", FreeOfChargeAmount);
			info.AddValue("MenuIndex", MenuIndex);
		}
	}
}
