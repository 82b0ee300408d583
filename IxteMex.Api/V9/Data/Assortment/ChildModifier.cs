/*
 * Carries one child modifier entry: a product, its default, minimum, maximum and free-of-charge
 * amounts, and two flags. It round-trips them through custom serialization. GetObjectData writes
 * each property under a string key, and the private constructor reads the same keys back, so the
 * two must name identical keys. A key that is written but never read is ignored. A key that is
 * read but never written makes deserialization throw.
 */
extern alias IxteMexApiV9;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.V9.Data.Assortment
{
	[Serializable]
	sealed class ChildModifier : IChildModifier, ISerializable
	{
		public ChildModifier()
		{
		}

		public bool AmountIndependentOfParentAmount { get; set; }

		public IProduct Product { get; set; }

		public int DefaultAmount { get; set; }

		public bool HideIfDefaultAmount { get; set; }

		public int MinimumAmount { get; set; }

		public int MaximumAmount { get; set; }

		public int FreeOfChargeAmount { get; set; }

		/// <summary>
		/// The formatter calls this constructor, not ordinary callers. Values are looked up by key,
		/// so the order of reads here need not match the order of writes in GetObjectData.
		/// </summary>
		ChildModifier(SerializationInfo info, StreamingContext context)
		{
			AmountIndependentOfParentAmount = (bool) info.GetValue("AmountIndependentOfParentAmount", typeof (Boolean));
			Product = (IProduct) info.GetValue("Product", typeof (IProduct));
			DefaultAmount = (int) info.GetValue("DefaultAmount", typeof (Int32));
			HideIfDefaultAmount = (bool) info.GetValue("HideIfDefaultAmount", typeof (Boolean));
			MinimumAmount = (int) info.GetValue("MinimumAmount", typeof (Int32));
			MaximumAmount = (int) info.GetValue("MaximumAmount", typeof (Int32));
			FreeOfChargeAmount = (int) info.GetValue("FreeOfChargeAmount", typeof (Int32));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");
			info.AddValue("AmountIndependentOfParentAmount", AmountIndependentOfParentAmount);
			info.AddValue("Product", Product);
			info.AddValue("DefaultAmount", DefaultAmount);
			info.AddValue("HideIfDefaultAmount", HideIfDefaultAmount);
			info.AddValue("MinimumAmount", MinimumAmount);
			info.AddValue("MaximumAmount", MaximumAmount);
			info.AddValue("FreeOfChargeAmount", FreeOfChargeAmount);
		}
	}
}
