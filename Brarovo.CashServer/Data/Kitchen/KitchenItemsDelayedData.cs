/*
 * A root entity with a fixed id that keeps a synchronized list of delayed state changes for order
 * items.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Kitchen
{
	[FrontRootEntity]
	internal sealed class KitchenItemsDelayedData : FrontEntity
	{
		private static readonly Guid SingleInstanceId = new Guid("F25BF402-3A8C-434B-9F9C-45B54B43A9F6");

		private readonly ICloneableList<KitchenItemsDelayedStateToSet> pendingOrderItems = new CloneSafeSynchronizedList<KitchenItemsDelayedStateToSet>();

		public KitchenItemsDelayedData() : base(SingleInstanceId)
		{
		}

		/// <summary>
		/// Items returns the live list itself, so callers add and remove entries directly.
		/// </summary>
		public IList<KitchenItemsDelayedStateToSet> Items
		{
			get
			{
				return pendingOrderItems;
			}
		}
	}
}
