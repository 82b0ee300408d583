/*
 * Holds a single-product kitchen order item: product, amount, modifiers and the cooking timeline,
 * serialized by hand. It carries the same timeline, kitchen, size, deletion, serve-group, comment
 * and base-item properties as KitchenOrderCompoundItem, under identical keys. The two classes
 * differ in their content keys: "Product", "Amount" and "Modifiers" here, against template and
 * component keys there. GetObjectData writes every property, and the private constructor reads
 * each back and sends "Id" to Entity first. Nested modifier items and comments serialize through
 * their own classes when those are the instances held.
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

	[Serializable]
	internal sealed class KitchenOrderProductItem : Entity, IKitchenOrderProductItem, ISerializable
	{
		/// <summary>
		/// Only the Id reaches Entity. Properties keep defaults, e.g. Amount 0, Deleted false,
		/// PrintTime DateTime.MinValue, until set.
		/// </summary>
		public KitchenOrderProductItem(Guid id)
			: base(id)
		{
		}
		
		#region IKitchenOrderCookingItem

		/// <summary>
		/// Decimal keeps fractional amounts exact across serialization, e.g. 0.5 comes back as 0.5.
		/// </summary>
		public decimal Amount { get; set; }

		public IProduct Product { get; set; }

		/// <summary>
		/// Only this assembly can assign the list. It is written as one object under "Modifiers",
		/// so its concrete type must itself be serializable.
		/// </summary>
		public IReadOnlyList<IKitchenOrderModifierItem> Modifiers { get; internal set; }

		public IReadOnlyList<IKitchenOrderZeroAmountModifierData> ZeroAmountModifiersData { get; internal set; }

		public OrderItemCourse Course { get; set; }

		public bool IsCookingStarted { get; set; }

		/// <summary>
		/// Not nullable, so an item never printed comes back as DateTime.MinValue rather than null.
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
		/// The formatter calls this private constructor by reflection. Reads are matched by key
		/// name, not position. Every key must be present, or GetValue throws
		/// SerializationException.
		/// </summary>
		private KitchenOrderProductItem(SerializationInfo info, StreamingContext context)

			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			// The unboxing cast works because GetObjectData always writes a decimal under
			// "Amount".
			this.Amount = (decimal)info.GetValue("Amount", typeof(decimal));
			this.Product = (IProduct)info.GetValue("Product", typeof(IProduct));
			this.Modifiers = (IReadOnlyList<IKitchenOrderModifierItem>)info.GetValue("Modifiers", typeof(IReadOnlyList<IKitchenOrderModifierItem>));
			this.ZeroAmountModifiersData = (IReadOnlyList<IKitchenOrderZeroAmountModifierData>)info.GetValue("ZeroAmountModifiersData", typeof(IReadOnlyList<IKitchenOrderZeroAmountModifierData>));
			this.Course = (OrderItemCourse)info.GetValue("Course", typeof(OrderItemCourse));
			this.IsCookingStarted = (bool)info.GetValue("IsCookingStarted", typeof(bool));

			// A plain DateTime read. It cannot be null here, unlike the nullable times that
			// follow.
			this.PrintTime = (DateTime)info.GetValue("PrintTime", typeof(DateTime));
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
		/// The LinkDemand requires SerializationFormatter permission from the immediate caller.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// A null info throws before any value is written.
			if (info == null)
				throw new ArgumentNullException("info");

			// Each key string here must equal the one read in the constructor. The shared timeline
			// keys also match KitchenOrderCompoundItem, so both item kinds store these fields
			// under the same names.
			info.AddValue("Id", this.Id);
			info.AddValue("Amount", this.Amount);
			info.AddValue("Product", this.Product);
			info.AddValue("Modifiers", this.Modifiers);
			info.AddValue("ZeroAmountModifiersData", this.ZeroAmountModifiersData);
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
		/// Returns the Entity-held Guid that was passed to the constructor and is written under
		/// "Id".
		/// </summary>
		Guid IEntity.Id => this.Id;
	}
}
