/*
 * Represents one modifier line on a kitchen order: its product, amount, kitchen section and the
 * same cooking-stage timestamps and status that the item classes carry, plus hidden, separate and
 * amount-independence flags. It implements IKitchenOrderModifierItem, the element type of the
 * modifier lists on product items, compound items and compound components. GetObjectData writes
 * each property under its name, and the private constructor reads them back, with Id going to the
 * Entity base.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;
using IxteMexApiV10Preview1::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen;

namespace IxteMex.Api.V10Preview1.Data.Kitchen
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	[Serializable]
	internal sealed class KitchenOrderModifierItem : Entity, IKitchenOrderModifierItem, ISerializable
	{
		public KitchenOrderModifierItem( Guid id ) : base( id )
		{
		}

		/// <summary>
		/// The amount is stored as given. No calculation in this class reads it or
		/// AmountIndependentOfParentAmount.
		/// </summary>
		public decimal Amount
		{
			get;
			set;
		}

		public bool AmountIndependentOfParentAmount
		{
			get;
			set;
		}

		public bool IsHidden
		{
			get;
			set;
		}

		public IProduct Product
		{
			get;
			set;
		}

		/// <summary>
		/// A modifier holds its own section reference, and nothing here ties it to the section of
		/// the item that lists it.
		/// </summary>
		public IRestaurantSection Kitchen
		{
			get;
			set;
		}

		public bool Deleted
		{
			get;
			set;
		}

		/// <summary>
		/// The stage timestamps are independent nullable values. This class does not check that
		/// they are set in order or that they agree with ProcessingStatus.
		/// </summary>
		public DateTime? EstimatedCookingBeginTime
		{
			get;
			set;
		}

		public DateTime? Processing1BeginTime
		{
			get;
			set;
		}

		public DateTime? Processing2BeginTime
		{
			get;
			set;
		}

		public DateTime? Processing3BeginTime
		{
			get;
			set;
		}

		public DateTime? Processing4BeginTime
		{
			get;
			set;
		}

		public DateTime? ProcessingCompleteTime
		{
			get;
			set;
		}

		public DateTime? ServeTime
		{
			get;
			set;
		}

		public KitchenOrderItemProcessingStatus ProcessingStatus
		{
			get;
			set;
		}

		public TimeSpan? CookingTime
		{
			get;
			set;
		}

		public bool IsSeparate
		{
			get;
			set;
		}

		/// <summary>
		/// Because this is a plain Guid, an unset value is Guid.Empty rather than null.
		/// </summary>
		public Guid BaseOrderModifierId
		{
			get;
			set;
		}

		public FoodValue FoodValue
		{
			get;
			set;
		}

		#region Сериализация

		/// <summary>
		/// Id is read for the base call before the body runs. Every other key must exist, or
		/// GetValue throws SerializationException.
		/// </summary>
		private KitchenOrderModifierItem( SerializationInfo info, StreamingContext context ) : base( ( Guid ) info.GetValue( "Id", typeof( Guid ) ) )
		{
			Amount = ( decimal ) info.GetValue( "Amount", typeof( decimal ) );
			AmountIndependentOfParentAmount = ( bool ) info.GetValue( "AmountIndependentOfParentAmount", typeof( bool ) );
			IsHidden = ( bool ) info.GetValue( "IsHidden", typeof( bool ) );
			Product = ( IProduct ) info.GetValue( "Product", typeof( IProduct ) );
			Kitchen = ( IRestaurantSection ) info.GetValue( "Kitchen", typeof( IRestaurantSection ) );
			Deleted = ( bool ) info.GetValue( "Deleted", typeof( bool ) );
			// Nullable timestamps come back as null when null was written, and the DateTime? cast
			// accepts both null and a boxed DateTime.
			EstimatedCookingBeginTime = ( DateTime? ) info.GetValue( "EstimatedCookingBeginTime", typeof( DateTime? ) );
			Processing1BeginTime = ( DateTime? ) info.GetValue( "Processing1BeginTime", typeof( DateTime? ) );
			Processing2BeginTime = ( DateTime? ) info.GetValue( "Processing2BeginTime", typeof( DateTime? ) );
			Processing3BeginTime = ( DateTime? ) info.GetValue( "Processing3BeginTime", typeof( DateTime? ) );
			Processing4BeginTime = ( DateTime? ) info.GetValue( "Processing4BeginTime", typeof( DateTime? ) );
			ProcessingCompleteTime = ( DateTime? ) info.GetValue( "ProcessingCompleteTime", typeof( DateTime? ) );
			ServeTime = ( DateTime? ) info.GetValue( "ServeTime", typeof( DateTime? ) );
			ProcessingStatus = ( KitchenOrderItemProcessingStatus )info.GetValue( "ProcessingStatus", typeof( KitchenOrderItemProcessingStatus ) );
			CookingTime = ( TimeSpan? ) info.GetValue( "CookingTime", typeof( TimeSpan? ) );
			IsSeparate = ( bool ) info.GetValue( "IsSeparate", typeof( bool ) );
			BaseOrderModifierId = ( Guid ) info.GetValue( "BaseOrderModifierId", typeof( Guid ) );
			FoodValue = ( FoodValue ) info.GetValue( "FoodValue", typeof( FoodValue ) );
		}

		/// <summary>
		/// The immediate caller must hold the SerializationFormatter permission where code access
		/// security is enforced.
		/// </summary>
		[SecurityPermission( SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter )]
		public void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			if( info == null )
			{
				throw new ArgumentNullException( "info" );
			}
			// These keys mirror the constructor's reads one for one. Adding a property means
			// adding the same key on both sides.
			info.AddValue( "Id", Id );
			info.AddValue( "Amount", Amount );
			info.AddValue( "AmountIndependentOfParentAmount", AmountIndependentOfParentAmount );
			info.AddValue( "IsHidden", IsHidden );
			// Product and Kitchen are serialized as part of the object graph, so their runtime
			// types must be serializable.
			info.AddValue( "Product", Product );
			info.AddValue( "Kitchen", Kitchen );
			info.AddValue( "Deleted", Deleted );
			info.AddValue( "EstimatedCookingBeginTime", EstimatedCookingBeginTime );
			info.AddValue( "Processing1BeginTime", Processing1BeginTime );
			info.AddValue( "Processing2BeginTime", Processing2BeginTime );
			info.AddValue( "Processing3BeginTime", Processing3BeginTime );
			info.AddValue( "Processing4BeginTime", Processing4BeginTime );
			info.AddValue( "ProcessingCompleteTime", ProcessingCompleteTime );
			info.AddValue( "ServeTime", ServeTime );
			info.AddValue( "ProcessingStatus", ProcessingStatus );
			info.AddValue( "CookingTime", CookingTime );
			info.AddValue( "IsSeparate", IsSeparate );
			info.AddValue( "BaseOrderModifierId", BaseOrderModifierId );
			info.AddValue( "FoodValue", FoodValue );
		}

		#endregion
	}
}
