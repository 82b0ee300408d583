/*
 * Holds one component of a compound order item: a product with its custom name, price,
 * predefined-price flag, cost, result sum, tax percent and modifier list. GetObjectData writes the
 * Id and these eight properties by name, and the private constructor reads the same names back
 * after handing Id to the Entity base.
 */
extern alias IxteMexApiV8;
using System;

using IxteMexApiV8::IxteMex.Api.Data.Assortment;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Editors.Stubs;

// ReSharper disable once CheckNamespace

namespace IxteMex.Api.V8.Data.Orders
{
	[Serializable]
	internal sealed class OrderCompoundItemComponent : IxteMex.Api.Data.Entity, IOrderCompoundItemComponent, IOrderCompoundItemComponentStub
	{
		/// <summary>
		/// Sets only the identity. The decimals start at zero, TaxPercent starts null and the
		/// references start null.
		/// </summary>
		public OrderCompoundItemComponent(Guid id) : base(id)
		{
		}




		public IProduct Product { get; set; }




		public string ProductCustomName { get; set; }




		public decimal Price { get; set; }




		public bool IsPricePredefined { get; set; }




		public decimal Cost { get; set; }




		public decimal ResultSum { get; set; }




		public decimal? TaxPercent { get; set; }




		/// <summary>
		/// Modifiers can be replaced only from inside this assembly. It is null on an object made
		/// by the public constructor until it is assigned.
		/// </summary>
		public System.Collections.Generic.IReadOnlyList<IOrderModifierItem> Modifiers { get;  internal set; }





		// ReSharper disable once UnusedMember.Local
		private OrderCompoundItemComponent(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			// Values are read by key, so their order is free but each name must match
			// GetObjectData. TaxPercent comes back null if null was written, while Price, Cost and
			// ResultSum are plain decimals.
			Product = (IProduct)info.GetValue("Product", typeof(IProduct));
			ProductCustomName = (string)info.GetValue("ProductCustomName", typeof(string));
			Price = (decimal)info.GetValue("Price", typeof(decimal));
			IsPricePredefined = (bool)info.GetValue("IsPricePredefined", typeof(bool));
			Cost = (decimal)info.GetValue("Cost", typeof(decimal));
			ResultSum = (decimal)info.GetValue("ResultSum", typeof(decimal));
			TaxPercent = (decimal?)info.GetValue("TaxPercent", typeof(decimal?));
			Modifiers = (System.Collections.Generic.IReadOnlyList<IOrderModifierItem>)info.GetValue("Modifiers", typeof(System.Collections.Generic.IReadOnlyList<IOrderModifierItem>));
		}


		[System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			if (info == null)
			{
				throw new System.ArgumentNullException(nameof(info));
			}

			info.AddValue("Id", Id);
			info.AddValue("Product", Product);
			info.AddValue("ProductCustomName", ProductCustomName);
			info.AddValue("Price", Price);
			info.AddValue("IsPricePredefined", IsPricePredefined);
			info.AddValue("Cost", Cost);
			info.AddValue("ResultSum", ResultSum);
			info.AddValue("TaxPercent", TaxPercent);
			info.AddValue("Modifiers", Modifiers);
		}

		/// <summary>
		/// Returns the Entity base Id for the V8 IEntity contract.
		/// </summary>
		Guid IxteMexApiV8::IxteMex.Api.Data.Common.IEntity.Id
		{
			get { return base.Id; }
		}
	}
}
