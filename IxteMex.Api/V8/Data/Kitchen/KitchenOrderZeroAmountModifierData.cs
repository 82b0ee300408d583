/*
 * Holds a product and its amount-independence flag for a modifier listed with zero amount, and
 * serializes the two under their own keys. It has no Id and no Entity base. Instances appear
 * inside the ZeroAmountModifiersData and ZeroAmountCommonModifiersData lists of the item classes.
 */
extern alias IxteMexApiV8;
namespace IxteMex.Api.V8.Data.Kitchen
{
	using System;
	using System.Runtime.Serialization;
	using System.Security.Permissions;

	using IxteMexApiV8::IxteMex.Api.Data.Assortment;
	using IxteMexApiV8::IxteMex.Api.Data.Kitchen;

	[Serializable]
	internal sealed class KitchenOrderZeroAmountModifierData : IKitchenOrderZeroAmountModifierData, ISerializable
	{
		/// <summary>
		/// Starts with Product null and the flag false until set.
		/// </summary>
		public KitchenOrderZeroAmountModifierData()
		{
		}
		
		#region IKitchenOrderZeroAmountModifierData

		public bool AmountIndependentOfParentAmount { get; set; }

		public IProduct Product { get; set; }

		#endregion

		#region ISerializable

		/// <summary>
		/// Reads exactly the two keys GetObjectData writes. A null Product round-trips as null.
		/// </summary>
		private KitchenOrderZeroAmountModifierData(SerializationInfo info, StreamingContext context)
			
		{
			this.AmountIndependentOfParentAmount = (bool)info.GetValue("AmountIndependentOfParentAmount", typeof(bool));
			this.Product = (IProduct)info.GetValue("Product", typeof(IProduct));
		}

		/// <summary>
		/// Callers need SerializationFormatter permission because of the LinkDemand, and a null
		/// info throws before anything is written.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("AmountIndependentOfParentAmount", this.AmountIndependentOfParentAmount);
			info.AddValue("Product", this.Product);
		}

		#endregion
	}
}
