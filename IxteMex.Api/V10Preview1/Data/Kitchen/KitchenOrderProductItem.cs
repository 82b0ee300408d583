/*
 * Holds the kitchen-side state of a single product line on an order: product, amount, size,
 * modifiers, course, serve group, comment, and the cooking-stage timestamps and status. It carries
 * the same stage and routing fields as the compound item, with Product, Amount and its own
 * modifier lists in place of the template and components. The ISerializable pair writes every
 * property under its name, and the private constructor restores them, giving the stored Id to the
 * Entity base. BaseOrderItemId is kept as a separate Guid.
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
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V10Preview1.Data.Kitchen
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	/// <summary>
	/// The attribute lets formatters accept the type, and ISerializable routes them through
	/// GetObjectData and the private constructor.
	/// </summary>
	[Serializable]
	internal sealed class KitchenOrderProductItem : Entity, IKitchenOrderProductItem, ISerializable
	{
		/// <summary>
		/// Only the id is set here, through the Entity base. Every other property stays at its
		/// default until the creator assigns it.
		/// </summary>
		public KitchenOrderProductItem( Guid id ) : base( id )
		{
		}

		public decimal Amount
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
		/// The setter is internal, so only this assembly can replace the list. The list is stored
		/// as given.
		/// </summary>
		public IReadOnlyList< IKitchenOrderModifierItem > Modifiers
		{
			get;
			internal set;
		}

		/// <summary>
		/// This list is kept apart from Modifiers, and the two are serialized as independent
		/// objects.
		/// </summary>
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

		public OrderItemCourse Course
		{
			get;
			set;
		}

		public bool IsCookingStarted
		{
			get;
			set;
		}

		/// <summary>
		/// Unlike the nullable stage times, an unset print time reads as DateTime.MinValue rather
		/// than null.
		/// </summary>
		public DateTime PrintTime
		{
			get;
			set;
		}

		/// <summary>
		/// Null means the stage moment has not been recorded. Nothing here keeps the stage times in
		/// order or checks them against ProcessingStatus.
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

		public IRestaurantSection Kitchen
		{
			get;
			set;
		}

		public IProductSize Size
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
		/// This is a plain int with no range check, and zero is both the default and a value that
		/// can be stored.
		/// </summary>
		public int ServeGroupNumber
		{
			get;
			set;
		}

		public IKitchenOrderCookingItemComment Comment
		{
			get;
			set;
		}

		/// <summary>
		/// Because this is a plain Guid, an unset value is Guid.Empty. It is independent of the
		/// entity's own Id.
		/// </summary>
		public Guid BaseOrderItemId
		{
			get;
			set;
		}

		#region Сериализация

		/// <summary>
		/// The formatter calls this constructor. Id is read inside the base call because Entity
		/// needs it before the body runs, and a missing key makes GetValue throw
		/// SerializationException.
		/// </summary>
		private KitchenOrderProductItem( SerializationInfo info, StreamingContext context ) : base( ( Guid ) info.GetValue( "Id", typeof( Guid ) ) )
		{
			// Each key must match the string written in GetObjectData. Lookup is by key, so the
			// read order does not matter.
			Amount = ( decimal ) info.GetValue( "Amount", typeof( decimal ) );
			Product = ( IProduct ) info.GetValue( "Product", typeof( IProduct ) );
			Modifiers = ( IReadOnlyList< IKitchenOrderModifierItem > ) info.GetValue( "Modifiers", typeof( IReadOnlyList< IKitchenOrderModifierItem > ) );
			ZeroAmountModifiersData = ( IReadOnlyList< IKitchenOrderZeroAmountModifierData > ) info.GetValue( "ZeroAmountModifiersData", typeof( IReadOnlyList< IKitchenOrderZeroAmountModifierData > ) );
			FoodValue = ( FoodValue ) info.GetValue( "FoodValue", typeof( FoodValue ) );
			Course = ( OrderItemCourse ) info.GetValue( "Course", typeof( OrderItemCourse ) );
			IsCookingStarted = ( bool ) info.GetValue( "IsCookingStarted", typeof( bool ) );
			PrintTime = ( DateTime ) info.GetValue( "PrintTime", typeof( DateTime ) );
			// A null written for a stage time comes back as null, and the DateTime? cast accepts
			// either null or a boxed DateTime.
			EstimatedCookingBeginTime = ( DateTime? ) info.GetValue( "EstimatedCookingBeginTime", typeof( DateTime? ) );
			Processing1BeginTime = ( DateTime? ) info.GetValue( "Processing1BeginTime", typeof( DateTime? ) );
			Processing2BeginTime = ( DateTime? ) info.GetValue( "Processing2BeginTime", typeof( DateTime? ) );
			Processing3BeginTime = ( DateTime? ) info.GetValue( "Processing3BeginTime", typeof( DateTime? ) );
			Processing4BeginTime = ( DateTime? ) info.GetValue( "Processing4BeginTime", typeof( DateTime? ) );
			ProcessingCompleteTime = ( DateTime? ) info.GetValue( "ProcessingCompleteTime", typeof( DateTime? ) );
			ServeTime = ( DateTime? ) info.GetValue( "ServeTime", typeof( DateTime? ) );
			ProcessingStatus = ( KitchenOrderItemProcessingStatus )info.GetValue( "ProcessingStatus", typeof( KitchenOrderItemProcessingStatus ) );
			CookingTime = ( TimeSpan? ) info.GetValue( "CookingTime", typeof( TimeSpan? ) );
			Kitchen = ( IRestaurantSection ) info.GetValue( "Kitchen", typeof( IRestaurantSection ) );
			Size = ( IProductSize ) info.GetValue( "Size", typeof( IProductSize ) );
			Deleted = ( bool ) info.GetValue( "Deleted", typeof( bool ) );
			ServeGroupNumber = ( int ) info.GetValue( "ServeGroupNumber", typeof( int ) );
			Comment = ( IKitchenOrderCookingItemComment ) info.GetValue( "Comment", typeof( IKitchenOrderCookingItemComment ) );
			BaseOrderItemId = ( Guid ) info.GetValue( "BaseOrderItemId", typeof( Guid ) );
		}

		/// <summary>
		/// LinkDemand applies to the immediate caller and requires the SerializationFormatter
		/// permission where code access security is enforced.
		/// </summary>
		[SecurityPermission( SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter )]
		public void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			// Only info is validated, because context is never read.
			if( info == null )
			{
				throw new ArgumentNullException( "info" );
			}
			info.AddValue( "Id", Id );
			info.AddValue( "Amount", Amount );
			// Product, the lists, Kitchen, Size and Comment are added as objects, so their runtime
			// types must themselves be serializable.
			info.AddValue( "Product", Product );
			info.AddValue( "Modifiers", Modifiers );
			info.AddValue( "ZeroAmountModifiersData", ZeroAmountModifiersData );
			info.AddValue( "FoodValue", FoodValue );
			info.AddValue( "Course", Course );
			info.AddValue( "IsCookingStarted", IsCookingStarted );
			info.AddValue( "PrintTime", PrintTime );
			info.AddValue( "EstimatedCookingBeginTime", EstimatedCookingBeginTime );
			info.AddValue( "Processing1BeginTime", Processing1BeginTime );
			info.AddValue( "Processing2BeginTime", Processing2BeginTime );
			info.AddValue( "Processing3BeginTime", Processing3BeginTime );
			info.AddValue( "Processing4BeginTime", Processing4BeginTime );
			info.AddValue( "ProcessingCompleteTime", ProcessingCompleteTime );
			info.AddValue( "ServeTime", ServeTime );
			info.AddValue( "ProcessingStatus", ProcessingStatus );
			info.AddValue( "CookingTime", CookingTime );
			info.AddValue( "Kitchen", Kitchen );
			info.AddValue( "Size", Size );
			info.AddValue( "Deleted", Deleted );
			info.AddValue( "ServeGroupNumber", ServeGroupNumber );
			info.AddValue( "Comment", Comment );
			info.AddValue( "BaseOrderItemId", BaseOrderItemId );
		}

		#endregion
	}
}
