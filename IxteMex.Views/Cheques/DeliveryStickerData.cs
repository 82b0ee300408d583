/*
 * Derives the cooking place and the number of delivery stickers for one cooking order item, or for
 * a choice binding entry of it that is cooked apart from the main dish. When an entry is present
 * it takes precedence over the item for both values.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;

namespace IxteMex.Views.Cheques
{
    internal sealed class DeliveryStickerData
    {
        /// <summary>
        /// An entry reports its own cooking place through GetCookingPlace, so it can differ from
        /// the place of its parent item.
        /// </summary>
        internal IRestaurantSection CookingPlace => entry != null ? entry.GetCookingPlace() : item.CookingPlace;

        internal int CopiesCount
        {
            get
            {
                if (entry != null)
                {
                    // Fractional amounts round up, so 2.5 portions give 3 stickers and 0.2 gives
                    // 1.
                    return entry.Dish.UseBalanceForSell
                        ? 1 // Костыль для разового пересоздания стикеров заказов с частично отдаными блюдами во время переустановки.
                        : (int) Math.Ceiling(entry.Amount);
                }

                if (item is IProductOrderItem productOrderItem)
                {
                    return productOrderItem.Dish.UseBalanceForSell
                        ? 1 // Костыль для разового пересоздания стикеров заказов с частично отдаными блюдами во время переустановки.
                        : (int) Math.Ceiling(productOrderItem.Amount);
                }

                // Any item that is neither an entry-backed sticker nor a product item is cast as
                // compound; another item type throws InvalidCastException here.
                var compoundOrderItem = (ICompoundOrderItem) item;

                // Both halves share the stickers, so primary 0.5 plus secondary 0.5 gives 1
                // sticker, not 2.
                return compoundOrderItem.SecondaryComponent != null
                    ? (int) Math.Ceiling(compoundOrderItem.PrimaryComponent.Amount + compoundOrderItem.SecondaryComponent.Amount)
                    : (int) Math.Ceiling(compoundOrderItem.PrimaryComponent.Amount);
            }
        }

        internal DeliveryStickerData(ICookingOrderItem item)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            this.item = item;
        }

        /// <summary>
        /// Chains to the item constructor, so a null item is rejected before the entry is checked.
        /// </summary>
        internal DeliveryStickerData(ICookingOrderItem item, IChoiceBindingEntry entry) : this(item)
        {
            if (entry == null)
                throw new ArgumentNullException("entry");

            // Entries cooked with the main dish are already covered by the main dish's sticker.
            if (entry.GetCookWithMainDish())
                throw new InvalidOperationException("Entry should cook separately from main dish to have its own sticker.");

            this.entry = entry;
        }

        private readonly IChoiceBindingEntry entry;
        private readonly ICookingOrderItem item;
    }
}
