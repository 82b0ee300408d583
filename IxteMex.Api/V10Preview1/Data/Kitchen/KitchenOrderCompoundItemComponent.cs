/*
 * Describes one component of a compound kitchen item: a product, its amount, its own modifier
 * lists and a FoodValue. All values are plain settable properties. The ISerializable pair writes
 * them under string keys and the private constructor reads the same keys back, handing the stored
 * Id to the Entity base.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;
using IxteMexApiV10Preview1::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen;

namespace IxteMex.Api.V10Preview1.Data.Kitchen
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	[Serializable]
	internal sealed class KitchenOrderCompoundItemComponent : Entity, IKitchenOrderCompoundItemComponent, ISerializable
	{
		public KitchenOrderCompoundItemComponent( Guid id ) : base( id )
		{
		}

		public IProduct Product
		{
			get;
			set;
		}

		/// <summary>
		/// Decimal keeps the amount exact, and nothing here limits its range or sign.
		/// </summary>
		public decimal Amount
		{
			get;
			set;
		}

		/// <summary>
		/// The setter is internal, so only this assembly can replace the list, and the list object
		/// is stored as given.
		/// </summary>
		public IReadOnlyList< IKitchenOrderModifierItem > Modifiers
		{
			get;
			internal set;
		}

		public IReadOnlyList< IKitchenOrderZeroAmountModifierData > ZeroAmountModifiersData
		{
			get;
			internal set;
		}

		public FoodValue FoodValue
		{
			get;
			set;
		}

		#region Сериализация

		/// <summary>
		/// The Id key is read inside the base-constructor call so the entity keeps its identity.
		/// The other five keys must match those written in GetObjectData.
		/// </summary>
		private KitchenOrderCompoundItemComponent( SerializationInfo info, StreamingContext context ) : base( ( Guid ) info.GetValue( "Id", typeof( Guid ) ) )
		{
			Product = ( IProduct ) info.GetValue( "Product", typeof( IProduct ) );
			Amount = ( decimal ) info.GetValue( "Amount", typeof( decimal ) );
			Modifiers = ( IReadOnlyList< IKitchenOrderModifierItem > ) info.GetValue( "Modifiers", typeof( IReadOnlyList< IKitchenOrderModifierItem > ) );
			ZeroAmountModifiersData = ( IReadOnlyList< IKitchenOrderZeroAmountModifierData > ) info.GetValue( "ZeroAmountModifiersData", typeof( IReadOnlyList< IKitchenOrderZeroAmountModifierData > ) );
			FoodValue = ( FoodValue ) info.GetValue( "FoodValue", typeof( FoodValue ) );
		}

		[SecurityPermission( SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter )]
		public void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			if( info == null )
			{
				throw new ArgumentNullException( "info" );
			}
			// Id is written first only for readability. SerializationInfo looks values up by key,
			// so the order of AddValue calls has no effect.
			info.AddValue( "Id", Id );
			info.AddValue( "Product", Product );
			info.AddValue( "Amount", Amount );
			info.AddValue( "Modifiers", Modifiers );
			info.AddValue( "ZeroAmountModifiersData", ZeroAmountModifiersData );
			info.AddValue( "FoodValue", FoodValue );
		}

		#endregion
	}
}
