/*
 * Holds one component of a compound kitchen item: a product, its amount and its modifiers, with
 * hand-written serialization. KitchenOrderCompoundItem refers to components of this interface
 * through PrimaryComponent and SecondaryComponent. When an instance of this class sits there, the
 * formatter writes it nested through GetObjectData below. The constructor reads back the same five
 * keys, sending "Id" to Entity.
 */
extern alias IxteMexApiV8;
namespace IxteMex.Api.V8.Data.Kitchen
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.Serialization;
	using System.Security.Permissions;

	using IxteMex.Api.Data;
	using IxteMexApiV8::IxteMex.Api.Data.Assortment;
	using IxteMexApiV8::IxteMex.Api.Data.Common;
	using IxteMexApiV8::IxteMex.Api.Data.Kitchen;

	[Serializable]
	internal sealed class KitchenOrderCompoundItemComponent : Entity, IKitchenOrderCompoundItemComponent, ISerializable
	{
		public KitchenOrderCompoundItemComponent(Guid id)
			: base(id)
		{
		}
		
		#region IKitchenOrderCompoundItemComponent

		public IProduct Product { get; set; }

		/// <summary>
		/// Decimal keeps the exact amount through serialization. It stays 0 if never set.
		/// </summary>
		public decimal Amount { get; set; }

		/// <summary>
		/// The setter is internal. The modifier lists of this component are separate from the
		/// compound item's CommonModifiers.
		/// </summary>
		public IReadOnlyList<IKitchenOrderModifierItem> Modifiers { get; internal set; }

		public IReadOnlyList<IKitchenOrderZeroAmountModifierData> ZeroAmountModifiersData { get; internal set; }

		#endregion

		#region ISerializable

		/// <summary>
		/// Each of the five keys here must match a write in GetObjectData. A stream without one of
		/// them throws SerializationException.
		/// </summary>
		private KitchenOrderCompoundItemComponent(SerializationInfo info, StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			this.Product = (IProduct)info.GetValue("Product", typeof(IProduct));
			this.Amount = (decimal)info.GetValue("Amount", typeof(decimal));
			this.Modifiers = (IReadOnlyList<IKitchenOrderModifierItem>)info.GetValue("Modifiers", typeof(IReadOnlyList<IKitchenOrderModifierItem>));
			this.ZeroAmountModifiersData = (IReadOnlyList<IKitchenOrderZeroAmountModifierData>)info.GetValue("ZeroAmountModifiersData", typeof(IReadOnlyList<IKitchenOrderZeroAmountModifierData>));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			// Key names, case included, are the format. Changing one breaks reading data written
			// earlier.
			info.AddValue("Id", this.Id);
			info.AddValue("Product", this.Product);
			info.AddValue("Amount", this.Amount);
			info.AddValue("Modifiers", this.Modifiers);
			info.AddValue("ZeroAmountModifiersData", this.ZeroAmountModifiersData);
		}

		#endregion

		Guid IEntity.Id => this.Id;
	}
}
