/*
 * Holds one modifier of a preliminary order product: a dish, an integer amount and a
 * child-modifier flag. It serializes these three values under the keys Dish, Amount and
 * IsChildModifier. It does not derive from Entity, so no Id is written or read.
 */
extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using IxteMexApiV8::IxteMex.Api.Data.Assortment;
using IxteMexApiV8::IxteMex.Api.Data.PreliminaryOrders;

namespace IxteMex.Api.V8.Data.PreliminaryOrders
{
	[Serializable]
	internal sealed class PreliminaryOrderModifierItem : IPreliminaryOrderModifierItem, ISerializable
	{
		public PreliminaryOrderModifierItem()
		{
		}

		public IProduct Dish { get; set; }

		/// <summary>
		/// An int here, while the product item's Amount is decimal; each is read back with its own
		/// type.
		/// </summary>
		public int Amount { get; set; }

		public bool IsChildModifier { get; set; }

		// Special deserialization constructor
		private PreliminaryOrderModifierItem(SerializationInfo info, StreamingContext context)
		{
			Dish = (IProduct)info.GetValue("Dish", typeof(IProduct));
			Amount = (int)info.GetValue("Amount", typeof(int));
			IsChildModifier = (bool)info.GetValue("IsChildModifier", typeof(bool));
		}

		[System.Security.Permissions.SecurityPermission(
			System.Security.Permissions.SecurityAction.LinkDemand,
			Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter
		)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Rejects a null info before any AddValue call.
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

			info.AddValue("Dish", Dish);
			info.AddValue("Amount", Amount);
			info.AddValue("IsChildModifier", IsChildModifier);
		}
	}
}
