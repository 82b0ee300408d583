/*
 * Builds the template model for a sticker marking one kitchen dish as cooked, optionally with one
 * modifier. Create checks the order, item and common data and converts the common data through a
 * new ConvertContext. The constructor builds the kitchen order through that same context before
 * fetching the dish and modifier from it by id. Compound dishes are exposed as their primary
 * component plus an optional secondary component.
 */
using System;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Cheques.Razor.DataModels;
using Brarovo.Framework.Common;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;
using IKitchenOrder = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IKitchenOrder;
using IKitchenOrderModifierItem = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IKitchenOrderModifierItem;
using IKitchenOrderProductItem = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IKitchenOrderProductItem;

namespace Brarovo.CashServer.Cheques.Razor.ChequeModels
{
    internal sealed class CookingCompleteSticker : ChequeBase, ICookingCompleteSticker
    {
        private CookingCompleteSticker(ConvertContext context,
                                       IChequeCommonInfo commonInfo,
                                       Services.Data.Kitchen.IKitchenOrder order,
                                       IKitchenOrderCookingItem item,
                                       Services.Data.Kitchen.IKitchenOrderModifierItem modifier)
            : base (commonInfo)
        {
            // Every order item is mapped to its current amount by BaseOrderItemId, and
            // ToDictionary throws if two items share that id. Building the order first lets the
            // lookups below find converted items in the context.
            Order = new KitchenOrder(order, order.Items.ToDictionary(i => i.BaseOrderItemId, i => i.GetAmount()), context);
            // The modifier is optional and stays null when none is passed; otherwise its converted
            // form is cast to the template modifier type.
            Modifier = modifier != null ? (IKitchenOrderModifierItem) context.GetConverted(modifier.Id) : null;
            var compoundItem = item as IKitchenOrderCompoundItem;
            if (compoundItem != null)
            {
                Item = (IKitchenOrderProductItem) context.GetConverted(compoundItem.PrimaryComponent.Id);
                if (compoundItem.SecondaryComponent != null)
                {
                    CompoundItemSecondaryComponent = (IKitchenOrderProductItem) context.GetConverted(compoundItem.SecondaryComponent.Id);
                }
            }
            else
            {
                // A plain dish is looked up by its own id, and the converted item must be a
                // product item for the cast to succeed.
                Item = (IKitchenOrderProductItem) context.GetConverted(item.Id);
            }
        }

        #region ICookingCompleteSticker implementation
        
        /// <summary>
        /// Заказ с кухни.
        /// </summary>
        public IKitchenOrder Order { get; }
        
        /// <summary>
        /// Приготавливаемое блюдо.
        /// </summary>
        public IKitchenOrderProductItem Item { get; }

        /// <summary>
        /// Печатаемая модификация или не используется.
        /// </summary>
        public IKitchenOrderModifierItem Modifier { get; }

        /// <summary>
        /// Детали добавки или не используется.
        /// </summary>
        public IKitchenOrderProductItem CompoundItemSecondaryComponent { get; }

        #endregion

        /// <summary>
        /// modifier is the only optional argument; the constructor reads the order's items, so
        /// order must be non-null.
        /// </summary>
        internal static ICookingCompleteSticker Create(Services.Data.Kitchen.IKitchenOrder order, IKitchenOrderCookingItem item, Services.Data.Kitchen.IKitchenOrderModifierItem modifier, ChequeCommonData chequeCommonData)
        {
            if(order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            if (chequeCommonData == null)
            {
                throw new ArgumentNullException(nameof(chequeCommonData));
            }

            var ctx = new ConvertContext();
            var commonInfo = ctx.Convert(chequeCommonData);
            return new CookingCompleteSticker(ctx, commonInfo, order, item, modifier);
        }
    }
}
