/*
 * Describes a modifier entry with a product and integer amount limits as a plain serializable
 * object. Unlike the entity types beside it, it has no Id. Its serialized form holds only its
 * seven properties, which GetObjectData writes and the private constructor reads back under
 * identical keys.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.V10.Data.Assortment {
	[Serializable]
	internal sealed class ChildModifier : IChildModifier, ISerializable
	{
		public bool AmountIndependentOfParentAmount { get; set; }

		public IProduct Product { get; set; }

		public int DefaultAmount { get; set; }

		public bool HideIfDefaultAmount { get; set; }

		public int MinimumAmount { get; set; }

		public int MaximumAmount { get; set; }

		public int FreeOfChargeAmount { get; set; }

		/// <summary>
		/// Until the properties are set, every amount stays zero, both flags stay false and Product
		/// stays null.
		/// </summary>
		public ChildModifier() {
		}

		/// <summary>
		/// Product is restored as a reference from the stream. The formatter may supply that object
		/// before its own state is complete, so the constructor only stores it.
		/// </summary>
		private ChildModifier(SerializationInfo info, StreamingContext context)
		{
			AmountIndependentOfParentAmount = (bool)info.GetValue("AmountIndependentOfParentAmount", typeof(bool));
			this.Product = (IProduct)info.GetValue("Product", typeof(IProduct));
			DefaultAmount = (int)info.GetValue("DefaultAmount", typeof(int));
			HideIfDefaultAmount = (bool)info.GetValue("HideIfDefaultAmount", typeof(bool));
			MinimumAmount = (int)info.GetValue("MinimumAmount", typeof(int));
			MaximumAmount = (int)info.GetValue("MaximumAmount", typeof(int));
			FreeOfChargeAmount = (int)info.GetValue("FreeOfChargeAmount", typeof(int));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");
			info.AddValue("AmountIndependentOfParentAmount", AmountIndependentOfParentAmount);
			info.AddValue("Product", this.Product);
			info.AddValue("DefaultAmount", DefaultAmount);
			info.AddValue("HideIfDefaultAmount", HideIfDefaultAmount);
			info.AddValue("MinimumAmount", MinimumAmount);
			info.AddValue("MaximumAmount", MaximumAmount);
			info.AddValue("FreeOfChargeAmount", FreeOfChargeAmount);
		}
	}
}
