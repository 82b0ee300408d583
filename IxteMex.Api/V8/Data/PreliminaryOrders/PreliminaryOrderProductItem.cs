/*
 * Holds one product line of a preliminary order: a dish, a decimal amount, a product size and a
 * list of modifiers. It serializes them under the keys Dish, Amount, ProductSize and Modifiers.
 * With no Entity base there is no Id key, and the modifier list is serialized along with the rest
 * of the graph.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxteMexApiV8::IxteMex.Api.Data.Assortment;
using IxteMexApiV8::IxteMex.Api.Data.PreliminaryOrders;

namespace IxteMex.Api.V8.Data.PreliminaryOrders
{
	[Serializable]
	internal sealed class PreliminaryOrderProductItem : IPreliminaryOrderProductItem, ISerializable
	{
		public PreliminaryOrderProductItem()
		{
		}

		public IProduct Dish { get; set; }

		/// <summary>
		/// Decimal, and read back with typeof(decimal), so the value round-trips exactly with no
		/// floating-point rounding.
		/// </summary>
		public decimal Amount { get; set; }

		public IProductSize ProductSize { get; set; }

		/// <summary>
		/// The setter is internal, so only code in this assembly assigns the list; it stays null
		/// until then.
		/// </summary>
		public IReadOnlyList<IPreliminaryOrderModifierItem> Modifiers { get; internal set; }

		// Special deserialization constructor
		private PreliminaryOrderProductItem(SerializationInfo info, StreamingContext context)
		{
			Dish = (IProduct)info.GetValue("Dish", typeof(IProduct));
			Amount = (decimal)info.GetValue("Amount", typeof(decimal));
			ProductSize = (IProductSize)info.GetValue("ProductSize", typeof(IProductSize));
			// The cast succeeds only if the stored list implements IReadOnlyList of
			// IPreliminaryOrderModifierItem.
			Modifiers = (IReadOnlyList<IPreliminaryOrderModifierItem>)info.GetValue("Modifiers", typeof(IReadOnlyList<IPreliminaryOrderModifierItem>));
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
			info.AddValue("ProductSize", ProductSize);
			info.AddValue("Modifiers", Modifiers);
		}
	}
}
