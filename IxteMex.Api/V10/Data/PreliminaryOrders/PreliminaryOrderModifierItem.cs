/*
 * Describes one modifier on a product line of a preliminary order: the product used as the
 * modifier, its amount and a child-modifier flag. All three are serialized by hand.
 */
using System;
using System.Runtime.Serialization;

using IxteMex.Api.Data.PreliminaryOrders;

namespace IxteMex.Api.V10.Data.PreliminaryOrders
{
	[Serializable]
	internal sealed class PreliminaryOrderModifierItem : IPreliminaryOrderModifierItem, ISerializable
	{
        public PreliminaryOrderModifierItem()
        {
		}
		
		public IxteMex.Api.Data.Assortment.IProduct Dish
		{
			get;
			set;
		}
		
		/// <summary>
		/// Amount is a whole-number int, unlike the decimal Amount of PreliminaryOrderProductItem,
		/// so a fractional modifier amount cannot be stored here.
		/// </summary>
		public int Amount
		{
			get;
			set;
		}
		
		public bool IsChildModifier
		{
			get;
			set;
		}

		private PreliminaryOrderModifierItem(SerializationInfo info, StreamingContext context)
		{
			// The product is restored as a nested object by the formatter, and a null Dish stays
			// null. All three keys must be present in the stream.
			Dish = (IxteMex.Api.Data.Assortment.IProduct)info.GetValue("Dish", typeof(IxteMex.Api.Data.Assortment.IProduct));
			Amount = (int)info.GetValue("Amount", typeof(int));
			IsChildModifier = (bool)info.GetValue("IsChildModifier", typeof(bool));
		}
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new System.ArgumentNullException("info");
			info.AddValue("Dish", this.Dish);
			info.AddValue("Amount", this.Amount);
			info.AddValue("IsChildModifier", this.IsChildModifier);
		}
	}
}
