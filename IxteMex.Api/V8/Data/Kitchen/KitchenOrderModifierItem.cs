/*
 * Holds one modifier on a kitchen order item: amount, product, kitchen section, flags and its own
 * cooking timeline, serialized by hand. Product items and components hold these in Modifiers, and
 * the compound item holds them in CommonModifiers. GetObjectData writes every property under a
 * key. The private constructor reads them back in the same order and sends "Id" to Entity.
 */
extern alias IxteMexApiV8;
namespace IxteMex.Api.V8.Data.Kitchen
{
	using System;
	using System.Runtime.Serialization;
	using System.Security.Permissions;

	using IxteMex.Api.Data;
	using IxteMexApiV8::IxteMex.Api.Data.Assortment;
	using IxteMexApiV8::IxteMex.Api.Data.Common;
	using IxteMexApiV8::IxteMex.Api.Data.Kitchen;
	using IxteMexApiV8::IxteMex.Api.Data.Organization.Sections;

	[Serializable]
	internal sealed class KitchenOrderModifierItem : Entity, IKitchenOrderModifierItem, ISerializable
	{
		/// <summary>
		/// Only the Id is set here. The timeline stays null and the flags false until a caller
		/// fills them.
		/// </summary>
		public KitchenOrderModifierItem(Guid id)
			: base(id)
		{
		}
		
		#region IKitchenOrderModifierItem

		public decimal Amount { get; set; }

		/// <summary>
		/// Stored as a plain bool. It round-trips unchanged and defaults to false.
		/// </summary>
		public bool AmountIndependentOfParentAmount { get; set; }

		public bool IsHidden { get; set; }

		public IProduct Product { get; set; }

		public IRestaurantSection Kitchen { get; set; }

		public bool Deleted { get; set; }

		/// <summary>
		/// These timestamps are nullable, so a stage never reached round-trips as null. This class
		/// has no non-nullable PrintTime, unlike the product and compound items.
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

		/// <summary>
		/// A Guid value type. It serializes as Guid.Empty when never set, never as null.
		/// </summary>
		public Guid BaseOrderModifierId { get; set; }

		#endregion

		#region ISerializable

		/// <summary>
		/// Each key read here must exist in the stream. A stream lacking, for example, "IsSeparate"
		/// throws SerializationException at that GetValue.
		/// </summary>
		private KitchenOrderModifierItem(SerializationInfo info, StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			this.Amount = (decimal)info.GetValue("Amount", typeof(decimal));
			this.AmountIndependentOfParentAmount = (bool)info.GetValue("AmountIndependentOfParentAmount", typeof(bool));
			this.IsHidden = (bool)info.GetValue("IsHidden", typeof(bool));
			this.Product = (IProduct)info.GetValue("Product", typeof(IProduct));
			this.Kitchen = (IRestaurantSection)info.GetValue("Kitchen", typeof(IRestaurantSection));
			this.Deleted = (bool)info.GetValue("Deleted", typeof(bool));

			this.EstimatedCookingBeginTime = (DateTime?)info.GetValue("EstimatedCookingBeginTime", typeof(DateTime?));
			this.Processing1BeginTime = (DateTime?)info.GetValue("Processing1BeginTime", typeof(DateTime?));
			this.Processing2BeginTime = (DateTime?)info.GetValue("Processing2BeginTime", typeof(DateTime?));
			this.Processing3BeginTime = (DateTime?)info.GetValue("Processing3BeginTime", typeof(DateTime?));
			this.Processing4BeginTime = (DateTime?)info.GetValue("Processing4BeginTime", typeof(DateTime?));
			this.ProcessingCompleteTime = (DateTime?)info.GetValue("ProcessingCompleteTime", typeof(DateTime?));
			this.ServeTime = (DateTime?)info.GetValue("ServeTime", typeof(DateTime?));
			this.ProcessingStatus = (KitchenOrderItemProcessingStatus)info.GetValue("ProcessingStatus", typeof(KitchenOrderItemProcessingStatus));
			this.CookingTime = (TimeSpan?)info.GetValue("CookingTime", typeof(TimeSpan?));
			// The unboxing cast to bool never sees null, because GetObjectData always writes a
			// bool under this key.
			this.IsSeparate = (bool)info.GetValue("IsSeparate", typeof(bool));
			this.BaseOrderModifierId = (Guid)info.GetValue("BaseOrderModifierId", typeof(Guid));
		}

		/// <summary>
		/// The immediate caller must hold SerializationFormatter permission because of the
		/// LinkDemand.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			// This list of keys and the reads in the constructor must stay in step one for one. A
			// key written here but never read is ignored on load.
			info.AddValue("Id", this.Id);
			info.AddValue("Amount", this.Amount);
			info.AddValue("AmountIndependentOfParentAmount", this.AmountIndependentOfParentAmount);
			info.AddValue("IsHidden", this.IsHidden);
			info.AddValue("Product", this.Product);
			info.AddValue("Kitchen", this.Kitchen);
			info.AddValue("Deleted", this.Deleted);
			info.AddValue("EstimatedCookingBeginTime", this.EstimatedCookingBeginTime);
			info.AddValue("Processing1BeginTime", this.Processing1BeginTime);
			info.AddValue("Processing2BeginTime", this.Processing2BeginTime);
			info.AddValue("Processing3BeginTime", this.Processing3BeginTime);
			info.AddValue("Processing4BeginTime", this.Processing4BeginTime);
			info.AddValue("ProcessingCompleteTime", this.ProcessingCompleteTime);
			info.AddValue("ServeTime", this.ServeTime);
			info.AddValue("ProcessingStatus", this.ProcessingStatus);
			info.AddValue("CookingTime", this.CookingTime);
			info.AddValue("IsSeparate", this.IsSeparate);
			info.AddValue("BaseOrderModifierId", this.BaseOrderModifierId);
		}

		#endregion

		/// <summary>
		/// Maps the interface's Id onto the Guid held by Entity, the same value serialized under
		/// "Id".
		/// </summary>
		Guid IEntity.Id => this.Id;
	}
}
