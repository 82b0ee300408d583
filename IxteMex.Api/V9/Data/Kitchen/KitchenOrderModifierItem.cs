/*
 * Describes a modifier on a kitchen product or component: its product, amount, flags, kitchen
 * section and BaseOrderModifierId. It also carries the same status and cooking-time fields as the
 * item classes. The extern alias separates the IxteMexApiV9 namespaces, reached with the
 * IxteMexApiV9:: qualifier, from the unqualified IxteMex.Api.Data that supplies Entity. Instances
 * travel inside the Modifiers and CommonModifiers lists of the item classes. Each one round-trips
 * through keyed GetObjectData and the private constructor.
 */
extern alias IxteMexApiV9;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV9::IxteMex.Api.Data;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IxteMexApiV9::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV9::IxteMex.Api.Data.Kitchen;
using IxteMexApiV9::IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data;

namespace IxteMex.Api.V9.Data.Kitchen
{
	#region KitchenOrderModifierItem's aggregation

	[Serializable]
	internal sealed class KitchenOrderModifierItem : Entity, IKitchenOrderModifierItem, ISerializable
	{
		/// <summary>
		/// Only the identity is fixed at construction; every other value is set afterwards and
		/// defaults to null, zero or false.
		/// </summary>
		public KitchenOrderModifierItem(Guid id) : base(id) { }

		public decimal Amount { get; set; }

		/// <summary>
		/// This is stored and serialized as a plain flag. Nothing in this class combines Amount
		/// with a parent item's amount.
		/// </summary>
		public bool AmountIndependentOfParentAmount { get; set; }

		public bool IsHidden { get; set; }

		public IProduct Product { get; set; }

		public IRestaurantSection Kitchen { get; set; }

		public bool Deleted { get; set; }

		/// <summary>
		/// The cooking times are nullable and round-trip as null when unset. Unlike the item
		/// classes, a modifier has no PrintTime, Course or IsCookingStarted.
		/// </summary>
		public DateTime? EstimatedCookingBeginTime { get; set; }

		public DateTime? Processing1BeginTime { get; set; }

		public DateTime? Processing2BeginTime { get; set; }

		public DateTime? Processing3BeginTime { get; set; }

		public DateTime? Processing4BeginTime { get; set; }

		public DateTime? ProcessingCompleteTime { get; set; }

		public DateTime? ServeTime { get; set; }

		public KitchenOrderItemProcessingStatus ProcessingStatus { get; set; }

		public TimeSpan? CookingTime { get; set; }

		public bool IsSeparate { get; set; }

		public Guid BaseOrderModifierId { get; set; }

		public FoodValue FoodValue { get; set; }

		#region Serialization

		/// <summary>
		/// The formatter calls this constructor. Entity receives the stored Id before the body
		/// restores the remaining values, and each GetValue throws SerializationException if its
		/// key was never written.
		/// </summary>
		private KitchenOrderModifierItem(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof(Guid)))
		{
			Amount = (decimal) info.GetValue("Amount", typeof(decimal));
			AmountIndependentOfParentAmount = (bool) info.GetValue("AmountIndependentOfParentAmount", typeof(bool));
			IsHidden = (bool) info.GetValue("IsHidden", typeof(bool));
			Product = (IProduct) info.GetValue("Product", typeof(IProduct));
			Kitchen = (IRestaurantSection) info.GetValue("Kitchen", typeof(IRestaurantSection));
			Deleted = (bool) info.GetValue("Deleted", typeof(bool));
			EstimatedCookingBeginTime = (DateTime?) info.GetValue("EstimatedCookingBeginTime", typeof(DateTime?));
			Processing1BeginTime = (DateTime?) info.GetValue("Processing1BeginTime", typeof(DateTime?));
			Processing2BeginTime = (DateTime?) info.GetValue("Processing2BeginTime", typeof(DateTime?));
			Processing3BeginTime = (DateTime?) info.GetValue("Processing3BeginTime", typeof(DateTime?));
			Processing4BeginTime = (DateTime?) info.GetValue("Processing4BeginTime", typeof(DateTime?));
			ProcessingCompleteTime = (DateTime?) info.GetValue("ProcessingCompleteTime", typeof(DateTime?));
			ServeTime = (DateTime?) info.GetValue("ServeTime", typeof(DateTime?));
			ProcessingStatus = (KitchenOrderItemProcessingStatus) info.GetValue("ProcessingStatus", typeof(KitchenOrderItemProcessingStatus));
			CookingTime = (TimeSpan?) info.GetValue("CookingTime", typeof(TimeSpan?));
			IsSeparate = (bool) info.GetValue("IsSeparate", typeof(bool));
			BaseOrderModifierId = (Guid) info.GetValue("BaseOrderModifierId", typeof(Guid));
			// The key comes from nameof and equals "FoodValue". It therefore changes if the
			// property is renamed, which would break reading previously stored data.
			FoodValue = (FoodValue)info.GetValue(nameof(FoodValue), typeof(FoodValue));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}
			// Each key must match the string read in the private constructor. Product and Kitchen
			// are stored as references and serialized by the formatter in the same graph.
			info.AddValue("Id", Id);
			info.AddValue("Amount", Amount);
			info.AddValue("AmountIndependentOfParentAmount", AmountIndependentOfParentAmount);
			info.AddValue("IsHidden", IsHidden);
			info.AddValue("Product", Product);
			info.AddValue("Kitchen", Kitchen);
			info.AddValue("Deleted", Deleted);
			info.AddValue("EstimatedCookingBeginTime", EstimatedCookingBeginTime);
			info.AddValue("Processing1BeginTime", Processing1BeginTime);
			info.AddValue("Processing2BeginTime", Processing2BeginTime);
			info.AddValue("Processing3BeginTime", Processing3BeginTime);
			info.AddValue("Processing4BeginTime", Processing4BeginTime);
			info.AddValue("ProcessingCompleteTime", ProcessingCompleteTime);
			info.AddValue("ServeTime", ServeTime);
			info.AddValue("ProcessingStatus", ProcessingStatus);
			info.AddValue("CookingTime", CookingTime);
			info.AddValue("IsSeparate", IsSeparate);
			info.AddValue("BaseOrderModifierId", BaseOrderModifierId);
			info.AddValue(nameof(FoodValue), FoodValue);
		}

		#endregion
	}

	#endregion
}
