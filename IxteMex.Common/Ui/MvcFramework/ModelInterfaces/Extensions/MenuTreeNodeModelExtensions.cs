/*
 * Collects every node of a requested type from menu trees made of plain menu nodes, product groups
 * and loyalty-action groups. Each method is a lazy iterator, so nothing is walked until the result
 * is enumerated. The general overload checks the node itself and then hands a group to the walk
 * for its kind. Each group walk yields its own root before the results of its children, giving a
 * root-first, depth-first order.
 */
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Linq;
using Brarovo.Common.Ui.BOs;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Core;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Menu;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.WinCtrl;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.LoyaltyActionsMenu;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions
{
    public static class MenuTreeNodeModelExtensions
    {
        /// <summary>
        /// Concatenates the walks of the roots in the order the roots are given.
        /// </summary>
        public static IEnumerable<TDescendantItem> Descendants<TDescendantItem>(
            this IEnumerable<IBaseMenuTreeNodeModel> roots)
        {
            return roots.SelectMany(root => root.Descendants<TDescendantItem>());
        }

        public static IEnumerable<TDescendantItem> Descendants<TDescendantItem>(this IBaseMenuTreeNodeModel root)
        {
            {
                // Groups are skipped here because the matching group walk below yields the group
                // itself; yielding it here too would return it twice.
                if (root is TDescendantItem descendant
                    && !(root is IProductGroupModel) && !(root is ILoyaltyActionGroupModel))
                {
                    yield return descendant;
                }
            }

            // A product group goes to the product-group walk, which yields the root if it
            // matches; the early break keeps a node that is both kinds of group from being walked
            // twice.
            var productsTree = root as IProductGroupModel;
            if (productsTree != null)
            {
                foreach (var descendant in productsTree.Descendants<TDescendantItem>())
                {
                    yield return descendant;
                }
                yield break;
            }
            
            // A node that is neither kind of group yields at most itself.
            var loyaltyActionsTree = root as ILoyaltyActionGroupModel;
            if (loyaltyActionsTree != null)
            {
                foreach (var descendant in loyaltyActionsTree.Descendants<TDescendantItem>())
                {
                    yield return descendant;
                }
            }
        }

        /// <summary>
        /// Yields the group if it has the requested type, then the descendants of each child in
        /// child order.
        /// </summary>
        public static IEnumerable<TDescendantItem> Descendants<TDescendantItem>(this IProductGroupModel root)
        {
            {
                if (root is TDescendantItem descendant)
                {
                    yield return descendant;
                }
            }

            foreach (var child in root.Children)
            {
                foreach (var descendant in child.Descendants<TDescendantItem>())
                {
                    yield return descendant;
                }
            }
        }
        
        /// <summary>
        /// Same walk as for product groups, over the loyalty-action group's children.
        /// </summary>
        public static IEnumerable<TDescendantItem> Descendants<TDescendantItem>(this ILoyaltyActionGroupModel root)
        {
            {
                if (root is TDescendantItem descendant)
                {
                    yield return descendant;
                }
            }

            foreach (var child in root.Children)
            {
                foreach (var descendant in child.Descendants<TDescendantItem>())
                {
                    yield return descendant;
                }
            }
        }
    }
}
