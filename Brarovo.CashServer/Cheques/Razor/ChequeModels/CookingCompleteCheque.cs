/*
 * Builds the template model for a kitchen cheque announcing finished dishes of one kitchen order
 * at one cooking place. Create validates its inputs, opens a ConvertContext and converts the
 * common data. The constructor then wraps the cooking place, builds the kitchen order with
 * per-item print amounts and looks up converted dishes by id from the same context. The first
 * delayed-printing item fills Item and CompoundItemSecondaryComponent; each later item becomes one
 * entry of Items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Cheques.Razor.DataModels;
using Brarovo.Framework.Common;
using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;
using IKitchenOrder = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IKitchenOrder;
using IKitchenOrderItem = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IKitchenOrderItem;
using IKitchenOrderProductItem = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IKitchenOrderProductItem;

namespace Brarovo.CashServer.Cheques.Razor.ChequeModels
{
    internal sealed class CookingCompleteCheque : ChequeBase, ICookingCompleteCheque
    {
        private CookingCompleteCheque(ConvertContext context,
                                      IChequeCommonInfo commonInfo,
                                      Services.Data.Kitchen.IKitchenOrder order,
                                      IReadOnlyCollection<KitchenDelayedPrintingItem> items,
                                      IRestaurantSection cookingPlace)
            : base(commonInfo)
        {
            CookingPlace = context.WrapContext.WrapOrGetWrapped(cookingPlace);
            // ToDictionary throws on a repeated key, so items are first reduced to one per
            // BaseOrderItemId; the map gives each base order item its AmountForPrint. The order is
            // built before the lookups below, which read converted items from this context by id.
            Order = new KitchenOrder(order, items.Distinct(i => i.OrderItem.BaseOrderItemId).ToDictionary(i => i.OrderItem.BaseOrderItemId, i => i.AmountForPrint), context);
            // items.First() throws on an empty collection, so at least one item is required,
            // although Create checks only for null. A compound dish is shown through its primary
            // component, and its secondary component, if any, is kept separately.
            var firstItem = items.First().ActiveItem as IKitchenOrderCompoundItem;
            if (firstItem != null)
            {
                Item = context.GetConverted(firstItem.PrimaryComponent.Id);
                if (firstItem.SecondaryComponent != null)
                {
                    CompoundItemSecondaryComponent = (IKitchenOrderProductItem)context.GetConverted(firstItem.SecondaryComponent.Id);
                }
            }
            else
            {
                Item = context.GetConverted(items.First().ActiveItem.Id);
            }
            // Items skips index 0, which is already in Item: with three items, Item comes from the
            // first, and Items holds the second and third.
            if (items.Count > 1)
            {
                for (var i = 1; i < items.Count; i++)
                {
                    var item = items.ElementAt(i);
                    var compoundItem = item.ActiveItem as IKitchenOrderCompoundItem;
                    if (compoundItem != null)
                    {
                        var convertedItem = context.GetConverted(compoundItem.PrimaryComponent.Id);
                        IKitchenOrderProductItem compundItemSecondaryComponent = null;
                        if (compoundItem.SecondaryComponent != null)
                        {
                            compundItemSecondaryComponent = (IKitchenOrderProductItem) context.GetConverted(compoundItem.SecondaryComponent.Id);
                        }
                        this.items.Add(new CookingCompleteChequeItem { Item = convertedItem, CompoundItemSecondaryComponent = compundItemSecondaryComponent});
                    }
                    else
                    {
                        this.items.Add(new CookingCompleteChequeItem { Item = context.GetConverted(item.ActiveItem.Id) });
                    }
                }
            }
        }

        /// <summary>
        /// Filled only by the constructor; holds the dishes after the first, in input order.
        /// </summary>
        private readonly List<CookingCompleteChequeItem> items = new List<CookingCompleteChequeItem>();

        #region ICookingCompleteCheque implementation
        
        /// <summary>
        /// Заказ на кухню.
        /// </summary>
        public IKitchenOrder Order { get; }

        /// <summary>
        /// Детали более одого блюда, если кроме текущего блюда еще есть готовые блюда стол-заказа.
        /// </summary>
        public IEnumerable<ICookingCompleteChequeItem> Items => items;

        /// <summary>
        /// Кухонное место приготовления.
        /// </summary>
        public IxteMex.PrintTemplates.RmsEntityWrappers.IRestaurantSection CookingPlace { get; }

        /// <summary>
        /// Единственное готовое блюдо или первое готовое блюдо.
        /// </summary>
        public IKitchenOrderItem Item { get; }

        /// <summary>
        /// Детали добавки или не используется.
        /// </summary>
        public IKitchenOrderProductItem CompoundItemSecondaryComponent { get; }

        #endregion

        /// <summary>
        /// All four arguments are required; an empty items collection passes these checks but fails
        /// in the constructor.
        /// </summary>
        internal static ICookingCompleteCheque Create(ChequeCommonData data, 
                                                      Services.Data.Kitchen.IKitchenOrder order, 
                                                      IReadOnlyCollection<KitchenDelayedPrintingItem> items, 
                                                      IRestaurantSection cookingPlace)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }
            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }
            if (cookingPlace == null)
            {
                throw new ArgumentNullException(nameof(cookingPlace));
            }

            var ctx = new ConvertContext();
            return new CookingCompleteCheque(ctx, ctx.Convert(data), order, items, cookingPlace);
        }
    }


    /// <summary>
    /// Mutable pair of a finished dish and its optional secondary component, filled by
    /// CookingCompleteCheque for each item after the first.
    /// </summary>
    internal class CookingCompleteChequeItem : ICookingCompleteChequeItem
    {
        #region ICookingCompleteChequeItem implementation

        public IKitchenOrderItem Item { get; set; }

        public IKitchenOrderProductItem CompoundItemSecondaryComponent { get; set; }

        #endregion
    }
}
