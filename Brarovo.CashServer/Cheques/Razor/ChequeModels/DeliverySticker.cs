/*
 * Builds template models for delivery stickers: one per dish to print and one per
 * dish-and-modifier pair printed separately. Create validates the item lists and common data and
 * converts the common data once through a shared ConvertContext. Each sticker converts the
 * delivery order through that context before fetching its dish and modifier by id. Compound dishes
 * are exposed as a primary component plus an optional secondary component.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;
using IDelivery = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IDelivery;

namespace Brarovo.CashServer.Cheques.Razor.ChequeModels
{
    internal sealed class DeliverySticker : ChequeBase, IDeliverySticker
    {
        private DeliverySticker(ConvertContext context,
                                IChequeCommonInfo commonInfo,
                                IDeliveryOrder order,
                                ICookingOrderItem orderItem,
                                IChoiceBindingEntry modifierEntry)
            : base(commonInfo)
        {
            // Converted before the id lookups below, which read the order's items from this
            // context; every sticker from one Create call passes the same context here.
            Delivery = context.ConvertOrGetConverted(order);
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
            // A dish sticker passes null and gets no modifier, while a modifier sticker passes the
            // pair's entry.
            Modifier = modifierEntry != null ? context.GetConverted<IModifierEntry>(modifierEntry.Id) : null;
        }

        #region IDeliverySticker impl
        /// <summary>
        /// Доставка.
        /// </summary>
        public IDelivery Delivery { get; }
        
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
        #endregion

        /// <summary>
        /// The result is deferred: stickers are built only when enumerated, and each new
        /// enumeration builds them again against the same context and common info. order is not
        /// null-checked here.
        /// </summary>
        internal static IEnumerable<IDeliverySticker> Create(IDeliveryOrder order,
                                                             IEnumerable<ICookingOrderItem> productsToPrint,
                                                             IEnumerable<Pair<ICookingOrderItem, IChoiceBindingEntry>> separateModifiersToPrint,
                                                             ChequeCommonData chequeCommonData)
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

            // Dish stickers come first, then modifier stickers; for example, two dishes and one
            // pair give three stickers, and only the third carries a modifier.
            return productsToPrint.Select(item => new DeliverySticker(context, chequeCommonInfo, order, item, null)).Concat(
                separateModifiersToPrint.Select(pair => new DeliverySticker(context, chequeCommonInfo, order, pair.First, pair.Second)));
        }
    }
}
