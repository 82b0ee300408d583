/*
 * Holds the kitchen-side state of a compound order item: a template, a primary and a secondary
 * component, shared modifiers, and the per-item cooking state such as status, stage timestamps,
 * course and serve group. The class has no logic of its own, and callers fill it through its
 * properties. GetObjectData writes every property under a string key, and the private constructor
 * reads the same keys back. The stored Id goes to the Entity base, so identity survives the round
 * trip.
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
	/// The type is both marked [Serializable] and implements ISerializable. The attribute lets
	/// formatters accept the type, and the interface makes them call GetObjectData and the private
	/// constructor instead of copying fields one by one.
	/// </summary>
	[Serializable]
	internal sealed class KitchenOrderCompoundItem : Entity, IKitchenOrderCompoundItem, ISerializable
	{
		/// <summary>
		/// The id goes straight to the Entity base. Every other property keeps its default (null
		/// references, false, zero, DateTime.MinValue) until the creator assigns it.
		/// </summary>
		public KitchenOrderCompoundItem( Guid id ) : base( id )
		{
		}

		public ICompoundItemTemplate Template
		{
			get;
			set;
		}

		public IKitchenOrderCompoundItemComponent PrimaryComponent
		{
			get;
			set;
		}

		public IKitchenOrderCompoundItemComponent SecondaryComponent
		{
			get;
			set;
		}

		/// <summary>
		/// The setter is internal, so only code in this assembly can replace the list, and callers
		/// going through the interface can only read it. The auto-property stores the list object
		/// exactly as given.
		/// </summary>
		public IReadOnlyList< IKitchenOrderModifierItem > CommonModifiers
		{
			get;
			internal set;
		}

		/// <summary>
		/// This list is held apart from CommonModifiers, with the same internal-only setter, and it
		/// is serialized as a separate object.
		/// </summary>
		public IReadOnlyList< IKitchenOrderZeroAmountModifierData > ZeroAmountCommonModifiersData
		{
			get;
			internal set;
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
		/// Unlike the stage timestamps below, this is a plain DateTime, so an unset value reads as
		/// DateTime.MinValue rather than null.
		/// </summary>
		public DateTime PrintTime
		{
			get;
			set;
		}

		/// <summary>
		/// Null means the moment has not been recorded. Each stage timestamp is set independently,
		/// and nothing in this class checks that they are in order or that they agree with
		/// ProcessingStatus.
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

		public Guid BaseOrderItemId
		{
			get;
			set;
		}

		#region Сериализация

		/// <summary>
		/// The formatter calls this constructor, not regular code. Id is read inside the
		/// base-constructor call because it must reach Entity before the body runs. If any key is
		/// missing, GetValue throws SerializationException, so every key written by GetObjectData
		/// must be present.
		/// </summary>
		private KitchenOrderCompoundItem( SerializationInfo info, StreamingContext context ) : base( ( Guid ) info.GetValue( "Id", typeof( Guid ) ) )
		{
			// Each key string here must match the one used in GetObjectData exactly. Renaming a
			// property is harmless, but changing a key on only one side breaks the round trip.
			Template = ( ICompoundItemTemplate ) info.GetValue( "Template", typeof( ICompoundItemTemplate ) );
			PrimaryComponent = ( IKitchenOrderCompoundItemComponent ) info.GetValue( "PrimaryComponent", typeof( IKitchenOrderCompoundItemComponent ) );
			SecondaryComponent = ( IKitchenOrderCompoundItemComponent ) info.GetValue( "SecondaryComponent", typeof( IKitchenOrderCompoundItemComponent ) );
			CommonModifiers = ( IReadOnlyList< IKitchenOrderModifierItem > ) info.GetValue( "CommonModifiers", typeof( IReadOnlyList< IKitchenOrderModifierItem > ) );
			ZeroAmountCommonModifiersData = ( IReadOnlyList< IKitchenOrderZeroAmountModifierData > ) info.GetValue( "ZeroAmountCommonModifiersData", typeof( IReadOnlyList< IKitchenOrderZeroAmountModifierData > ) );
			Course = ( OrderItemCourse ) info.GetValue( "Course", typeof( OrderItemCourse ) );
			IsCookingStarted = ( bool ) info.GetValue( "IsCookingStarted", typeof( bool ) );
			PrintTime = ( DateTime ) info.GetValue( "PrintTime", typeof( DateTime ) );
			// A null written for a nullable value comes back as null, and the cast to DateTime?
			// accepts either null or a boxed DateTime.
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
		/// LinkDemand requires the immediate caller to hold the SerializationFormatter permission,
		/// and only where code access security is enforced.
		/// </summary>
		[SecurityPermission( SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter )]
		public void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			// Only info is checked, because the method never reads context.
			if( info == null )
			{
				throw new ArgumentNullException( "info" );
			}
			// Id comes from the Entity base and is written so that the deserialization constructor
			// can pass it back into the base call.
			info.AddValue( "Id", Id );
			// Template, the components, the lists, Kitchen, Size and Comment are added as objects,
			// so the formatter serializes their runtime types in turn. Each of those types must
			// itself be serializable for this call to succeed.
			info.AddValue( "Template", Template );
			info.AddValue( "PrimaryComponent", PrimaryComponent );
			info.AddValue( "SecondaryComponent", SecondaryComponent );
			info.AddValue( "CommonModifiers", CommonModifiers );
			info.AddValue( "ZeroAmountCommonModifiersData", ZeroAmountCommonModifiersData );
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
