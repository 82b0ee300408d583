/*
 * Builds the template model for a kitchen cooking-complete cheque from delayed printing items.
 * Create validates its input and wraps each item's order item in a ProductAdapter, or in a
 * ModifierAdapter over that product when the item carries a modifier. It turns each adapter into a
 * mix group and passes the groups to the private constructor, which wraps each group as a course
 * group and builds the order info. The nested adapters mostly read the kitchen order items live,
 * but the amount, modifier list, waiter name and modifier cooking place are captured once at
 * construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common;
using IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels;
using IxteMex.Views.Cheques.Adapters;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Cheques;
using Brarovo.CashServer.Cheques.Adapters;
using IProduct = Brarovo.CashServer.Services.Data.IProduct;
using KitchenGuestAdapter = IxteMex.Views.Cheques.Adapters.KitchenGuestAdapter;

namespace IxteMex.Views.Cheques.Xslt
{
    /// <summary>
    /// Every field is set once in the private constructor, so in this code instances are created
    /// only through Create.
    /// </summary>
    internal sealed class CookingCompleteCheque : ChequeBase, ICookingCompleted
    {
        private readonly IChequeSettings settings;
        private readonly IKitchenChequeInfo info;

        private readonly IList<IKitchenChequeCourseGroup> courseGroups;

        private CookingCompleteCheque(IChequeSettings settings, IKitchenOrder order,
            IReadOnlyCollection<IKitchenChequeMixGroup> chequeMixGroups, string sectionName)
        {
            // The capacity is preset because each mix group gets exactly one course-group wrapper
            // below.
            this.courseGroups = new List<IKitchenChequeCourseGroup>(chequeMixGroups.Count);
            this.settings = settings;
            // HasCourses is true when any group's course differs from 1. For example, courses {1,
            // 1} give false, {1, 2} give true, and an empty collection gives false.
            info = new KitchenChequeInfo(order, sectionName, chequeMixGroups.Any(c => c.Course != 1));

            // The wrappers are added in input order, so CourseGroups lists products in the order
            // they were passed to Create.
            chequeMixGroups.ForEach(c => courseGroups.Add(new KitchenChequeCourseGroup(c)));
        }

        public IChequeSettings Settings
        {
            get { return settings; }
        }

        public IKitchenChequeInfo Info
        {
            get { return info; }
        }

        public IEnumerable<IKitchenChequeCourseGroup> CourseGroups
        {
            get { return courseGroups; }
        }

        /// <exception cref="ArgumentNullException"><paramref name="data"/> is null.-or-<paramref name="order"/> is null.-or-<paramref name="products"/> is null.</exception>
        internal static ICookingCompleted Create(ChequeCommonData data, IKitchenOrder order,
            IReadOnlyCollection<KitchenDelayedPrintingItem> products)
        {
            if (data == null) throw new ArgumentNullException("data");
            if (order == null) throw new ArgumentNullException("order");
            if (products == null) throw new ArgumentNullException("products");

            List<IKitchenChequeMixGroup> chequeMixGroups = new List<IKitchenChequeMixGroup>();
            // Each delayed item becomes its own mix group, and items are not merged here even when
            // they share a dish or a course.
            foreach (var delayedPrintingItem in products)
            {
                // The product adapter is built even for modifier items, so a modifier's parent
                // product and its non-deleted modifiers stay reachable through
                // ModifierAdapter.Product.
                ProductAdapter productAdapter = new ProductAdapter(delayedPrintingItem.OrderItem);

                IKitchenChequeMixGroup chequeMixGroup = delayedPrintingItem.Modifier != null
                    ? KitchenChequeMixGroups.Create(new ModifierAdapter(delayedPrintingItem.Modifier, productAdapter))
                    : KitchenChequeMixGroups.Create(productAdapter);

                chequeMixGroups.Add(chequeMixGroup);
                chequeMixGroup.Update(chequeMixGroup.CookingPlace, true);
            }

            // First() throws InvalidOperationException on an empty collection, so Create needs at
            // least one item. Only the first item's kitchen names the section, so items from other
            // kitchens print under that name too.
            return new CookingCompleteCheque(new ChequeSettings(data), order, chequeMixGroups,
                products.First().ActiveItem.Kitchen.Name);
        }

        private sealed class KitchenChequeInfo : IKitchenChequeInfo
        {
            private readonly IOrderInfo order;
            private readonly bool hasCourses;

            internal KitchenChequeInfo(IKitchenOrder order, string sectionName, bool hasCourses)
            {
                this.order = new KitchenOrderInfo(order, sectionName);
                this.hasCourses = hasCourses;
            }

            public IOrderInfo Order
            {
                get { return order; }
            }

            public bool HasCourses
            {
                get { return hasCourses; }
            }

            /// <summary>
            /// The cheque always reports a print counter of 1, whatever the order.
            /// </summary>
            public int PrinterCounter
            {
                get { return 1; }
            }

            private sealed class KitchenOrderInfo : IOrderInfo
            {
                private readonly IKitchenOrder order;
                private readonly string sectionName;
                private readonly string waiterName;

                internal KitchenOrderInfo(IKitchenOrder order, string sectionName)
                {
                    this.order = order;
                    this.sectionName = sectionName;
                    // The waiter name is captured once and is null when the order has no waiter.
                    // The other properties read the order at call time.
                    waiterName = order.Waiter != null ? order.Waiter.Name : null;
                }

                public int Number
                {
                    get { return order.Number; }
                }

                public int TableNumber
                {
                    get { return order.Table.Num; }
                }

                public string SectionName
                {
                    get { return sectionName; }
                }

                public int GuestsCount
                {
                    get { return order.ActualGuestsCount; }
                }

                public string WaiterName
                {
                    get { return waiterName; }
                }

                public DateTime OrderOpenTime
                {
                    get { return order.OrderOpenTime; }
                }
            }
        }

        private sealed class KitchenChequeCourseGroup : IKitchenChequeCourseGroup
        {
            private readonly IKitchenChequeMixGroup chequeMixGroup;

            internal KitchenChequeCourseGroup(IKitchenChequeMixGroup chequeMixGroup)
            {
                this.chequeMixGroup = chequeMixGroup;
            }

            public int Course
            {
                get { return chequeMixGroup.Course; }
            }

            public IEnumerable<IKitchenChequeItem> ChequeItems
            {
                get { return chequeMixGroup.AsSequence(); }
            }
        }

        private sealed class ProductAdapter : IProductAdapter
        {
            private readonly IKitchenOrderCookingItem cooking;
            private readonly decimal amount;
            private readonly List<IModifierAdapter> modifiers;

            internal ProductAdapter(IKitchenOrderCookingItem cooking)
            {
                this.cooking = cooking;

                // Modifiers are collected only for product items. For any other cooking item the
                // field stays null, so Modifiers returns null rather than an empty sequence.
                if (cooking is IKitchenOrderProductItem productItem)
                {
                    // Deleted modifiers are dropped. Each remaining one is wrapped with this
                    // adapter as its parent product, so the modifiers point back to the same
                    // object.
                    var modifierItems = productItem.Modifiers
                        .Where(m => !m.Deleted).ToList();
                    modifiers = modifierItems.Select(m => new ModifierAdapter(m, this))
                        .ToList<IModifierAdapter>();
                }

                // The amount is computed once and cached, unlike the name and kitchen name, which
                // are recomputed on every read.
                amount = cooking.GetAmount();
            }

            public IEnumerable<IDishOrderEntry> BaseOrderEntries
            {
                // This property and IsCookingStarted throw NotSupportedException, so templates fed
                // by this cheque must not read them.
                get { throw new NotSupportedException(); }
            }

            public IEnumerable<IModifierAdapter> Modifiers
            {
                get { return modifiers; }
            }

            public bool IsPrinted
            {
                // The product is reported as printed unconditionally.
                get { return true; }
            }

            public bool IsCookingStarted
            {
                get { throw new NotSupportedException(); }
            }

            public int Course
            {
                get { return cooking.Course; }
            }

            public Guid Id
            {
                get { return cooking.Id; }
            }

            public IRestaurantSection CookingPlace
            {
                get { return cooking.Kitchen; }
            }

            public string Name
            {
                get { return cooking.GetDishName(); }
            }

            public string KitchenName
            {
                get { return cooking.GetKitchenNameOrDefault(); }
            }

            public string Code
            {
                // Only product items carry a dish fast code. Other cooking items return an empty
                // string.
                get { return cooking is IKitchenOrderProductItem productItem ? productItem.Dish.FastCode : string.Empty; }
            }

            public decimal Amount
            {
                get { return amount; }
            }

            public IGuestAdapter Guest
            {
                // Every product returns the same shared guest adapter instance.
                get { return KitchenGuestAdapter.Instance; }
            }

            public string Comment
            {
                get
                {
                    var comment = cooking.Comment;
                    // A deleted comment is treated like a missing one, and both yield null.
                    return comment == null || comment.Deleted ? null : comment.Comment;
                }
            }
        }

        private sealed class ModifierAdapter : IModifierAdapter
        {
            private readonly IKitchenOrderModifierItem modifier;
            private readonly IProductAdapter product;
            private readonly IRestaurantSection cookingPlace;

            internal ModifierAdapter(IKitchenOrderModifierItem modifier, IProductAdapter product)
            {
                this.modifier = modifier;
                this.product = product;
                // A modifier cooked with the main dish gets no cooking place of its own, so
                // CookingPlace falls back to the parent product's kitchen. Otherwise the
                // modifier's own kitchen is used, and if that kitchen is null the same fallback
                // applies.
                cookingPlace = ModifierProduct.CookWithMainDish ? null : modifier.Kitchen;
            }

            public IEnumerable<IDishOrderEntry> BaseOrderEntries
            {
                get { throw new NotSupportedException(); }
            }

            public IProductAdapter Product
            {
                get { return product; }
            }

            public string Name
            {
                get { return modifier.Dish.Name; }
            }

            public string KitchenName
            {
                // The kitchen name comes from the modifier's dish regardless of CookWithMainDish,
                // so it can name a different kitchen than CookingPlace resolves to.
                get { return ModifierProduct.GetKitchenNameOrDefault(); }
            }

            public string Code
            {
                get { return modifier.Dish.FastCode; }
            }

            public decimal Amount
            {
                get { return modifier.Amount; }
            }

            public bool IsAmountAbsolute
            {
                get { return modifier.AmountIndependentOfParentAmount; }
            }

            public IRestaurantSection CookingPlace
            {
                // The fallback reads the parent product's kitchen at call time, so it follows the
                // product's current kitchen.
                get { return cookingPlace ?? product.CookingPlace; }
            }

            private IProduct ModifierProduct
            {
                get { return modifier.Dish; }
            }
        }
    }
}
