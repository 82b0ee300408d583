/*
 * Builds template models for stickers of an order: one per dish to print and one per
 * dish-and-modifier pair printed separately. Each sticker is numbered with a caller-supplied
 * sticker number and count. Create validates the item lists and common data and converts the
 * common data once through a shared ConvertContext. Each sticker converts the order through that
 * context, then fetches its dish and modifier by id. Compound dishes are exposed as a primary
 * component plus an optional secondary component.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;

namespace Brarovo.CashServer.Cheques.Razor.ChequeModels
{
    internal sealed class DeliveryStickerForRegularOrder : ChequeBase, IDeliveryStickerForRegularOrder
    {
        private DeliveryStickerForRegularOrder(ConvertContext context,
                                               IChequeCommonInfo commonInfo,
                                               IBaseOrder order,
                                               ICookingOrderItem orderItem,
                                               IChoiceBindingEntry modifierEntry,
                                               int number,
                                               int count)
            : base(commonInfo)
        {
            // Converted before the id lookups below, which read the order's items from this
            // context; every sticker of one Create call passes the same context.
            Order = context.ConvertOrGetConverted(order);
            var compoundItem = orderItem as ICompoundOrderItem;
            if (compoundItem != null)
            {
                Item = context.GetConverted<IProductItem>(compoundItem.PrimaryComponent.Id);
                if (compoundItem.SecondaryComponent != null)
                {
                    CompoundItemSecondaryComponent = context.GetConverted<IProductItem>(compoundItem.SecondaryComponent.Id);
                }
            }
            else
            {
                Item = context.GetConverted<IProductItem>(orderItem.Id);
            }
            // Null for plain dish stickers; set only for stickers built from a dish-and-modifier
            // pair.
            Modifier = modifierEntry != null ? context.GetConverted<IModifierEntry>(modifierEntry.Id) : null;
            // Number and count are stored as given, with no range check between them.
            StickerCount = count;
            StickerNumber = number;
        }

        #region IDeliveryStickerForRegularOrder impl
        /// <summary>
        /// Стол-заказ.
        /// </summary>
        public IOrder Order { get; }

        /// <summary>
        /// Приготавливаемое блюдо.
        /// </summary>        
        public IProductItem Item { get; }

        /// <summary>
        /// Печатаемая модификация или не используется.
        /// </summary>
        public IModifierEntry Modifier { get; }

        /// <summary>
        /// Детали добавки или не используется.
        /// </summary>
        public IProductItem CompoundItemSecondaryComponent { get; }

        /// <summary>
        /// Every sticker produced by one Create call carries the same value.
        /// </summary>
        public int StickerNumber { get; }

        public int StickerCount { get; }
        #endregion

        /// <summary>
        /// Returns a deferred sequence: stickers are built on enumeration, and each enumeration
        /// builds new ones. order is not null-checked.
        /// </summary>
        internal static IEnumerable<IDeliveryStickerForRegularOrder> Create(IBaseOrder order,
                                                                            IEnumerable<ICookingOrderItem> productsToPrint,
                                                                            IEnumerable<Pair<ICookingOrderItem, IChoiceBindingEntry>> separateModifiersToPrint,
                                                                            ChequeCommonData chequeCommonData,
                                                                            int stickerNumber,
                                                                            int stickerCount)
        {
            if (productsToPrint == null)
            {
                throw new ArgumentNullException(nameof(productsToPrint));
            }
            if (separateModifiersToPrint == null)
            {
                throw new ArgumentNullException(nameof(separateModifiersToPrint));
            }
            if (chequeCommonData == null)
            {
                throw new ArgumentNullException(nameof(chequeCommonData));
            }

            var context = new ConvertContext();
            var chequeCommonInfo = context.Convert(chequeCommonData);

            // stickerNumber and stickerCount go unchanged to every sticker. For example, two
            // dishes, one modifier pair, number 4 and count 10 give three stickers, all numbered 4
            // of 10, with the dish stickers first.
            return productsToPrint.Select(item => new DeliveryStickerForRegularOrder(context, chequeCommonInfo, order, item, null, stickerNumber, stickerCount))
                                  .Concat(separateModifiersToPrint.Select(pair => new DeliveryStickerForRegularOrder(context, chequeCommonInfo, order, pair.First, pair.Second, stickerNumber, stickerCount)));
        }
    }
}
