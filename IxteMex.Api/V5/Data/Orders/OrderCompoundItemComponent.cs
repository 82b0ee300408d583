/*
 * Represents one component of a compound order line: its product, its price and whether that price
 * was preset, its cost, an optional tax percent, and its own modifiers. As an Entity, it
 * serializes its Guid Id alongside six named entries. The private constructor reads that Id in the
 * base call before the rest.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.Orders;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;

using JetBrains.Annotations;

using IxteMex.Api.Data;
using IxteMex.Api.V5.Data.Assortment;
using IxteMexApiV5::IxteMex.Api.V5.Data.Assortment;
using IxteMexApiV5::IxteMex.Api.V5.Data.Common;
using IxteMexApiV5::IxteMex.Api.V5.Editors.Stubs;

namespace IxteMex.Api.V5.Data.Orders
{
	[UsedImplicitly]
	[Serializable]
	internal sealed class OrderCompoundItemComponent : Entity, IOrderCompoundItemComponent, ISerializable
	{
		public OrderCompoundItemComponent(Guid id) : base(id) {}

		public IProduct Product { get; set; }
		public decimal Price { get; set; }
		public bool PricePredefined { get; set; }
		public decimal Cost { get; set; }
		/// <summary>
		/// Null means no tax percent was set. It survives serialization as null because the entry
		/// is read back as decimal?.
		/// </summary>
		public decimal? TaxPercent { get; set; }
		public IReadOnlyList<IOrderModifierItem> Modifiers { get; internal set; }

		private OrderCompoundItemComponent(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			Product = (IProduct)info.GetValue("Product", typeof(IProduct));
			Price = (decimal)info.GetValue("Price", typeof(decimal));
			PricePredefined = (bool)info.GetValue("PricePredefined", typeof(bool));
			Cost = (decimal)info.GetValue("Cost", typeof(decimal));
			TaxPercent = (decimal?)info.GetValue("TaxPercent", typeof(decimal?));
			// The formatter restores the modifier list whole. The setter is internal, so only this
			// assembly can replace the list afterwards.
			Modifiers = (IReadOnlyList<IOrderModifierItem>)info.GetValue("Modifiers", typeof(IReadOnlyList<IOrderModifierItem>));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("Id", Id);
			info.AddValue("Product", Product);
			info.AddValue("Price", Price);
			info.AddValue("PricePredefined", PricePredefined);
			info.AddValue("Cost", Cost);
			info.AddValue("TaxPercent", TaxPercent);
			info.AddValue("Modifiers", Modifiers);
		}
	}
}
