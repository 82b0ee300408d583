/*
 * Carries a modifier's product and its AmountIndependentOfParentAmount flag for the
 * ZeroAmountModifiersData lists that the item classes keep beside their regular modifiers. It has
 * no Id, Amount or cooking timeline of its own. The private constructor reads back exactly the two
 * keys GetObjectData writes.
 */
extern alias IxteMexApiV9;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV9::IxteMex.Api.Data.Kitchen;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.V9.Data.Kitchen
{
	#region KitchenOrderZeroAmountModifierData's aggregation
	[Serializable]
	internal sealed class KitchenOrderZeroAmountModifierData : IKitchenOrderZeroAmountModifierData, ISerializable
	{
		public KitchenOrderZeroAmountModifierData() { }
		
		public bool AmountIndependentOfParentAmount { get; set; }

		public IProduct Product { get; set; }

		/// <summary>
		/// Both keys must be present in the stream, otherwise GetValue throws
		/// SerializationException. A stored null under the flag's key would throw on the bool cast.
		/// </summary>
		private KitchenOrderZeroAmountModifierData(SerializationInfo info, StreamingContext context)
		{
			AmountIndependentOfParentAmount = (bool)info.GetValue("AmountIndependentOfParentAmount", typeof(bool));
			Product = (IProduct)info.GetValue("Product", typeof(IProduct));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}
			info.AddValue("AmountIndependentOfParentAmount", AmountIndependentOfParentAmount);
			info.AddValue("Product", Product);
		}
	}
	#endregion
}
