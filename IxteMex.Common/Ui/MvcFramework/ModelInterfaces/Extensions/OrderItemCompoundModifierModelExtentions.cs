/*
 * Helpers for compound order items: working out a compound modifier's rank, and finding the
 * modifier schema addition that a component's base product defines for a given group and product.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Common.Core;
using Brarovo.Common.Ui;
using Brarovo.Common.Ui.BOs;
using Brarovo.CommonDataObjects;
using Brarovo.Data;
using Brarovo.Framework.WinCtrl;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CompoundOrderItems;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions
{
    public static class OrderItemCompoundModifierModelExtentions
    {
        /// <summary>
        /// Получить ранг компонента модификатора. Функция не рассчитана на исп-е для карточек фиксированных групп.
        /// </summary>
        /// <returns></returns>
        public static int GetCompoundModifierRank(this IOrderItemCompoundModifierModelBase modifier,
            IEnumerable<IFixedGroupChoiceBinding> fixedGroupModifiers)
        {
            if (modifier == null)
            {
                throw new ArgumentNullException("modifier");
            }

            if (fixedGroupModifiers == null)
            {
                throw new ArgumentNullException("fixedGroupModifiers");
            }

            // A modifier bound through a product group is ranked by the orders service against the
            // fixed group bindings; any other modifier uses its simple binding's own rank.
            return modifier.ProductGroup != null
                ? ServiceFactory.Instance.Orders.GetGroupChoiceBindingRank(modifier.ProductGroup, fixedGroupModifiers)
                : modifier.SimpleBinding.Rank;
        }

        public static IModifierSchemaAddition GetModifierSchemaAddition(this ICompoundItemComponentEditModel itemModel,
            IProductGroup parent, IProduct product)
        {
            // Unlike the rank method, a null item model is not an error here and simply yields no
            // addition.
            if (itemModel == null)
            {
                return null;
            }

            // The lookup goes through the base product of the component's product, so the
            // additions come from that base product.
            return itemModel.Product.BaseProduct.ModifierSchemaAdditions.GetModifierSchemaAddition(parent, product);
        }
    }
}
