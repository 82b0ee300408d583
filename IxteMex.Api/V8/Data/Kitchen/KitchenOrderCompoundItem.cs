/*
 * Holds one kitchen order item built from a compound template and two components, plus its cooking
 * timeline, and serializes it by hand. GetObjectData writes each property under a string key. The
 * private constructor reads each key back and passes "Id" to the Entity base constructor before
 * its body runs. The key strings are the only link between the two methods, so renaming or adding
 * a property means changing both. Components, modifier lists and the comment are stored as object
 * values, so the formatter serializes each through its own ISerializable code when it has one.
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
	using IxteMexApiV8::IxteMex.Api.Data.Orders;
	using IxteMexApiV8::IxteMex.Api.Data.Organization.Sections;

	/// <summary>
	/// [Serializable] is still needed next to ISerializable. With both, the formatter calls
	/// GetObjectData and the (SerializationInfo, StreamingContext) constructor instead of copying
	/// fields itself.
	/// </summary>
	[Serializable]
	internal sealed class KitchenOrderCompoundItem : Entity, IKitchenOrderCompoundItem, ISerializable
	{
		/// <summary>
		/// Only the Id goes to Entity. Every other property keeps its default (null, false, zero,
		/// DateTime.MinValue) until a caller sets it.
		/// </summary>
		public KitchenOrderCompoundItem(Guid id)
			: base(id)
		{
		}
		
		#region IKitchenOrderCompoundItem

		public ICompoundItemTemplate Template { get; set; }

		public IKitchenOrderCompoundItemComponent PrimaryComponent { get; set; }

		public IKitchenOrderCompoundItemComponent SecondaryComponent { get; set; }

		/// <summary>
		/// Only this assembly can replace the list. The list object is written as one value under
		/// "CommonModifiers".
		/// </summary>
		public IReadOnlyList<IKitchenOrderModifierItem> CommonModifiers { get; internal set; }

		public IReadOnlyList<IKitchenOrderZeroAmountModifierData> ZeroAmountCommonModifiersData { get; internal set; }

		#endregion

		#region IKitchenOrderCookingItem

		public OrderItemCourse Course { get; set; }

		public bool IsCookingStarted { get; set; }

		/// <summary>
		/// This time is not nullable, unlike the ones below. An unset print time round-trips as
		/// DateTime.MinValue, not null.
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

		#endregion

		public IProductSize Size { get; set; }

		public bool Deleted { get; set; }

		public int ServeGroupNumber { get; set; }

		public IKitchenOrderCookingItemComment Comment { get; set; }

		public Guid BaseOrderItemId { get; set; }

		#region ISerializable

		/// <summary>
		/// The formatter finds this constructor by reflection, so it can stay private. Reads are
		/// looked up by key, so their order need not match the writes. A key absent from the stream
		/// makes GetValue throw SerializationException, so a stream written before a key was added
		/// cannot be read.
		/// </summary>
		private KitchenOrderCompoundItem(SerializationInfo info, StreamingContext context)

			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			this.Template = (ICompoundItemTemplate)info.GetValue("Template", typeof(ICompoundItemTemplate));
			this.PrimaryComponent = (IKitchenOrderCompoundItemComponent)info.GetValue("PrimaryComponent", typeof(IKitchenOrderCompoundItemComponent));
			this.SecondaryComponent = (IKitchenOrderCompoundItemComponent)info.GetValue("SecondaryComponent", typeof(IKitchenOrderCompoundItemComponent));
			this.CommonModifiers = (IReadOnlyList<IKitchenOrderModifierItem>)info.GetValue("CommonModifiers", typeof(IReadOnlyList<IKitchenOrderModifierItem>));
			this.ZeroAmountCommonModifiersData = (IReadOnlyList<IKitchenOrderZeroAmountModifierData>)info.GetValue("ZeroAmountCommonModifiersData", typeof(IReadOnlyList<IKitchenOrderZeroAmountModifierData>));
			this.Course = (OrderItemCourse)info.GetValue("Course", typeof(OrderItemCourse));
			this.IsCookingStarted = (bool)info.GetValue("IsCookingStarted", typeof(bool));

			this.PrintTime = (DateTime)info.GetValue("PrintTime", typeof(DateTime));
			// A null DateTime? is stored as null and casts back to null. A set value comes back as
			// a boxed DateTime and unboxes into the nullable.
			this.EstimatedCookingBeginTime = (DateTime?)info.GetValue("EstimatedCookingBeginTime", typeof(DateTime?));

			this.Processing1BeginTime = (DateTime?)info.GetValue("Processing1BeginTime", typeof(DateTime?));
			this.Processing2BeginTime = (DateTime?)info.GetValue("Processing2BeginTime", typeof(DateTime?));
			this.Processing3BeginTime = (DateTime?)info.GetValue("Processing3BeginTime", typeof(DateTime?));
			this.Processing4BeginTime = (DateTime?)info.GetValue("Processing4BeginTime", typeof(DateTime?));
			this.ProcessingCompleteTime = (DateTime?)info.GetValue("ProcessingCompleteTime", typeof(DateTime?));
			this.ServeTime = (DateTime?)info.GetValue("ServeTime", typeof(DateTime?));
			this.ProcessingStatus = (KitchenOrderItemProcessingStatus)info.GetValue("ProcessingStatus", typeof(KitchenOrderItemProcessingStatus));
			this.CookingTime = (TimeSpan?)info.GetValue("CookingTime", typeof(TimeSpan?));

			this.Kitchen = (IRestaurantSection)info.GetValue("Kitchen", typeof(IRestaurantSection));
			this.Size = (IProductSize)info.GetValue("Size", typeof(IProductSize));
			this.Deleted = (bool)info.GetValue("Deleted", typeof(bool));
			this.ServeGroupNumber = (int)info.GetValue("ServeGroupNumber", typeof(int));
			this.Comment = (IKitchenOrderCookingItemComment)info.GetValue("Comment", typeof(IKitchenOrderCookingItemComment));
			this.BaseOrderItemId = (Guid)info.GetValue("BaseOrderItemId", typeof(Guid));
		}

		/// <summary>
		/// LinkDemand requires the immediate caller to hold SerializationFormatter permission under
		/// code access security.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The check runs before any AddValue, so a null info fails at once rather than partway
			// through.
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("Id", this.Id);
			info.AddValue("Template", this.Template);
			info.AddValue("PrimaryComponent", this.PrimaryComponent);
			info.AddValue("SecondaryComponent", this.SecondaryComponent);
			info.AddValue("CommonModifiers", this.CommonModifiers);
			info.AddValue("ZeroAmountCommonModifiersData", this.ZeroAmountCommonModifiersData);
			info.AddValue("Course", this.Course);
			info.AddValue("IsCookingStarted", this.IsCookingStarted);
			info.AddValue("PrintTime", this.PrintTime);
			info.AddValue("EstimatedCookingBeginTime", this.EstimatedCookingBeginTime);
			info.AddValue("Processing1BeginTime", this.Processing1BeginTime);
			info.AddValue("Processing2BeginTime", this.Processing2BeginTime);
			info.AddValue("Processing3BeginTime", this.Processing3BeginTime);
			info.AddValue("Processing4BeginTime", this.Processing4BeginTime);
			info.AddValue("ProcessingCompleteTime", this.ProcessingCompleteTime);
			info.AddValue("ServeTime", this.ServeTime);
			info.AddValue("ProcessingStatus", this.ProcessingStatus);
			info.AddValue("CookingTime", this.CookingTime);
			info.AddValue("Kitchen", this.Kitchen);
			info.AddValue("Size", this.Size);
			info.AddValue("Deleted", this.Deleted);
			info.AddValue("ServeGroupNumber", this.ServeGroupNumber);
			info.AddValue("Comment", this.Comment);
			info.AddValue("BaseOrderItemId", this.BaseOrderItemId);
		}

		#endregion

		/// <summary>
		/// Returns the Id held by the Entity base, the value either constructor passed in. Code
		/// that sees this item as IEntity therefore gets the same Guid that is written under "Id".
		/// </summary>
		Guid IEntity.Id => this.Id;
	}
}
