/*
 * Holds the amount limits for one product offered as a child modifier: default, minimum, maximum
 * and free-of-charge counts, plus two flags. Its state is serialized as seven named entries, which
 * GetObjectData writes and the private constructor reads back key for key. Adding a property
 * therefore means adding it in both places.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.Orders;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using JetBrains.Annotations;

using IxteMex.Api.V5.Data.Assortment;
using IxteMexApiV5::IxteMex.Api.V5.Data.Assortment;

namespace IxteMex.Api.V5.Data.Orders
{
	[UsedImplicitly]
	[Serializable]
	internal sealed class FixedChildModifier : IFixedChildModifier, ISerializable
	{
		public FixedChildModifier() {}

		public IProduct Product { get; set; }
		public int DefaultAmount { get; set; }
		public bool HideIfDefaultAmount { get; set; }
		public int MinimumAmount { get; set; }
		public int MaximumAmount { get; set; }
		public int FreeOfChargeAmount { get; set; }
		public bool AmountIndependentOfParentAmount { get; set; }

		/// <summary>
		/// Entries are fetched by name, not by position, so the read order here need not match the
		/// write order. Renaming a key makes GetValue throw for data written under the old name.
		/// </summary>
		private FixedChildModifier(SerializationInfo info, StreamingContext context)
		{
			Product = (IProduct)info.GetValue("Product", typeof(IProduct));
			DefaultAmount = (int)info.GetValue("DefaultAmount", typeof(int));
			HideIfDefaultAmount = (bool)info.GetValue("HideIfDefaultAmount", typeof(bool));
			MinimumAmount = (int)info.GetValue("MinimumAmount", typeof(int));
			MaximumAmount = (int)info.GetValue("MaximumAmount", typeof(int));
			FreeOfChargeAmount = (int)info.GetValue("FreeOfChargeAmount", typeof(int));
			AmountIndependentOfParentAmount = (bool)info.GetValue("AmountIndependentOfParentAmount", typeof(bool));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// A null info is rejected up front, so none of the AddValue calls below run without a
			// bag to write into.
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("Product", Product);
			info.AddValue("DefaultAmount", DefaultAmount);
			info.AddValue("HideIfDefaultAmount", HideIfDefaultAmount);
			info.AddValue("MinimumAmount", MinimumAmount);
			info.AddValue("MaximumAmount", MaximumAmount);
			info.AddValue("FreeOfChargeAmount", FreeOfChargeAmount);
			info.AddValue("AmountIndependentOfParentAmount", AmountIndependentOfParentAmount);
		}
	}
}
