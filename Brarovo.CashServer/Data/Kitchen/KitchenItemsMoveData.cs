/*
 * A root entity with a fixed id that holds processing snapshots keyed by item id. Push stores a
 * snapshot, Pop hands it back once, and Clear drops them all.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Kitchen
{
	[FrontRootEntity]
	public sealed class KitchenItemsMoveData : FrontEntity
	{
		private static readonly Guid SingleInstanceId = new Guid("C199331E-DA9D-4CAE-B58D-95897652E91C");

		private readonly ICloneableDictionary<Guid, KitchenItemProcessingData> movingItemsData = new CloneSafeSynchronizedDictionary<Guid, KitchenItemProcessingData>();

		public KitchenItemsMoveData() : base(SingleInstanceId)
		{
		}

		/// <summary>
		/// Uses the indexer, so pushing the same id twice keeps only the latest snapshot.
		/// </summary>
		internal void Push(Guid itemId, KitchenItemProcessingData movingItemData)
		{
			movingItemsData[itemId] = movingItemData;
		}

		/// <summary>
		/// Removes the entry on success, so a second Pop for the same id returns null.
		/// </summary>
		internal KitchenItemProcessingData Pop(Guid itemId)
		{
			KitchenItemProcessingData result;
			if (movingItemsData.TryGetValue(itemId, out result))
			{
				movingItemsData.Remove(itemId);
				return result;
			}
			return null;
		}

		/// <summary>
		/// Returns false when nothing was stored, and true only if entries were actually removed.
		/// </summary>
		internal bool Clear()
		{
			if (movingItemsData.Count == 0)
			{
				return false;
			}
			movingItemsData.Clear();
			return true;
		}
	}
}
