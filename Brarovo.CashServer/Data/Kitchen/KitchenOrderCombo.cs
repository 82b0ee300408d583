using System;
using System.Collections.Generic;
using System.Linq;

namespace Brarovo.CashServer.Data.Kitchen
{
    /// <summary>
    /// Информация о комбо заказе кухни
    /// </summary>
    [CashServerDataClass]
    public sealed class KitchenOrderCombo : Services.Data.Kitchen.IKitchenOrderCombo
    {
        /// <summary>
        /// Уникальный ID
        /// </summary>
        private readonly Guid id;

        /// <summary>
        /// Комбо
        /// </summary>
        private readonly Services.Data.Orders.IOrderCombo combo;

        /// <summary>
        /// Блюда комбо
        /// </summary>
        private readonly IReadOnlyList<Guid> items = Array.Empty<Guid>();

        /// <summary>
        /// Уникальный ID
        /// </summary>
        public Guid Id => id;

        /// <summary>
        /// Комбо
        /// </summary>
        public Services.Data.Orders.IOrderCombo Combo => combo;

        /// <summary>
        /// Блюда комбо
        /// </summary>
        public IReadOnlyList<Guid> Items => items;

        /// <summary>
        /// Used only by deserialization; Items stays empty if nothing is stored.
        /// </summary>
        private KitchenOrderCombo() {}

        public KitchenOrderCombo(Guid id,
                                 Services.Data.Orders.IOrderCombo combo,
                                 IEnumerable<Guid> items)
        {
            // Combo itself may be null; only the item list is checked.
            if (items == null) throw new ArgumentNullException(nameof(items));
            if (items.Any(i => i == null)) throw new ArgumentException("Collection contains null elements", nameof(items));

            this.id = id;
            this.combo = combo;
            // Copied so the instance keeps its own list of item ids.
            this.items = items.ToList();
        }
    }
}
