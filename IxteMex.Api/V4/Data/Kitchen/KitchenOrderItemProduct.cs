/*
 * Holds one product line sent to a kitchen, under a Guid id from the Entity base. Besides the
 * product, amount and section, it carries course and serve-group data, a status with a timestamp
 * per processing stage, a comment and modifiers. Every property is a plain setter, so nothing here
 * checks that timestamps run in order or agree with ProcessingStatus. GetObjectData writes
 * nineteen values plus the id, and the private constructor reads the same keys. A new property
 * must be added in both places with the same key and type.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Data.Kitchen;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxteMexApiV4::IxteMex.Api.V4.Data.Assortment;
using IxteMex.Api.V4.Data.Orders;
using IxteMexApiV4::IxteMex.Api.V4.Data.Orders;
using IxteMex.Api.V4.Data.Organization.Sections;
using IxteMexApiV4::IxteMex.Api.V4.Data.Organization.Sections;

namespace IxteMex.Api.V4.Data.Kitchen
{
	[Serializable]
	internal sealed class KitchenOrderItemProduct : IxteMex.Api.Data.Entity, IKitchenOrderItemProduct, ISerializable
	{
		public KitchenOrderItemProduct(Guid id) : base(id)
		{
			// Modifiers starts empty and has a private setter, so callers add to this list rather
			// than replace it.
			Modifiers = new List<IKitchenOrderItemModifier>();
		}

		// IKitchenOrderItemProduct

		public decimal Amount { get; set; }

		public IProduct Product { get; set; }

		public IRestaurantSection Kitchen { get; set; }

		/// <summary>
		/// This is only a flag: setting it removes nothing, and the object still serializes every
		/// field.
		/// </summary>
		public bool Deleted { get; set; }

		public OrderItemCourse Course { get; set; }

		public int ServeGroupNumber { get; set; }

		/// <summary>
		/// This flag is stored apart from ProcessingStatus and the stage times; nothing here
		/// derives one from the others.
		/// </summary>
		public bool IsCookingStarted { get; set; }

		/// <summary>
		/// PrintTime is the one non-nullable timestamp, so an unset value stays DateTime.MinValue
		/// rather than null. The other stage times use null when unset.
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

		/// <summary>
		/// Stored as given, not computed from the stage timestamps.
		/// </summary>
		public TimeSpan? CookingTime { get; set; }

		public IKitchenOrderItemProductComment Comment { get; set; }

		public List<IKitchenOrderItemModifier> Modifiers { get; private set; }

		// ISerializable

		private KitchenOrderItemProduct(SerializationInfo info, StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			Amount = (decimal)info.GetValue("Amount", typeof(decimal));
			Product = (IProduct)info.GetValue("Product", typeof(IProduct));
			Kitchen = (IRestaurantSection)info.GetValue("Kitchen", typeof(IRestaurantSection));
			Deleted = (bool)info.GetValue("Deleted", typeof(bool));
			Course = (OrderItemCourse)info.GetValue("Course", typeof(OrderItemCourse));
			ServeGroupNumber = (int)info.GetValue("ServeGroupNumber", typeof(int));
			IsCookingStarted = (bool)info.GetValue("IsCookingStarted", typeof(bool));
			PrintTime = (DateTime)info.GetValue("PrintTime", typeof(DateTime));
			// Nullable timestamps are read as DateTime?, so a stored null comes back as null
			// instead of failing the cast.
			EstimatedCookingBeginTime = (DateTime?)info.GetValue("EstimatedCookingBeginTime", typeof(DateTime?));
			Processing1BeginTime = (DateTime?)info.GetValue("Processing1BeginTime", typeof(DateTime?));
			Processing2BeginTime = (DateTime?)info.GetValue("Processing2BeginTime", typeof(DateTime?));
			Processing3BeginTime = (DateTime?)info.GetValue("Processing3BeginTime", typeof(DateTime?));
			Processing4BeginTime = (DateTime?)info.GetValue("Processing4BeginTime", typeof(DateTime?));
			ProcessingCompleteTime = (DateTime?)info.GetValue("ProcessingCompleteTime", typeof(DateTime?));
			ServeTime = (DateTime?)info.GetValue("ServeTime", typeof(DateTime?));
			ProcessingStatus = (KitchenOrderItemProcessingStatus)info.GetValue("ProcessingStatus", typeof(KitchenOrderItemProcessingStatus));
			CookingTime = (TimeSpan?)info.GetValue("CookingTime", typeof(TimeSpan?));
			Comment = (IKitchenOrderItemProductComment)info.GetValue("Comment", typeof(IKitchenOrderItemProductComment));
			Modifiers = (List<IKitchenOrderItemModifier>)info.GetValue("Modifiers", typeof(List<IKitchenOrderItemModifier>));
		}

		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");
			// Id is written so the private constructor's base initializer can read it. The order
			// of the other keys does not matter, because reads go by name.
			info.AddValue("Id", Id);
			info.AddValue("Amount", Amount);
			info.AddValue("Product", Product);
			info.AddValue("Kitchen", Kitchen);
			info.AddValue("Deleted", Deleted);
			info.AddValue("Course", Course);
			info.AddValue("ServeGroupNumber", ServeGroupNumber);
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
			info.AddValue("Comment", Comment);
			info.AddValue("Modifiers", Modifiers);
		}
	}
}
