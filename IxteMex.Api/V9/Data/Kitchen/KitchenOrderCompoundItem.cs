/*
 * Holds the state of a compound item on a kitchen order and carries it across formatter-based
 * serialization. That state is a template, a primary and a secondary component, modifiers common
 * to both, and the course, status and timestamps of its cooking. The extern alias lets the
 * interfaces and enums from the IxteMexApiV9 assembly be named through the IxteMexApiV9::
 * qualifier. This keeps them apart from the unqualified IxteMex.Api.Data that supplies Entity.
 * GetObjectData writes each property under a string key and the private constructor reads the same
 * keys back, so the two lists must stay in step.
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
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Organization.Sections;

namespace IxteMex.Api.V9.Data.Kitchen
{
	#region KitchenOrderCompoundItem's aggregation
	[Serializable]
	internal sealed class KitchenOrderCompoundItem : Entity, IKitchenOrderCompoundItem, ISerializable
	{
		/// <summary>
		/// The caller supplies only the identity. Every other property is assigned through setters
		/// afterwards, so a new instance holds null references, null optional times and default
		/// values until it is populated.
		/// </summary>
		public KitchenOrderCompoundItem(Guid id) : base(id) { }

		public ICompoundItemTemplate Template { get; set; }

		public IKitchenOrderCompoundItemComponent PrimaryComponent { get; set; }

		public IKitchenOrderCompoundItemComponent SecondaryComponent { get; set; }

		/// <summary>
		/// The setter is internal, so only code in this assembly can replace the list; outside
		/// callers reach it through the read-only IReadOnlyList interface.
		/// </summary>
		public IReadOnlyList<IKitchenOrderModifierItem> CommonModifiers { get; internal set; }

		public IReadOnlyList<IKitchenOrderZeroAmountModifierData> ZeroAmountCommonModifiersData { get; internal set; }

		public OrderItemCourse Course { get; set; }

		public bool IsCookingStarted { get; set; }

		/// <summary>
		/// PrintTime is the only non-nullable time here. The estimated, Processing1 to Processing4,
		/// completion and serve times stay null until set, and they round-trip as null because an
		/// empty DateTime? is boxed as null.
		/// </summary>
		public DateTime PrintTime { get; set; }

		public DateTime? EstimatedCookingBeginTime { get; set; }

		public DateTime? Processing1BeginTime { get; set; }

		public DateTime? Processing2BeginTime { get; set; }

		public DateTime? Processing3BeginTime { get; set; }

		public DateTime? Processing4BeginTime { get; set; }

		public DateTime? ProcessingCompleteTime { get; set; }

		public DateTime? ServeTime { get; set; }

		public KitchenOrderItemProcessingStatus ProcessingStatus { get; set; }

		public TimeSpan? CookingTime { get; set; }
		
		public IRestaurantSection Kitchen { get; set; }
		
		public IProductSize Size { get; set; }
		
		public bool Deleted { get; set; }

		public int ServeGroupNumber { get; set; }

		public IKitchenOrderCookingItemComment Comment { get; set; }

		public Guid BaseOrderItemId { get; set; }

		#region Serialization

		/// <summary>
		/// The formatter calls this constructor to rebuild an instance. The Id is read inside the
		/// base-constructor call because Entity takes it there, before the body runs.
		/// SerializationInfo.GetValue throws SerializationException for a missing name. Reading a
		/// new key here without a matching write therefore makes data written without that key
		/// unreadable.
		/// </summary>
		private KitchenOrderCompoundItem(SerializationInfo info, StreamingContext context)
			: base((Guid) info.GetValue("Id", typeof(Guid)))
		{
			Template = (ICompoundItemTemplate) info.GetValue("Template", typeof(ICompoundItemTemplate));
			PrimaryComponent =
				(IKitchenOrderCompoundItemComponent) info.GetValue("PrimaryComponent", typeof(IKitchenOrderCompoundItemComponent));
			SecondaryComponent =
				(IKitchenOrderCompoundItemComponent) info.GetValue("SecondaryComponent", typeof(IKitchenOrderCompoundItemComponent));
			CommonModifiers =
				(IReadOnlyList<IKitchenOrderModifierItem>) info.GetValue("CommonModifiers", typeof(IReadOnlyList<IKitchenOrderModifierItem>));
			ZeroAmountCommonModifiersData = (IReadOnlyList<IKitchenOrderZeroAmountModifierData>) info.GetValue("ZeroAmountCommonModifiersData",
				typeof(IReadOnlyList<IKitchenOrderZeroAmountModifierData>));
			Course = (OrderItemCourse) info.GetValue("Course", typeof(OrderItemCourse));
			// Value types are unboxed with a direct cast, so a stored null under a bool, DateTime,
			// enum, int or Guid key would throw instead of yielding a default.
			IsCookingStarted = (bool) info.GetValue("IsCookingStarted", typeof(bool));
			PrintTime = (DateTime) info.GetValue("PrintTime", typeof(DateTime));
			EstimatedCookingBeginTime = (DateTime?) info.GetValue("EstimatedCookingBeginTime", typeof(DateTime?));
			Processing1BeginTime = (DateTime?) info.GetValue("Processing1BeginTime", typeof(DateTime?));
			Processing2BeginTime = (DateTime?) info.GetValue("Processing2BeginTime", typeof(DateTime?));
			Processing3BeginTime = (DateTime?) info.GetValue("Processing3BeginTime", typeof(DateTime?));
			Processing4BeginTime = (DateTime?) info.GetValue("Processing4BeginTime", typeof(DateTime?));
			ProcessingCompleteTime = (DateTime?) info.GetValue("ProcessingCompleteTime", typeof(DateTime?));
			ServeTime = (DateTime?) info.GetValue("ServeTime", typeof(DateTime?));
			ProcessingStatus = (KitchenOrderItemProcessingStatus) info.GetValue("ProcessingStatus", typeof(KitchenOrderItemProcessingStatus));
			CookingTime = (TimeSpan?) info.GetValue("CookingTime", typeof(TimeSpan?));
			Kitchen = (IRestaurantSection) info.GetValue("Kitchen", typeof(IRestaurantSection));
			Size = (IProductSize) info.GetValue("Size", typeof(IProductSize));
			Deleted = (bool) info.GetValue("Deleted", typeof(bool));
			ServeGroupNumber = (int) info.GetValue("ServeGroupNumber", typeof(int));
			Comment = (IKitchenOrderCookingItemComment) info.GetValue("Comment", typeof(IKitchenOrderCookingItemComment));
			BaseOrderItemId = (Guid) info.GetValue("BaseOrderItemId", typeof(Guid));
		}

		/// <summary>
		/// Under code access security, LinkDemand requires the immediate caller of GetObjectData to
		/// hold the SerializationFormatter permission.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}
			// The order of the AddValue calls does not matter because values are looked up by
			// name, but each key string must match the one read in the private constructor.
			// Reference values such as the components, modifier lists, size and comment are stored
			// as object references, and the formatter serializes them as part of the same graph.
			info.AddValue("Id", Id);
			info.AddValue("Template", Template);
			info.AddValue("PrimaryComponent", PrimaryComponent);
			info.AddValue("SecondaryComponent", SecondaryComponent);
			info.AddValue("CommonModifiers", CommonModifiers);
			info.AddValue("ZeroAmountCommonModifiersData", ZeroAmountCommonModifiersData);
			info.AddValue("Course", Course);
			info.AddValue("IsCookingStarted", IsCookingStarted);
			info.AddValue("PrintTime", PrintTime);
			info.AddValue("EstimatedCookingBeginTime", EstimatedCookingBeginTime);
			info.AddValue("Processing1BeginTime", Processing1BeginTime);
			info.AddValue("Processing2BeginTime", Processing2BeginTime);
			info.AddValue("Processing3BeginTime", Processing3BeginTime);
			info.AddValue("Processing4BeginTime", Processing4BeginTime);
			info.AddValue("ProcessingCompleteTime", ProcessingCompleteTime);
			info.AddValue("ServeTime", ServeTime);
			info.AddValue("ProcessingStatus", ProcessingStatus);
			info.AddValue("CookingTime", CookingTime);
			info.AddValue("Kitchen", Kitchen);
			info.AddValue("Size", Size);
			info.AddValue("Deleted", Deleted);
			info.AddValue("ServeGroupNumber", ServeGroupNumber);
			info.AddValue("Comment", Comment);
			info.AddValue("BaseOrderItemId", BaseOrderItemId);
		}

		#endregion
	}
	#endregion
}
