/*
 * Holds an immutable snapshot of a kitchen item's processing status and its stage timestamps,
 * copied from a builder. KitchenItemsMoveData stores these snapshots by item id. Default is one
 * shared instance whose status is the enum's default value and whose times are all null.
 */
using System;

namespace Brarovo.CashServer.Data.Kitchen
{
	internal sealed class KitchenItemProcessingData
	{
		private readonly Brarovo.CashServer.Services.Data.Kitchen.ProductProcessingStatus status;

		private readonly DateTime? estimatedCookingBeginTime;

		private readonly DateTime? processing1BeginTime;

		private readonly DateTime? processing2BeginTime;

		private readonly DateTime? processing3BeginTime;

		private readonly DateTime? processing4BeginTime;

		private readonly DateTime? processingCompletedTime;

		private readonly DateTime? serveTime;

		/// <summary>
		/// Every caller gets the same object, which cannot be altered because all its fields are
		/// readonly.
		/// </summary>
		public static KitchenItemProcessingData Default
		{
			get
			{
				return KitchenItemProcessingData.defaultInstance;
			}
		}

		/// <summary>
		/// Used by the defaultInstance field, which is why every value stays at its type default.
		/// </summary>
		private KitchenItemProcessingData()
		{
		}

		/// <summary>
		/// Values are copied once, so later changes to the builder are not reflected in this
		/// snapshot.
		/// </summary>
		public KitchenItemProcessingData(Brarovo.CashServer.EntityBuilders.Kitchen.KitchenOrderItemBuilder kitchenOrderItem)
		{
			if (kitchenOrderItem == null)
			{
				throw new ArgumentNullException("kitchenOrderItem");
			}
			// Status and all seven times come from the same builder at the same moment, so they
			// describe one consistent state.
			this.status = kitchenOrderItem.ProcessingStatus;
			this.estimatedCookingBeginTime = kitchenOrderItem.EstimatedCookingBeginTime;
			this.processing1BeginTime = kitchenOrderItem.Processing1BeginTime;
			this.processing2BeginTime = kitchenOrderItem.Processing2BeginTime;
			this.processing3BeginTime = kitchenOrderItem.Processing3BeginTime;
			this.processing4BeginTime = kitchenOrderItem.Processing4BeginTime;
			this.processingCompletedTime = kitchenOrderItem.ProcessingCompletedTime;
			this.serveTime = kitchenOrderItem.ServeTime;
		}

		public Brarovo.CashServer.Services.Data.Kitchen.ProductProcessingStatus Status
		{
			get
			{
				return this.status;
			}
		}

		public DateTime? EstimatedCookingBeginTime
		{
			get
			{
				return this.estimatedCookingBeginTime;
			}
		}

		public DateTime? Processing1BeginTime
		{
			get
			{
				return this.processing1BeginTime;
			}
		}

		public DateTime? Processing2BeginTime
		{
			get
			{
				return this.processing2BeginTime;
			}
		}

		public DateTime? Processing3BeginTime
		{
			get
			{
				return this.processing3BeginTime;
			}
		}

		public DateTime? Processing4BeginTime
		{
			get
			{
				return this.processing4BeginTime;
			}
		}

		public DateTime? ProcessingCompletedTime
		{
			get
			{
				return this.processingCompletedTime;
			}
		}

		public DateTime? ServeTime
		{
			get
			{
				return this.serveTime;
			}
		}

		/// <summary>
		/// Static field initializers run before Default is first read, so declaring this field
		/// after the property is harmless.
		/// </summary>
		private static readonly KitchenItemProcessingData defaultInstance = new KitchenItemProcessingData();
	}
}
