/*
 * Orders the items of one kitchen order, meaning cooking items and the modifiers attached to them.
 * GetCompareSettings reads two flags from the shared configuration service into a settings value.
 * GetOrderItemComparer turns that value into a comparer: the regular one when both flags are off,
 * the custom one otherwise. The regular comparer sorts by adjacent-section flag, course and rank,
 * and only then by owning cooking item. The custom comparer first ties every modifier to its
 * owning cooking item, can group those by kitchen, and can sort modifiers by their numeric fast
 * code.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen.KitchenOrderControlSorting;
using JetBrains.Annotations;

namespace IxteMex.Model.Kitchen
{
    /// <summary>
    /// Holds two immutable flags. The default value has both flags false, which
    /// GetOrderItemComparer maps to the regular comparer. Because the constructor is private,
    /// non-default values come only from GetCompareSettings.
    /// </summary>
    internal struct KitchenOrderItemCompareSettings
    {
        private readonly bool groupKitchenProdutsByCookingPlace;
        private readonly bool orderKitchenModifiersByFastCode;


        KitchenOrderItemCompareSettings(bool groupKitchenProdutsByCookingPlace, bool orderKitchenModifiersByFastCode)
        {
            this.groupKitchenProdutsByCookingPlace = groupKitchenProdutsByCookingPlace;
            this.orderKitchenModifiersByFastCode = orderKitchenModifiersByFastCode;
        }

        bool GroupKitchenProdutsByCookingPlace
        {
            get
            {
                return groupKitchenProdutsByCookingPlace;
            }
        }

        bool OrderKitchenModifiersByFastCode
        {
            get
            {
                return orderKitchenModifiersByFastCode;
            }
        }

        /// <summary>
        /// Setting either flag selects the custom comparer, which then checks each flag on its own.
        /// For example, grouping on with fast code off still orders modifiers by component and
        /// rank, but not by fast code.
        /// </summary>
        public static IComparer<IKitchenOrderItemModel> GetOrderItemComparer(KitchenOrderItemCompareSettings compareSettings)
        {
            if (compareSettings.GroupKitchenProdutsByCookingPlace || compareSettings.OrderKitchenModifiersByFastCode)
            {
                return new CustomKitchenOrderItemComparer(compareSettings);
            }
            return new RegularKitchenOrderItemComparer();
        }

        /// <summary>
        /// cafeSetup must be non-null. Both flags are copied from ServiceFactory.Instance.Config
        /// when this is called, so later changes to that configuration do not affect the returned
        /// value.
        /// </summary>
        public static KitchenOrderItemCompareSettings GetCompareSettings(ICafeSetup cafeSetup)
        {
            if(cafeSetup == null)
            {
                throw new ArgumentNullException("cafeSetup");
            }

            IConfigService sharedConfig = ServiceFactory.Instance.Config;

            return new KitchenOrderItemCompareSettings(
                sharedConfig.GroupKitchenProdutsByCookingPlace,
                sharedConfig.OrderKitchenModifiersByFastCode);
        }

        /// <summary>
        /// Falls back through a chain of keys: adjacent-section flag, course, GetOrderRank(), then
        /// rules that depend on whether each side is a cooking item or a modifier.
        /// </summary>
        private sealed class RegularKitchenOrderItemComparer : IComparer<IKitchenOrderItemModel>
        {
            public int Compare(IKitchenOrderItemModel x, IKitchenOrderItemModel y)
            {
                if (x == null)
                {
                    throw new ArgumentNullException("x");
                }
                if (y == null)
                {
                    throw new ArgumentNullException("y");
                }
                // Both items must share the same Order instance (reference equality, not Equals);
                // otherwise ArgumentException is thrown.
                if (!ReferenceEquals(x.Order, y.Order))
                {
                    throw new ArgumentException("Cannot compare items from different orders.");
                }
                // Comparing an item with itself returns 0 before any other key is read.
                if (x == y)
                {
                    return 0;
                }

                // Items from an adjacent section go after everything else. When both x and y are
                // from adjacent sections they are ordered by the rules below.
                bool xAdjacent = x.IsFromAdjacentSection && (x is IKitchenOrderItemCookingModel || x is IKitchenOrderItemModifierModel);
                // Only cooking items and modifiers count as adjacent. For example, an adjacent x
                // against a non-adjacent y returns 1, which puts x after y.
                bool yAdjacent = y.IsFromAdjacentSection && (y is IKitchenOrderItemCookingModel || y is IKitchenOrderItemModifierModel);
                if (xAdjacent != yAdjacent)
                {
                    return xAdjacent ? 1 : -1;
                }

                int result = CompareItemCourses(x, y);
                if (result != 0)
                {
                    return result;
                }

                // Items with equal course and equal GetOrderRank() fall through to the
                // kind-specific rules below.
                result = x.GetOrderRank().CompareTo(y.GetOrderRank());
                if (result != 0)
                {
                    return result;
                }

                var yCookingItem = y as IKitchenOrderItemCookingModel;
                var xCookingItem = x as IKitchenOrderItemCookingModel;
                // Any item that is not a cooking item is cast to a modifier, so an item of a third
                // kind throws InvalidCastException.
                if (xCookingItem != null)
                {
                    if (yCookingItem == null)
                    {
                        return CompareCookingItemWithModifier(xCookingItem, (IKitchenOrderItemModifierModel)y);
                    }
                    return xCookingItem.Id.CompareTo(yCookingItem.Id);
                }

                if (yCookingItem == null)
                {
                    return CompareModifierWithModifier((IKitchenOrderItemModifierModel)x, (IKitchenOrderItemModifierModel)y);
                }
                // A modifier against a cooking item reuses the reverse comparison and flips its
                // sign. This keeps Compare(a, b) and Compare(b, a) opposite.
                return -Math.Sign(CompareCookingItemWithModifier(yCookingItem, (IKitchenOrderItemModifierModel)x));
            }

            private static int CompareItemCourses(IKitchenOrderItemModel x, IKitchenOrderItemModel y)
            {
                if (x.Course > y.Course)
                {
                    return 1;
                }
                if (x.Course < y.Course)
                {
                    return -1;
                }
                return 0;
            }

            /// <summary>
            /// A cooking item sorts directly before its own modifiers. Otherwise it is placed by
            /// its Id against the modifier owner's Id. For example, cooking item Id 5 against a
            /// modifier owned by Id 3 gives a positive result, so the cooking item goes after that
            /// modifier.
            /// </summary>
            private static int CompareCookingItemWithModifier(IKitchenOrderItemCookingModel x, IKitchenOrderItemModifierModel y)
            {
                if (x != y.Owner)
                {
                    return x.Id.CompareTo(y.Owner.Id);
                }
                return -1;
            }

            /// <summary>
            /// Modifiers sort by owner Id, then owner component, then OrderRank, then deletion
            /// state (same product only), and finally their own Id.
            /// </summary>
            private static int CompareModifierWithModifier(IKitchenOrderItemModifierModel x, IKitchenOrderItemModifierModel y)
            {
                if (x.Owner != y.Owner)
                {
                    return x.Owner.Id.CompareTo(y.Owner.Id);
                }

                if (x.OwnerComponent != y.OwnerComponent)
                {
                    if (x.OwnerComponent == null)
                    {
                        return -1;
                    }
                    if (y.OwnerComponent == null)
                    {
                        return 1;
                    }
                    // When components differ, a null component sorts first. After that a primary
                    // component sorts first, because y.IsPrimary.CompareTo(x.IsPrimary) is
                    // negative when only x is primary. Two different non-null components with
                    // equal IsPrimary return 0 here.
                    return y.OwnerComponent.IsPrimary.CompareTo(x.OwnerComponent.IsPrimary);
                }

                int result = x.OrderRank.CompareTo(y.OrderRank);
                if (result != 0)
                {
                    return result;
                }

                // For the same product, a deleted modifier sorts before a non-deleted one, since
                // false.CompareTo(true) is -1.
                if (x.Product.Equals(y.Product))
                {
                    result = y.Deleted.CompareTo(x.Deleted);
                    if (result != 0)
                    {
                        return result;
                    }
                }

                return x.Id.CompareTo(y.Id);
            }
        }

        /// <summary>
        /// Unlike the regular comparer, this one does not check that both items belong to the same
        /// order. It also does not look at the adjacent-section flag.
        /// </summary>
        private sealed class CustomKitchenOrderItemComparer : IComparer<IKitchenOrderItemModel>
        {
            private readonly KitchenOrderItemCompareSettings compareSettings;

            public CustomKitchenOrderItemComparer(KitchenOrderItemCompareSettings compareSettings)
            {
                this.compareSettings = compareSettings;
            }

            public int Compare(IKitchenOrderItemModel x, IKitchenOrderItemModel y)
            {
                if (x == null)
                {
                    throw new ArgumentNullException("x");
                }
                if (y == null)
                {
                    throw new ArgumentNullException("y");
                }
                if (x == y)
                {
                    return 0;
                }

                // A modifier is ranked through its owning cooking item, so each cooking item and
                // its modifiers form one block. Casting anything that is neither kind throws
                // InvalidCastException.
                IKitchenOrderItemCookingModel xCookingItem = x as IKitchenOrderItemCookingModel ?? ((IKitchenOrderItemModifierModel)x).Owner;
                IKitchenOrderItemCookingModel yCookingItem = y as IKitchenOrderItemCookingModel ?? ((IKitchenOrderItemModifierModel)y).Owner;

                int result = CompareCookingItems(xCookingItem, yCookingItem);
                if (result != 0)
                {
                    return result;
                }

                // Inside a block the cooking item always comes first, and modifiers are compared
                // only against each other.
                if (x is IKitchenOrderItemCookingModel)
                {
                    return -1;
                }
                if (y is IKitchenOrderItemCookingModel)
                {
                    return 1;
                }

                return CompareModifiers((IKitchenOrderItemModifierModel)x, (IKitchenOrderItemModifierModel)y);
            }

            private static int CompareItemCourses(IKitchenOrderItemModel x, IKitchenOrderItemModel y)
            {
                if (x.Course > y.Course)
                {
                    return 1;
                }
                if (x.Course < y.Course)
                {
                    return -1;
                }
                return 0;
            }

            /// <summary>
            /// With grouping on, kitchens are ordered by Name using the current culture, for
            /// example "Bar" before "Grill". Kitchen.Id breaks ties, so two kitchens with the same
            /// name stay in separate groups. Course, OrderRank and Id then order items within a
            /// kitchen.
            /// </summary>
            private int CompareCookingItems(IKitchenOrderItemCookingModel x, IKitchenOrderItemCookingModel y)
            {
                int result;
                if (compareSettings.GroupKitchenProdutsByCookingPlace)
                {
                    result = StringComparer.CurrentCulture.Compare(x.Kitchen.Name, y.Kitchen.Name);
                    if (result != 0)
                    {
                        return result;
                    }

                    result = x.Kitchen.Id.CompareTo(y.Kitchen.Id);
                    if (result != 0)
                    {
                        return result;
                    }
                }

                result = CompareItemCourses(x, y);
                if (result != 0)
                {
                    return result;
                }

                result = x.OrderRank.CompareTo(y.OrderRank);
                if (result != 0)
                {
                    return result;
                }

                return x.Id.CompareTo(y.Id);
            }

            private int CompareModifiers(IKitchenOrderItemModifierModel x, IKitchenOrderItemModifierModel y)
            {
                // Uses the same component rule as the regular comparer: a null component first,
                // then a primary component first.
                if (x.OwnerComponent != y.OwnerComponent)
                {
                    if (x.OwnerComponent == null)
                    {
                        return -1;
                    }
                    if (y.OwnerComponent == null)
                    {
                        return 1;
                    }
                    return y.OwnerComponent.IsPrimary.CompareTo(x.OwnerComponent.IsPrimary);
                }

                int result;
                // Fast code is compared before OrderRank, so a modifier with fast code 3 precedes
                // one with code 10 whatever their ranks.
                if (compareSettings.OrderKitchenModifiersByFastCode)
                {
                    result = GetModifierFastCode(x).CompareTo(GetModifierFastCode(y));
                    if (result != 0)
                    {
                        return result;
                    }
                }

                result = x.OrderRank.CompareTo(y.OrderRank);
                if (result == 0)
                {
                    return x.Id.CompareTo(y.Id);
                }
                return result;
            }

            /// <summary>
            /// Parses the base product's fast code as an integer. For example, "12" gives 12 and
            /// "007" gives 7, while "A1" or an empty code gives 0 and so ties with a code of "0".
            /// </summary>
            private static int GetModifierFastCode(IKitchenOrderItemModifierModel modifier)
            {
                int fastCode;
                if (!int.TryParse(modifier.Product.BaseProduct.FastCode, out fastCode))
                {
                    return 0;
                }
                return fastCode;
            }
        }
    }
}
