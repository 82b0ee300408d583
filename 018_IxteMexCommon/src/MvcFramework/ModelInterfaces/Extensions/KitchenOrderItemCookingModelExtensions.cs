namespace IxteMex.Common.MVCFramework.ModelInterfaces.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Kitchen;

    
    public static class KitchenOrderItemCookingModelExtensions
    {
        #region Methods

        /// <summary>
        /// Перечисляет кухонные блюда и модификаторы кухонных блюд для всех дочерних позиций переданного кухонного блюда,
        /// включая переданное блюдо.
        /// </summary>
        /// <param name="cookingItem">
        /// Кухонное блюдо, для всех дочерних позиций которого производится перечисление.
        /// </param>
        /// <returns>
        /// Последовательность кухонных блюд и модификаторов кухонных блюд, размещенных в позиции заказа кухонного блюда и
        /// в позициях всех дочерних модификаторов данного кухонного блюда.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="cookingItem"/> равен <see langword="null"/>.
        /// </exception>
        public static IEnumerable<IKitchenOrderItemModel> WithAllChildren(
            this IKitchenOrderItemCookingModel cookingItem)
        {
            if (cookingItem == null)
            {
                // The check is repeated here because WithChildren is an iterator: its own check
                // runs only when enumeration starts, while this one throws at call time.
                throw new ArgumentNullException("cookingItem");
            }

            // Every modifier passes the filter, so all children are returned.
            return WithChildren(cookingItem, modifier => true);
        }

        /// <summary>
        /// Перечисляет кухонные блюда и модификаторы кухонных блюд, предназначенные в качестве отдельных позиций, для
        /// всех дочерних позиций переданного кухонного блюда, включая переданное блюдо.
        /// </summary>
        /// <param name="cookingItem">
        /// Кухонное блюдо, для всех дочерних позиций которого производится перечисление.
        /// </param>
        /// <returns>
        /// Последовательность кухонных блюд и модификаторов кухонных блюд, размещенных в позиции заказа кухонного блюда и
        /// в позициях всех дочерних модификаторов-отдельно данного кухонного блюда.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="cookingItem"/> равен <see langword="null"/>.
        /// </exception>
        public static IEnumerable<IKitchenOrderItemModel> WithSeparates(this IKitchenOrderItemCookingModel cookingItem)
        {
            if (cookingItem == null)
            {
                throw new ArgumentNullException("cookingItem");
            }

            return WithChildren(cookingItem, modifier => modifier.IsSeparate);
        }

        /// <summary>
        /// Перечисляет кухонные блюда и модификаторы кухонных блюд, прикрепленных к родительской позиции, для всех
        /// дочерних позиций переданного кухонного блюда, включая переданное блюдо.
        /// </summary>
        /// <param name="cookingItem">
        /// Кухонное блюдо, для всех дочерних позиций которого производится перечисление.
        /// </param>
        /// <returns>
        /// Последовательность кухонных блюд и модификаторов кухонных блюд, размещенных в позиции заказа кухонного блюда и
        /// в позициях всех дочерних модификаторов-прикрепленных данного кухонного блюда.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="cookingItem"/> равен <see langword="null"/>.
        /// </exception>
        public static IEnumerable<IKitchenOrderItemModel> WithDependents(this IKitchenOrderItemCookingModel cookingItem)
        {
            if (cookingItem == null)
            {
                throw new ArgumentNullException("cookingItem");
            }

            return WithChildren(cookingItem, modifier => !modifier.IsSeparate);
        }

        /// <summary>
        /// The root item always comes first, then its modifiers. For a compound the order is common
        /// modifiers, then the primary component's modifiers, then the secondary component's. Any
        /// cooking item that is not a product is cast to a compound, so another kind fails with
        /// InvalidCastException during enumeration.
        /// </summary>
        private static IEnumerable<IKitchenOrderItemModel> WithChildren(
            this IKitchenOrderItemCookingModel cookingItem, Func<IKitchenOrderItemModifierModel, bool> filter)
        {
            if (cookingItem == null)
            {
                throw new ArgumentNullException("cookingItem");
            }

            if (filter == null)
            {
                throw new ArgumentNullException("filter");
            }

            var product = cookingItem as IKitchenOrderItemProductModel;
            if (product != null)
            {
                yield return product;

                foreach (var modifier in product.Modifiers.Where(filter))
                {
                    yield return modifier;
                }
            }
            else
            {
                var compound = (IKitchenOrderItemCompoundModel)cookingItem;

                yield return compound;

                foreach (var modifier in compound.CommonModifiers.Where(filter))
                {
                    yield return modifier;
                }

                foreach (var modifier in compound.PrimaryComponent.Modifiers.Where(filter))
                {
                    yield return modifier;
                }

                // A compound may have no secondary component, as in a single-part compound.
                if (compound.SecondaryComponent != null)
                {
                    foreach (var modifier in compound.SecondaryComponent.Modifiers.Where(filter))
                    {
                        yield return modifier;
                    }
                }
            }
        }
        #endregion
    }
}
