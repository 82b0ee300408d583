/*
 * Splits an order's products into the kitchen cheque groups to be printed, one group per cooking
 * place. Four internal entry points (serve, delete products, delete modifiers, service) each
 * choose which products may pull in their whole mix group and whether products outside any mix are
 * printed on their own. Mix groups are built per guest from all of the order's included items by
 * the private GetMixGroups helper. Each result is a KitchenChequeMixGroup that wraps products or a
 * single modifier as cheque items. Callers must run Update on a group before reading cooking place
 * names or barcodes from its items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Cheques.Adapters;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Enums;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels;
using IxteMex.PrintTemplates.RmsEntityWrappers;
using Brarovo.Framework.Common;
using IRestaurantSection = Brarovo.CashServer.Services.Data.IRestaurantSection;

namespace Brarovo.CashServer.Cheques
{
    internal static class KitchenChequeMixGroups
    {
        /// <summary>
        /// Mixed products are grouped only when already printed and cooking has not started;
        /// products outside any mix are always printed by themselves.
        /// </summary>
        internal static IEnumerable<IKitchenChequeMixGroup> ToServeChequeMixGroups(IEnumerable<IProductAdapter> products, IBaseOrder order)
        {
            return ToChequeMixGroups(products, order, p => p.IsPrinted && !p.IsCookingStarted, true);
        }

        /// <summary>
        /// Lazily yields cheque groups for parents whose modifiers are being deleted. The included
        /// items are read once, but mix groups are rebuilt for each parent. Every parent is taken
        /// to belong to the guest of the first parent, so an empty collection makes First throw,
        /// and Single throws when that id is not among the included items exactly once.
        /// </summary>
        internal static IEnumerable<IKitchenChequeMixGroup> ToDeleteModifiersChequeMixGroups(IReadOnlyCollection<IProductAdapter> parents, IBaseOrder order)
        {
            var includedItemsOfOrder = ServiceFactory.Instance.Orders.GetIncludedItems(order).ToList();
            var guestId = includedItemsOfOrder.Single(item => item.Id == parents.First().Id).GuestId;

            var printedModifiers = new List<IModifierAdapter>();

            foreach (var parent in parents)
            {
                // SingleOrDefault throws if the parent sits in more than one mix group of this
                // guest.
                var parentMixGroup = GetMixGroups(includedItemsOfOrder.Where(item => item.GuestId == guestId), order).SingleOrDefault(group => group.Contains(parent));

                // Not mixed: the parent prints at its own place, then each modifier with a nonzero
                // amount cooked elsewhere prints separately, at most once for the whole call.
                if (parentMixGroup == null)
                {
                    var separatePrintModifiers = parent.Modifiers
                        .Where(si => si.CookingPlace != parent.CookingPlace)
                        .Where(m => m.Amount != 0)
                        .ToList();

                    yield return KitchenChequeMixGroup.Create(parent, parent.CookingPlace);

                    foreach (var modifier in separatePrintModifiers.Where(m => !printedModifiers.Contains(m)))
                    {
                        yield return KitchenChequeMixGroup.Create(modifier, modifier.CookingPlace);

                        printedModifiers.Add(modifier);
                    }

                    continue;
                }

                // Only the parent goes into the group, not the rest of its mix; one group per
                // distinct place among the parent and its modifiers. For example, a parent at
                // Grill with modifiers at Grill and Bar gives Grill then Bar, each marked as not
                // the whole mix.
                var products = new List<IProductAdapter> { parent };
                var cookingPlaces = parent.Modifiers.Select(mod => mod.CookingPlace).StartWith(parent.CookingPlace).Distinct();
                foreach (var cookingPlace in cookingPlaces)
                {
                    yield return KitchenChequeMixGroup.Create(products, cookingPlace, false);
                }
            }
        }

        /// <summary>
        /// Products outside any mix yield nothing here, because printOnlyGivenProducts is false;
        /// mixed products are printed only where the caller's selector accepts them.
        /// </summary>
        internal static IEnumerable<IKitchenChequeMixGroup> ToServiceChequeMixGroups(
            IEnumerable<IProductAdapter> products,
            IBaseOrder order,
            Func<IProductAdapter, bool> mixedProductsSelector)
        {
            return ToChequeMixGroups(products, order, mixedProductsSelector, false);
        }

        /// <summary>
        /// Any printed product in a mix pulls in its whole mix; unmixed products print by
        /// themselves.
        /// </summary>
        internal static IEnumerable<IKitchenChequeMixGroup> ToDeleteProductsChequeMixGroups(IEnumerable<IProductAdapter> products, IBaseOrder order)
        {
            return ToChequeMixGroups(products, order, p => p.IsPrinted, true);
        }

        //mixedProductsSelector - function for select dishes for making group
        private static IEnumerable<IKitchenChequeMixGroup> ToChequeMixGroups(
            IEnumerable<IProductAdapter> products,
            IBaseOrder order,
            Func<IProductAdapter, bool> mixedProductsSelector,
            bool printOnlyGivenProducts)
        {
            // Shared across all guests in one call, so a modifier cooked away from its product is
            // printed separately at most once.
            var printedModifiers = new List<IModifierAdapter>();

            // Groups every included item of the order by guest and group-joins the given products
            // on their guest id. Guests without any given product are dropped. Mix groups are
            // built from all of a guest's items, not just the given ones. The query is lazy and
            // runs when the foreach below starts.
            var productsByGuest =
                from item in ServiceFactory.Instance.Orders.GetIncludedItems(order)
                group item by item.GuestId into allGuestProducts
                join product in products on allGuestProducts.Key equals product.Guest.Id into guestProductsToPrint
                let guestProducts = guestProductsToPrint.ToList()
                where guestProducts.Count > 0
                select new
                {
                    guestProducts,
                    mixGroups = GetMixGroups(allGuestProducts, order)
                };

            foreach (var mixGroups in productsByGuest)
            {
                foreach (var guestProduct in mixGroups.guestProducts)
                {
                    // SingleOrDefault throws if the product is found in more than one of the
                    // guest's mix groups.
                    var parentMixGroup = mixGroups
                        .mixGroups
                        .SingleOrDefault(s => s.Contains(guestProduct));

                    if (parentMixGroup == null)
                    {
                        // When false, unmixed products are left out entirely.
                        if (printOnlyGivenProducts)
                        {
                            var separatePrintModifiers = guestProduct.Modifiers
                                .Where(si => si.CookingPlace != guestProduct.CookingPlace)
                                .Where(m => m.Amount != 0)
                                .ToList();

                            yield return KitchenChequeMixGroup.Create(guestProduct, guestProduct.CookingPlace);

                            // Only modifiers whose place differs from the product's and whose
                            // amount is nonzero; same-place modifiers stay inside the product's
                            // own cheque line.
                            foreach (var modifier in separatePrintModifiers.Where(m => !printedModifiers.Contains(m)))
                            {
                                yield return KitchenChequeMixGroup.Create(modifier, modifier.CookingPlace);

                                printedModifiers.Add(modifier);
                            }
                        }
                    }
                    else
                    {
                        // Snapshot of the whole mix group, so every product of the mix is printed
                        // together, not only the given one.
                        var mixProductsList = new List<IProductAdapter>(parentMixGroup);

                        // Two given products from the same mix each pass here and yield the same
                        // set of places again.
                        if (mixedProductsSelector(guestProduct))
                        {
                            // Collects each product's own place followed by its modifiers' places,
                            // then removes duplicates keeping first appearance. For example, soup
                            // at Hot plus salad at Cold with a Hot modifier gives Hot, Cold, so
                            // two groups both holding the full mix.
                            var cookingPlaces = mixProductsList.SelectMany(prod => prod.Modifiers.Select(mod => mod.CookingPlace).StartWith(prod.CookingPlace)).Distinct();
                            foreach (var place in cookingPlaces)
                            {
                                yield return KitchenChequeMixGroup.Create(mixProductsList, place, false);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Partitions the items into mix groups with the generic extension, then turns each group's
        /// items into Product objects via GenerateForCookingPlaces, passing each item's guest, and
        /// returns one HashSet per group.
        /// </summary>
        private static List<HashSet<Product>> GetMixGroups(this IEnumerable<IRootOrderItem> items, IBaseOrder order)
        {
            // ToDictionary throws on duplicate guest ids; an item whose GuestId is missing from
            // order.Guests causes a KeyNotFoundException in the lookup below.
            var guests = order.Guests.ToDictionary(guest => guest.Id);
            return items
                .GetMixGroups<IRootOrderItem, ICookingOrderItem>()
                .Select(
                    mixGroup => mixGroup.SelectMany(item => Product.GenerateForCookingPlaces(item, guests[item.GuestId])).ToHashSetImplicit())
                .ToList();
        }

        #region Virtual kitchen cheque mix group types

        /// <summary>
        /// One cheque group for a single cooking place and course. It holds either one wrapped
        /// modifier or one or more wrapped products. Instances come only from the two Create
        /// factories; the nested subclasses decide IsWholeMix.
        /// </summary>
        private abstract class KitchenChequeMixGroup : IKitchenChequeMixGroup
        {
            /// <summary>
            /// Either a single KitchenChequeIndependentModifier or one KitchenChequeProduct per
            /// product; fixed once the constructor finishes.
            /// </summary>
            private readonly IList<IKitchenChequeIndependentItem> products;

            /// <summary>
            /// The chained constructor checks cookingPlace and course before the modifier is
            /// null-checked.
            /// </summary>
            private KitchenChequeMixGroup(IRestaurantSection cookingPlace, IModifierAdapter modifier, int course)
                : this(cookingPlace, course)
            {
                if (modifier == null)
                {
                    throw new ArgumentNullException("modifier");
                }

                products = new List<IKitchenChequeIndependentItem> { new KitchenChequeIndependentModifier(modifier) };
            }

            /// <summary>
            /// Rejects null and empty collections; each product is wrapped in a
            /// KitchenChequeProduct, keeping the collection's order.
            /// </summary>
            private KitchenChequeMixGroup(IRestaurantSection cookingPlace, ICollection<IProductAdapter> products, int course)
                : this(cookingPlace, course)
            {
                if (products == null)
                {
                    throw new ArgumentNullException("products");
                }

                if (products.Count == 0)
                {
                    throw new ArgumentException("Products collection is empty.");
                }

                this.products = products.Select(p => new KitchenChequeProduct(p)).ToList<IKitchenChequeIndependentItem>();
            }

            private KitchenChequeMixGroup(IRestaurantSection cookingPlace, int course)
            {
                if (cookingPlace == null)
                {
                    throw new ArgumentNullException("cookingPlace");
                }

                // Course must lie in 0 to 20 inclusive; 21 or -1 throws
                // ArgumentOutOfRangeException.
                if (course < 0 || course > 20)
                {
                    throw new ArgumentOutOfRangeException("course", course, string.Format("Course should be value between 0 and {0}.", 20));
                }

                CookingPlace = cookingPlace;

                Course = course;
            }

            /// <summary>
            /// Mixed groups carry the caller's isWholeMix flag as given.
            /// </summary>
            internal static IKitchenChequeMixGroup Create(ICollection<IProductAdapter> products, IRestaurantSection cookingPlace, bool isWholeMix)
            {
                return new MixedProductsKitchenChequeMixGroup(products, cookingPlace, isWholeMix);
            }

            /// <summary>
            /// Picks the single-item group by runtime type: products are wrapped with their
            /// modifiers, modifiers become a standalone item. Any other adapter type throws
            /// ArgumentException.
            /// </summary>
            internal static IKitchenChequeMixGroup Create(IOrderItemAdapterBase orderItem, IRestaurantSection cookingPlace)
            {
                switch (orderItem)
                {
                    case IProductAdapter product:
                        return new SingleProductKitchenChequeMixGroup(product, cookingPlace);

                    case IModifierAdapter modifier:
                        return new SingleProductKitchenChequeMixGroup(modifier, cookingPlace);

                    default:
                        throw new ArgumentException(string.Format("Type of {0} - {1} is not supported.", nameof(orderItem), orderItem.GetType()));
                }
            }

            #region Virtual IKitchenChequeMixGroup implementation

            /// <summary>
            /// Flattens the base order entries of every item in the group, in item order.
            /// </summary>
            public IEnumerable<IDishOrderEntry> BaseOrderEntries => products.SelectMany(p => p.BaseOrderEntry);

            public IRestaurantSection CookingPlace { get; }

            public IEnumerable<IKitchenChequeProduct> Products => products;

            /// <summary>
            /// Pushes the target cheque's cooking place and barcode flag down to every item; item
            /// cooking place names and barcodes stay null until this runs.
            /// </summary>
            public void Update(IRestaurantSection chequeCookingPlace, bool printBarCode)
            {
                products.ForEach(p => p.Update(chequeCookingPlace, printBarCode));
            }

            public int Course { get; }

            public abstract bool IsWholeMix { get; }

            #endregion

            #region Equality members

            /// <summary>
            /// Two groups are equal when their items are equal pairwise in the same order; cooking
            /// place, course and IsWholeMix are not compared.
            /// </summary>
            private bool Equals(KitchenChequeMixGroup other)
            {
                if (other == null)
                {
                    return false;
                }

                if (ReferenceEquals(this, other))
                {
                    return true;
                }

                return Products.SequenceEqual(other.Products);
            }

            public override bool Equals(object obj)
            {
                if (obj == null)
                {
                    return false;
                }

                if (ReferenceEquals(this, obj))
                {
                    return true;
                }

                return Equals(obj as KitchenChequeMixGroup);
            }

            /// <summary>
            /// Folds the item hashes in order with a multiplier of 31, matching the order-sensitive
            /// SequenceEqual in Equals; unchecked lets the product wrap on overflow.
            /// </summary>
            public override int GetHashCode()
            {
                unchecked
                {
                    return Products.Aggregate(0x2d2816fe, (current, item) => (current * 31) + item.GetHashCode());
                }
            }

            /// <summary>
            /// Static object.Equals handles nulls on either side and then calls the virtual Equals.
            /// </summary>
            public static bool operator ==(KitchenChequeMixGroup left, KitchenChequeMixGroup right)
            {
                return Equals(left, right);
            }

            public static bool operator !=(KitchenChequeMixGroup left, KitchenChequeMixGroup right)
            {
                return !Equals(left, right);
            }

            #endregion

            #region Nested classes

            /// <summary>
            /// Group for exactly one product or one modifier; a modifier takes its parent product's
            /// course.
            /// </summary>
            private sealed class SingleProductKitchenChequeMixGroup : KitchenChequeMixGroup
            {
                internal SingleProductKitchenChequeMixGroup(IModifierAdapter modifier, IRestaurantSection cookingPlace)
                    : base(cookingPlace, modifier, modifier.Product.Course)
                {
                }

                internal SingleProductKitchenChequeMixGroup(IProductAdapter product, IRestaurantSection cookingPlace)
                    : base(cookingPlace, new List<IProductAdapter> { product }, product.Course)
                {
                }

                /// <summary>
                /// A lone item is always reported as a whole mix.
                /// </summary>
                public override bool IsWholeMix => true;
            }

            private sealed class MixedProductsKitchenChequeMixGroup : KitchenChequeMixGroup
            {
                /// <summary>
                /// Course is the smallest course among the products, e.g. courses 3, 1 and 2 give
                /// 1; this argument is evaluated before the base constructor's checks run.
                /// </summary>
                internal MixedProductsKitchenChequeMixGroup(ICollection<IProductAdapter> products, IRestaurantSection cookingPlace, bool isWholeMix)
                    : base(cookingPlace, products, products.Min(p => p.Course))
                {
                    IsWholeMix = isWholeMix;
                }

                public override bool IsWholeMix { get; }
            }

            #region Kitchen cheque product type

            /// <summary>
            /// A product line on the cheque with its modifiers as dependent lines and an optional
            /// comment line. Equality and hash follow the wrapped product adapter only.
            /// </summary>
            private sealed class KitchenChequeProduct : IKitchenChequeIndependentItem
            {
                private readonly IProductAdapter product;
                private readonly List<IKitchenChequeDependentItem> modifiers;
                private readonly IKitchenChequeModifier comment;

                internal KitchenChequeProduct(IProductAdapter product)
                {
                    if (product == null)
                    {
                        throw new ArgumentNullException("product");
                    }

                    this.product = product;
                    modifiers = product.Modifiers.Select(m => new KitchenChequeDependentModifier(m)).ToList<IKitchenChequeDependentItem>();
                    // A whitespace-only or empty comment adds no comment line.
                    if (!string.IsNullOrWhiteSpace(product.Comment))
                    {
                        comment = new KitchenChequeProductComment(product.Comment, this);
                    }
                }

                #region Implementation of IKitchenChequeIndependentItem

                /// <summary>
                /// The comment, when present, comes first, ahead of the real modifiers.
                /// </summary>
                public IEnumerable<IKitchenChequeModifier> Modifiers
                {
                    get
                    {
                        var modifierCollection = (IEnumerable<IKitchenChequeModifier>)modifiers;
                        if (comment != null)
                        {
                            modifierCollection = modifierCollection.StartWith(comment);
                        }

                        return modifierCollection;
                    }
                }

                public string ParentProduct => null;

                public string Name => product.KitchenName;

                public string NameInMenu => product.Name;

                public string Code => product.Code;

                public string BarCode { get; private set; }

                public decimal Amount => product.Amount;

                public string CookingPlaceName { get; private set; }

                public int GuestPlace => 0;

                public IEnumerable<IDishOrderEntry> BaseOrderEntry => product.BaseOrderEntries;

                /// <summary>
                /// Sets the cooking place name only when the product cooks somewhere other than the
                /// cheque's place, otherwise null. A barcode is built from the product id only when
                /// requested and the place's barcode setting is not Never. Modifiers get the same
                /// cooking place treatment.
                /// </summary>
                public void Update(IRestaurantSection chequeCookingPlace, bool printBarCode)
                {
                    CookingPlaceName = this.product.CookingPlace != chequeCookingPlace ? product.CookingPlace.Name : null;
                    BarCode = printBarCode && chequeCookingPlace.PrintKitchenBarcodeType != PrintKitchenBarcodeType.Never ? BarcodeExtensions.CreateServiceChequeBarcodeEan13(product.Id).ToString() : null;
                    modifiers.ForEach(m => m.Update(chequeCookingPlace));
                }

                #endregion

                #region Equality members

                private bool Equals(KitchenChequeProduct other)
                {
                    if (other == null)
                    {
                        return false;
                    }

                    if (ReferenceEquals(this, other))
                    {
                        return true;
                    }

                    return Equals(other.product, product);
                }

                public override bool Equals(object obj)
                {
                    if (obj == null)
                    {
                        return false;
                    }

                    if (ReferenceEquals(this, obj))
                    {
                        return true;
                    }

                    // Exact type check, so only another KitchenChequeProduct can be equal.
                    if (obj.GetType() != typeof(KitchenChequeProduct))
                    {
                        return false;
                    }

                    return Equals((KitchenChequeProduct)obj);
                }

                public override int GetHashCode()
                {
                    return product.GetHashCode();
                }

                public static bool operator ==(KitchenChequeProduct left, KitchenChequeProduct right)
                {
                    return Equals(left, right);
                }

                public static bool operator !=(KitchenChequeProduct left, KitchenChequeProduct right)
                {
                    return !Equals(left, right);
                }

                #endregion
            }

            /// <summary>
            /// Presents the product's comment as a modifier line flagged as a comment with an empty
            /// code.
            /// </summary>
            private sealed class KitchenChequeProductComment : IKitchenChequeModifier
            {
                private readonly KitchenChequeProduct product;

                internal KitchenChequeProductComment(string comment, KitchenChequeProduct product)
                {
                    if (comment == null)
                    {
                        throw new ArgumentNullException("comment");
                    }

                    if (product == null)
                    {
                        throw new ArgumentNullException("product");
                    }

                    Name = comment;
                    this.product = product;
                }

                #region Implementation of IKitchenChequeModifier

                public string Name { get; }

                public string NameInMenu => Name;

                public string Code => string.Empty;

                /// <summary>
                /// Amount and cooking place name read through to the owning product, so they follow
                /// its amount and its latest Update.
                /// </summary>
                public decimal Amount => product.Amount;

                public bool IsAmountAbsolute => true;

                public bool IsComment => true;

                public string CookingPlaceName => product.CookingPlaceName;

                #endregion
            }

            #endregion Kitchen cheque product type

            #region Kitchen cheque modifier type

            /// <summary>
            /// A modifier printed as its own cheque line, without sub-modifiers or a barcode;
            /// equality and hash follow the wrapped modifier adapter.
            /// </summary>
            private sealed class KitchenChequeIndependentModifier : IKitchenChequeIndependentItem
            {
                private readonly IModifierAdapter modifier;

                internal KitchenChequeIndependentModifier(IModifierAdapter modifier)
                {
                    this.modifier = modifier;
                }

                #region Implementation of IKitchenChequeProduct

                public IEnumerable<IKitchenChequeModifier> Modifiers => Array.Empty<IKitchenChequeModifier>();

                /// <summary>
                /// When the modifier cooks elsewhere than its product, names the parent as its
                /// code, a space and its name; otherwise null.
                /// </summary>
                public string ParentProduct => modifier.CookingPlace == modifier.Product.CookingPlace ? null : modifier.Product.Code + " " + modifier.Product.Name;

                public string Name => modifier.KitchenName;

                public string NameInMenu => modifier.Name;

                public string Code => modifier.Code;

                public string BarCode => null;

                /// <summary>
                /// A relative amount is scaled by the product's amount, e.g. 2 per dish on 3 dishes
                /// gives 6; an absolute amount is used as is.
                /// </summary>
                public decimal Amount => !modifier.IsAmountAbsolute ? modifier.Amount * modifier.Product.Amount : modifier.Amount;

                public string CookingPlaceName { get; private set; }

                public int GuestPlace => 0;

                public IEnumerable<IDishOrderEntry> BaseOrderEntry => modifier.BaseOrderEntries;

                /// <summary>
                /// printBarCode is ignored, since BarCode is always null.
                /// </summary>
                public void Update(IRestaurantSection chequeCookingPlace, bool printBarCode)
                {
                    CookingPlaceName = this.modifier.CookingPlace != chequeCookingPlace ? modifier.CookingPlace.Name : null;
                }

                #endregion

                #region Equality members

                private bool Equals(KitchenChequeIndependentModifier other)
                {
                    return !ReferenceEquals(other, null) && (ReferenceEquals(this, other) || Equals(other.modifier, modifier));
                }

                public override bool Equals(object obj)
                {
                    if (obj == null)
                    {
                        return false;
                    }

                    if (ReferenceEquals(this, obj))
                    {
                        return true;
                    }

                    if (obj.GetType() != typeof(KitchenChequeIndependentModifier))
                    {
                        return false;
                    }

                    return Equals((KitchenChequeIndependentModifier)obj);
                }

                public override int GetHashCode()
                {
                    return modifier.GetHashCode();
                }

                public static bool operator ==(KitchenChequeIndependentModifier left, KitchenChequeIndependentModifier right)
                {
                    return Equals(left, right);
                }

                public static bool operator !=(KitchenChequeIndependentModifier left, KitchenChequeIndependentModifier right)
                {
                    return !Equals(left, right);
                }

                #endregion
            }

            /// <summary>
            /// A modifier printed under its product's line; unlike the independent modifier, Amount
            /// is not scaled and IsAmountAbsolute is passed through.
            /// </summary>
            private sealed class KitchenChequeDependentModifier : IKitchenChequeDependentItem
            {
                private readonly IModifierAdapter modifier;

                internal KitchenChequeDependentModifier(IModifierAdapter modifier)
                {
                    this.modifier = modifier;
                }

                #region Implementation of IKitchenChequeModifier

                public string Name => modifier.KitchenName;

                public string NameInMenu => modifier.Name;

                public string Code => modifier.Code;

                public decimal Amount => modifier.Amount;

                public bool IsAmountAbsolute => modifier.IsAmountAbsolute;

                public bool IsComment => false;

                public string CookingPlaceName { get; private set; }

                /// <summary>
                /// Same rule as for products: the modifier's place name is set only when it differs
                /// from the cheque's cooking place.
                /// </summary>
                public void Update(IRestaurantSection chequeCookingPlace) => CookingPlaceName = modifier.CookingPlace != chequeCookingPlace ? modifier.CookingPlace.Name : null;

                #endregion
            }

            #endregion Kitchen cheque modifier type
            #endregion Nested classes
        }

        #endregion
    }
}
