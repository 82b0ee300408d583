/*
 * Serves as the base for every kitchen order item. It holds the item's identity, its kitchen
 * section and cooking place type, its processing status with four stage start times, and its
 * completion, serve, estimated-start and delete times, together with external data and a revision.
 * The protected constructor sets all of these once, and the properties only read them. Equality
 * and hashing use Id alone, so two snapshots of the same item with different revisions compare
 * equal. Subclasses supply IsSeparate and both GetCookingTime overloads.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.Framework.Data;
using System.Collections.Generic;
using ExternalDataItem = Brarovo.CashServer.Services.Data.ExternalDataItem;
 

namespace Brarovo.CashServer.Data.Kitchen
{
	[CashServerDataClass]
	public abstract class KitchenOrderItem : IKitchenOrderItem
	{
		/// <summary>
		/// The only field used by Equals and GetHashCode; the constructor does not check it for
		/// Guid.Empty.
		/// </summary>
		private readonly Guid id;

		private readonly Guid baseOrderItemId;

		[DefaultType(typeof(RestaurantSection))]
		private readonly IRestaurantSection kitchen;

		[DefaultType(typeof(CookingPlaceType))]
		private readonly ICookingPlaceType cookingPlaceType;

		/// <summary>
		/// Null means the item is not deleted; the Deleted property is derived from this field
		/// alone.
		/// </summary>
		private readonly DateTime? deleteTime;

		/// <summary>
		/// An explicit cooking time. Null leaves any fallback to the subclasses' GetCookingTime
		/// implementations.
		/// </summary>
		private readonly TimeSpan? cookingTime;

		private readonly ProductProcessingStatus processingStatus;

		private readonly DateTime? processing1BeginTime;

		private readonly DateTime? processing2BeginTime;

		private readonly DateTime? processing3BeginTime;

		private readonly DateTime? processing4BeginTime;

		private readonly DateTime? processingCompletedTime;

		private readonly DateTime? serveTime;

		private readonly DateTime? estimatedCookingBeginTime;

		/// <summary>
		/// Holds a private copy made by the constructor, and the ExternalData property returns this
		/// same dictionary instance.
		/// </summary>
		private readonly Dictionary<string, ExternalDataItem> externalData;

		private readonly int revision;

		/// <summary>
		/// Leaves every field at its default, including a null externalData, kitchen and
		/// cookingPlaceType.
		/// </summary>
		protected KitchenOrderItem()
		{ }

		/// <summary>
		/// Only kitchen, cookingPlaceType and externalData are null-checked. The nullable times and
		/// cookingTime are stored exactly as passed, with null meaning "not set".
		/// </summary>
		protected KitchenOrderItem(Guid id, Guid baseOrderItemId, IRestaurantSection kitchen, ICookingPlaceType cookingPlaceType, DateTime? deleteTime, TimeSpan? cookingTime, ProductProcessingStatus processingStatus, DateTime? processing1BeginTime, DateTime? processing2BeginTime, DateTime? processing3BeginTime, DateTime? processing4BeginTime, DateTime? processingCompletedTime, DateTime? serveTime, DateTime? estimatedCookingBeginTime, Dictionary<string, ExternalDataItem> externalData, int revision)
		{
			if (kitchen == null) throw new ArgumentNullException("kitchen");
			if (cookingPlaceType == null) throw new ArgumentNullException("cookingPlaceType");
			if (externalData == null) throw new ArgumentNullException("externalData");

			this.id = id;
			this.baseOrderItemId = baseOrderItemId;
			this.kitchen = kitchen;
			this.cookingPlaceType = cookingPlaceType;
			this.deleteTime = deleteTime;
			this.cookingTime = cookingTime;
			this.processingStatus = processingStatus;
			this.processing1BeginTime = processing1BeginTime;
			this.processing2BeginTime = processing2BeginTime;
			this.processing3BeginTime = processing3BeginTime;
			this.processing4BeginTime = processing4BeginTime;
			this.processingCompletedTime = processingCompletedTime;
			this.serveTime = serveTime;
			this.estimatedCookingBeginTime = estimatedCookingBeginTime;
			// Copies the caller's dictionary, so the caller's later edits do not reach
			// ExternalData.
			this.externalData = externalData.ToDictionary(p => p.Key, p => p.Value);
			this.revision = revision;
		}

		/// <summary>
		/// Each subclass decides this value; KitchenOrderCookingItem seals it to true.
		/// </summary>
		public abstract bool IsSeparate { get; }
		public abstract TimeSpan? GetCookingTime();
		/// <summary>
		/// The peak-aware overload must always produce a duration, unlike the nullable overload
		/// above it, which may return null.
		/// </summary>
		public abstract TimeSpan GetCookingTime(bool isTimePeak);

		public Guid Id                                               { get { return id; } }
		public Guid BaseOrderItemId                                  { get { return baseOrderItemId; } }
		[NotNull] public IRestaurantSection Kitchen                  { get { return kitchen; } }
		[NotNull] public ICookingPlaceType CookingPlaceType          { get { return cookingPlaceType; } }
		/// <summary>
		/// True exactly when deleteTime has a value, so setting a delete time is what marks an item
		/// as deleted.
		/// </summary>
		public bool Deleted                                          { get { return deleteTime.HasValue; } }
		public DateTime? DeleteTime                                  { get { return deleteTime; } }
		public TimeSpan? CookingTime                                 { get { return cookingTime; } }
		public ProductProcessingStatus ProcessingStatus              { get { return processingStatus; } }
		public DateTime? Processing1BeginTime                        { get { return processing1BeginTime; } }
		public DateTime? Processing2BeginTime                        { get { return processing2BeginTime; } }
		public DateTime? Processing3BeginTime                        { get { return processing3BeginTime; } }
		public DateTime? Processing4BeginTime                        { get { return processing4BeginTime; } }
		public DateTime? ProcessingCompletedTime                     { get { return processingCompletedTime; } }
		public DateTime? ServeTime                                   { get { return serveTime; } }
		public DateTime? EstimatedCookingBeginTime                   { get { return estimatedCookingBeginTime; } }
		[NotNull] public Dictionary<string, ExternalDataItem> ExternalData { get { return externalData; } }
		public int Revision                                          { get { return revision; } }

		/// <summary>
		/// Hashes only Id, which keeps it consistent with Equals, so items work as keys in
		/// dictionaries and sets.
		/// </summary>
		public override int GetHashCode()
		{
			return Id.GetHashCode();
		}

		/// <summary>
		/// Any KitchenOrderItem subclass with the same Id is equal, whatever its concrete type or
		/// other field values. A null or non-item argument returns false.
		/// </summary>
		public override bool Equals(object obj)
		{
			var that = obj as KitchenOrderItem;
			return that != null && Id.Equals(that.Id);
		}
	}
}
