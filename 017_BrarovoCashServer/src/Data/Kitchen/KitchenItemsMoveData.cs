using System;
using System.Collections.Generic;

using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Kitchen
{
    /// <summary> Данные о перемещаемых позициях заказа </summary>
    [FrontRootEntity]
    public sealed class KitchenItemsMoveData : FrontEntity
    {
        /// <summary>
        /// Fixed id, so all moving-item data lives in one stored record.
        /// </summary>
        private static readonly Guid SingleInstanceId = new Guid("C199331E-DA9D-4CAE-B58D-95897652E91C");

        /// <summary> Данные о перемещаемых позициях заказа </summary>
        private readonly ICloneableDictionary<Guid, KitchenItemProcessingData>
            movingItemsData = new CloneSafeSynchronizedDictionary<Guid, KitchenItemProcessingData
                >();

        /// <summary> Конструктор </summary>
        public KitchenItemsMoveData()
            : base(SingleInstanceId)
        {
        }

        /// <summary> Добавление данных о перемещаемом блюде </summary>
        public void Push(Guid itemId, KitchenItemProcessingData movingItemData)
        {
            // Pushing the same item id again overwrites the earlier data rather than adding a
            // second entry.
            movingItemsData[itemId] = movingItemData;
        }

        /// <summary> Удаление данных о перемещаемом блюде </summary>
        public KitchenItemProcessingData Pop(Guid itemId)
        {
            // Returns null for an unknown id; otherwise the entry is removed, so each pushed value
            // can be popped only once.
            if (!movingItemsData.TryGetValue(itemId, out var result))
            {
                return null;
            }

            movingItemsData.Remove(itemId);
            return result;
        }

        /// <summary> Очистка данных о перемещаемых блюдах </summary>
        public bool Clear()
        {
            var wasCleared = false;
            // Returns true only when entries existed, so callers can tell whether anything was
            // removed and needs saving.
            if (this.movingItemsData.Count != 0)
            {
                this.movingItemsData.Clear();
                wasCleared = true;
            }

            return wasCleared;
        }
    }
}
