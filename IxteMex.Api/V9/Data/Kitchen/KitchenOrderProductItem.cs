/*
 * Holds a single-product line of a kitchen order. That line has a product, an amount, a size,
 * modifiers and zero-amount modifier data, a food value, a course, a serve group, a comment, a
 * kitchen section, and the cooking status with its timestamps. Its status and timing fields match
 * KitchenOrderCompoundItem one for one. Product, Amount, Modifiers and FoodValue stand in place of
 * the template and two components. Serialization is keyed: GetObjectData writes every property
 * under its own name, and the private constructor reads the same names back, passing the stored Id
 * to Entity's constructor first.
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
	#region KitchenOrderProductItem's aggregation
	[Serializable]
	internal sealed class KitchenOrderProductItem : Entity, IKitchenOrderProductItem, ISerializable
	{
		/// <summary>
		/// Only the Id is set here; the rest is assigned through setters, so the lists and
		/// references stay null until populated.
		/// </summary>
		public KitchenOrderProductItem(Guid id) : base(id) { }

		public decimal Amount { get; set; }

		public IProduct Product { get; set; }

		/// <summary>
		/// The internal setter limits replacement of the list to this assembly; callers using
		/// IKitchenOrderProductItem see it read-only.
		/// </summary>
		public IReadOnlyList<IKitchenOrderModifierItem> Modifiers { get; internal set; }

		public IReadOnlyList<IKitchenOrderZeroAmountModifierData> ZeroAmountModifiersData { get; internal set; }

		public FoodValue FoodValue { get; set; }

		public OrderItemCourse Course { get; set; }

		public bool IsCookingStarted { get; set; }

		/// <summary>
		/// PrintTime is a plain DateTime and holds DateTime.MinValue until assigned. The other
		/// times are nullable and stay null until their stage is recorded.
		/// </summary>
		public DateTime PrintTime { get; set; }

		public DateTime? EstimatedCookingBeginTime { get; set; }

		public DateTime? Processing1BeginTime { get; set; }

		public DateTime? Processing2BeginTime { get; set; }

		public DateTime? Processing3BeginTime { get; set; }

		public DateTime? Processing4BeginTime { get; set; }

		public DateTime? ProcessingCompleteTime { get; set; }

		public DateTime? ServeTime { get; set; }
		
		/// <summary>
		/// An instance that has not been assigned a status holds the enum's zero value, and that
		/// value is what gets serialized.
		/// </summary>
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
		/// Entity takes its Id through the base-constructor call, so "Id" is read before the body
		/// runs. Every later key must also exist in the stream, or GetValue throws
		/// SerializationException.
		/// </summary>
		private KitchenOrderProductItem(SerializationInfo info, StreamingContext context)
			: base((Guid) info.GetValue("Id", typeof(Guid)))
		{
			Amount = (decimal) info.GetValue("Amount", typeof(decimal));
			Product = (IProduct) info.GetValue("Product", typeof(IProduct));
			Modifiers = (IReadOnlyList<IKitchenOrderModifierItem>) info.GetValue("Modifiers", typeof(IReadOnlyList<IKitchenOrderModifierItem>));
			ZeroAmountModifiersData = (IReadOnlyList<IKitchenOrderZeroAmountModifierData>) info.GetValue("ZeroAmountModifiersData", typeof(IReadOnlyList<IKitchenOrderZeroAmountModifierData>));
			// This literal "FoodValue" is the same key the other classes produce with
			// nameof(FoodValue). Changing either one alone would make the stored names diverge.
			FoodValue = (FoodValue) info.GetValue("FoodValue", typeof(FoodValue));
			Course = (OrderItemCourse) info.GetValue("Course", typeof(OrderItemCourse));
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
			// The comment is restored as a reference from the same serialized graph, and a null
			// comment comes back as null.
			Comment = (IKitchenOrderCookingItemComment) info.GetValue("Comment", typeof(IKitchenOrderCookingItemComment));
			BaseOrderItemId = (Guid) info.GetValue("BaseOrderItemId", typeof(Guid));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}
			// Keys must match the private constructor's strings exactly. The order of the AddValue
			// calls is free because values are retrieved by name.
			info.AddValue("Id", Id);
			info.AddValue("Amount", Amount);
			info.AddValue("Product", Product);
			info.AddValue("Modifiers", Modifiers);
			info.AddValue("ZeroAmountModifiersData", ZeroAmountModifiersData);
			info.AddValue("FoodValue", FoodValue);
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
			info.AddValue("Kitchen",  Kitchen);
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
