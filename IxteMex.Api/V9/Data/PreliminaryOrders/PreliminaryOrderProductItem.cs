/*
 * A serializable product line of a preliminary order, holding a product, a decimal amount, a size
 * and the list of modifier items attached to it. It has no id; GetObjectData and the private
 * constructor exchange these four values under matching keys.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IxteMexApiV9::IxteMex.Api.Data.PreliminaryOrders;

namespace IxteMex.Api.V9.Data.PreliminaryOrders
{
	[Serializable]
	internal sealed class PreliminaryOrderProductItem : IPreliminaryOrderProductItem, ISerializable
	{
		public PreliminaryOrderProductItem() {}

		private PreliminaryOrderProductItem(SerializationInfo info, StreamingContext context)
		{
			Dish = (IProduct)info.GetValue("Dish", typeof(IProduct));
			Amount = (decimal)info.GetValue("Amount", typeof(decimal));
			ProductSize = (IProductSize)info.GetValue("ProductSize", typeof(IProductSize));
			// The modifier list travels as one object, so serializing a product item also
			// serializes every modifier in it, and each modifier must itself be serializable.
			Modifiers = (IReadOnlyList<IPreliminaryOrderModifierItem>)info.GetValue("Modifiers", typeof(IReadOnlyList<IPreliminaryOrderModifierItem>));
		}

		public IProduct Dish { get; set; }

		public decimal Amount { get; set; }

		public IProductSize ProductSize { get; set; }

		public IReadOnlyList<IPreliminaryOrderModifierItem> Modifiers { get; internal set; }

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("Dish", Dish);
			info.AddValue("Amount", Amount);
			info.AddValue("ProductSize", ProductSize);
			info.AddValue("Modifiers", Modifiers);
		}
	}
}
