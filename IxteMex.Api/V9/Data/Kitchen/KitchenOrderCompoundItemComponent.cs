/*
 * Holds one component of a compound kitchen-order item: a product, its amount, its own modifiers
 * and zero-amount modifier data, and a food value. It implements ISerializable so it can
 * round-trip through a formatter. KitchenOrderCompoundItem references two of these, which are
 * serialized as part of its graph. The private constructor reads exactly the keys GetObjectData
 * writes.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IxteMexApiV9::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV9::IxteMex.Api.Data.Kitchen;

namespace IxteMex.Api.V9.Data.Kitchen
{
	#region KitchenOrderCompoundItemComponent's aggregation
	[Serializable]
	internal sealed class KitchenOrderCompoundItemComponent : Entity, IKitchenOrderCompoundItemComponent, ISerializable
	{
		public KitchenOrderCompoundItemComponent(Guid id) : base(id) { }

		public IProduct Product { get; set; }

		public decimal Amount { get; set; }

		/// <summary>
		/// Only code in this assembly can assign the list; consumers of
		/// IKitchenOrderCompoundItemComponent only read it.
		/// </summary>
		public IReadOnlyList<IKitchenOrderModifierItem> Modifiers { get; internal set; }

		public IReadOnlyList<IKitchenOrderZeroAmountModifierData> ZeroAmountModifiersData { get; internal set; }

		public FoodValue FoodValue { get; set; }
		
		#region Serialization

		private KitchenOrderCompoundItemComponent(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			Product = (IProduct)info.GetValue("Product", typeof(IProduct));
			Amount = (decimal)info.GetValue("Amount", typeof(decimal));
			Modifiers = (IReadOnlyList<IKitchenOrderModifierItem>)info.GetValue("Modifiers", typeof(IReadOnlyList<IKitchenOrderModifierItem>));
			ZeroAmountModifiersData = (IReadOnlyList<IKitchenOrderZeroAmountModifierData>)info.GetValue("ZeroAmountModifiersData", typeof(IReadOnlyList<IKitchenOrderZeroAmountModifierData>));
			// nameof(FoodValue) evaluates to the string "FoodValue". Renaming the property would
			// silently change the stored key, and data written under the old name could no longer
			// be read.
			FoodValue = (FoodValue)info.GetValue(nameof(FoodValue), typeof(FoodValue));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}
			info.AddValue("Id", Id);
			info.AddValue("Product", Product);
			info.AddValue("Amount", Amount);
			info.AddValue("Modifiers", Modifiers);
			info.AddValue("ZeroAmountModifiersData", ZeroAmountModifiersData);
			info.AddValue(nameof(FoodValue), FoodValue);
		}

		#endregion
	}
	#endregion
}
