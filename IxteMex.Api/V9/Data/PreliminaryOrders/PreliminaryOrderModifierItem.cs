/*
 * A serializable modifier line of a preliminary order: a product, an int amount and a
 * child-modifier flag. It has no Entity base or id, so it writes and reads just these three keys.
 */
extern alias IxteMexApiV9;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IxteMexApiV9::IxteMex.Api.Data.PreliminaryOrders;

namespace IxteMex.Api.V9.Data.PreliminaryOrders
{
	[Serializable]
	internal sealed class PreliminaryOrderModifierItem : IPreliminaryOrderModifierItem, ISerializable
	{
		public PreliminaryOrderModifierItem() {}

		private PreliminaryOrderModifierItem(SerializationInfo info, StreamingContext context)
		{
			Dish = (IProduct)info.GetValue("Dish", typeof(IProduct));
			// Amount is an int here, while the product item's Amount is a decimal; each class must
			// read its key back as the type it wrote.
			Amount = (int)info.GetValue("Amount", typeof(int));
			IsChildModifier = (bool)info.GetValue("IsChildModifier", typeof(bool));
		}

		public IProduct Dish { get; set; }

		public int Amount { get; set; }

		public bool IsChildModifier { get; set; }

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("Dish", Dish);
			info.AddValue("Amount", Amount);
			info.AddValue("IsChildModifier", IsChildModifier);
		}
	}
}
