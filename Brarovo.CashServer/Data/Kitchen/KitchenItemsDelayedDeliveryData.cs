using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Kitchen
{
	/// <summary>
	/// Undelivered items on orders to the kitchen display, because of delayed delivery setting.
	/// </summary>
	[FrontRootEntity]
    internal sealed class KitchenItemsDelayedDeliveryData : FrontEntity
	{
        /// <summary>
        /// This fixed id is passed to the base, so every instance stands for the same single
        /// entity.
        /// </summary>
        private static readonly Guid SingleInstanceId = new Guid("F25BF402-3A8C-434B-9F9C-45B54B43A9F6");

        private readonly ICloneableList<KitchenItemsDelayedStateToSet> undeliveredOrderItems = new CloneSafeSynchronizedList<KitchenItemsDelayedStateToSet>(); 
 
		public KitchenItemsDelayedDeliveryData()
            : base(SingleInstanceId)
		{
        }

		/// <summary>
		/// Returns the stored list itself, not a copy, so changes made through Items change the
		/// entity.
		/// </summary>
		public IList<KitchenItemsDelayedStateToSet> Items => undeliveredOrderItems;
	}
}
