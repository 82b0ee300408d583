/*
 * Describes one product line of a preliminary order: the product, a decimal amount, an optional
 * size and a list of modifier items. Serialization writes the modifier list as a nested object.
 * Each PreliminaryOrderModifierItem in it therefore goes through its own GetObjectData and
 * constructor in the same stream.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using IxteMex.Api.Data.PreliminaryOrders;

namespace IxteMex.Api.V10.Data.PreliminaryOrders
{
	[Serializable]
	internal sealed class PreliminaryOrderProductItem : IPreliminaryOrderProductItem, ISerializable
	{
        public PreliminaryOrderProductItem()
        {
		}
		
		public IxteMex.Api.Data.Assortment.IProduct Dish
		{
			get;
			set;
		}
		
		/// <summary>
		/// Decimal so that fractional quantities can be held. The constructor reads it back with
		/// typeof(decimal) to match how it was written.
		/// </summary>
		public decimal Amount
		{
			get;
			set;
		}
		
		/// <summary>
		/// May be null when no size is set, and a null is stored and restored as null.
		/// </summary>
		public IxteMex.Api.Data.Assortment.IProductSize ProductSize
		{
			get;
			set;
		}
		
		/// <summary>
		/// Only this assembly can replace the list, and outside code sees it as read-only. An empty
		/// list and a null list are each restored as they were written.
		/// </summary>
		public System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrderModifierItem> Modifiers
		{
			get;
			internal set;
		}

		/// <summary>
		/// Constructor used only by the formatter. All four keys must be present, or GetValue
		/// throws SerializationException.
		/// </summary>
		private PreliminaryOrderProductItem(SerializationInfo info, StreamingContext context)
		{
			Dish = (IxteMex.Api.Data.Assortment.IProduct)info.GetValue("Dish", typeof(IxteMex.Api.Data.Assortment.IProduct));
			Amount = (decimal)info.GetValue("Amount", typeof(decimal));
			ProductSize = (IxteMex.Api.Data.Assortment.IProductSize)info.GetValue("ProductSize", typeof(IxteMex.Api.Data.Assortment.IProductSize));
			Modifiers = (System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrderModifierItem>)info.GetValue("Modifiers", typeof(System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrderModifierItem>));
		}
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new System.ArgumentNullException("info");
			info.AddValue("Dish", this.Dish);
			info.AddValue("Amount", this.Amount);
			info.AddValue("ProductSize", this.ProductSize);
			info.AddValue("Modifiers", this.Modifiers);
		}
	}
}
