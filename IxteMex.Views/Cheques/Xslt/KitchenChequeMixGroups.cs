/*
 * Turns products of an order into kitchen cheque groups, each tied to one cooking place and one
 * course. The entry points choose which products print through a selector. ToChequeMixGroups, or
 * the separate loop for deleted modifiers, then finds each product's mix group among the same
 * guest's items, using GetMixGroups. A product outside any mix prints alone, followed by its own
 * blocks for modifiers cooked elsewhere, while mixed products print once per cooking place their
 * mix touches. The nested group classes wrap products and modifiers as printable items, and their
 * cooking-place names and barcodes stay unset until Update is called with the cheque's cooking
 * place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels;
using IxteMex.PrintTemplates.RmsEntityWrappers;
using IxteMex.Views.Cheques.Adapters;
using Brarovo.Framework;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Cheques;
using Brarovo.CashServer.Cheques.Adapters;
using IRestaurantSection = Brarovo.CashServer.Services.Data.IRestaurantSection;
using Product = IxteMex.Views.Cheques.Adapters.Product;

namespace IxteMex.Views.Cheques.Xslt
{
    internal static class KitchenChequeMixGroups
    {
        /// <summary>
        /// Base of the two group kinds. It holds the printable items, the cooking place the cheque
        /// is for and the course, and the constructors check the place and course before any item
        /// is wrapped.
        /// </summary>
        private abstract class KitchenChequeMixGroup : IKitchenChequeMixGroup, IKitchenChequeItem
        {
            /// <summary>
            /// Items printed in this group: either one independent modifier, or one
            /// KitchenChequeProduct per given product.
            /// </summary>
            private readonly IList<IKitchenChequeIndependentItem> products;
            private readonly IRestaurantSection cookingPlace;
            private readonly int course;

            public abstract bool IsWholeMix { get; }

            /// <summary>
            /// Used for a modifier printed on its own, so the group holds just that one modifier.
            /// </summary>
            private KitchenChequeMixGroup(IRestaurantSection cookingPlace, IModifierAdapter modifier, int course)
                : this(cookingPlace, course)
            {
                if (modifier == null)
                {
                    throw new ArgumentNullException(nameof(modifier));
                }

                this.products = new List<IKitchenChequeIndependentItem>(1){ new KitchenChequeIndependentModifier(modifier)};
            }

            private KitchenChequeMixGroup(IRestaurantSection cookingPlace, ICollection<IProductAdapter> products, int course)
                : this(cookingPlace, course)
            {
                if (products == null)
                {
                    throw new ArgumentNullException(nameof(products));
                }

                // Rejecting an empty collection keeps every group holding at least one item.
                if (products.Count == 0)
                {
                    throw new ArgumentException("Products collection is empty.");
                }

                // Each product is wrapped separately, and its own modifiers and comment travel
                // inside its KitchenChequeProduct.
                this.products = products.Select(p => new KitchenChequeProduct(p)).ToList<IKitchenChequeIndependentItem>();
            }

            /// <summary>
            /// Both constructors above chain here first, so a null cooking place or an out-of-range
            /// course fails before any item is wrapped.
            /// </summary>
            private KitchenChequeMixGroup(IRestaurantSection cookingPlace, int course)
            {
                if (cookingPlace == null)
                {
                    throw new ArgumentNullException(nameof(cookingPlace));
                }

                // Both bounds are allowed: 0 and 20 pass, while -1 or 21 throw.
                if (course < 0 || course > 20)
                {
                    throw new ArgumentOutOfRangeException(nameof(course), course, "Course should be value between 0 and 20.");
                }

                this.cookingPlace = cookingPlace;
                this.course = course;
            }

            /// <summary>
            /// Mixed group over several products; the group's course becomes the lowest course
            /// among them.
            /// </summary>
            internal static IKitchenChequeMixGroup Create(ICollection<IProductAdapter> products, IRestaurantSection cookingPlace, bool isWholeMix)
            {
                return new MixedProductsKitchenChequeMixGroup(products, cookingPlace, isWholeMix);
            }

            /// <summary>
            /// Dispatches on the runtime type. A product keeps its own course, a modifier takes its
            /// product's course, and any other order item kind throws.
            /// </summary>
            internal static IKitchenChequeMixGroup Create(IOrderItemAdapterBase orderItem, IRestaurantSection cookingPlace)
            {
                if (orderItem is IProductAdapter product)
                {
                    return new SingleProductKitchenChequeMixGroup(product, cookingPlace);
                }

                if (orderItem is IModifierAdapter modifier)
                {
                    return new SingleProductKitchenChequeMixGroup(modifier, cookingPlace);
                }

                throw new ArgumentException($"Type of {nameof(orderItem)} - {orderItem.GetType()} is not supported.");
            }

            #region IKitchenChequeMixGroup

            /// <summary>
            /// Flattens every item's base order entries, in item order.
            /// </summary>
            public IEnumerable<IDishOrderEntry> BaseOrderEntries => products.SelectMany(p => p.BaseOrderEntry);

            public IRestaurantSection CookingPlace => cookingPlace;

            public IEnumerable<IKitchenChequeProduct> Products => products;

            /// <summary>
            /// Until this runs, the items' CookingPlaceName and BarCode stay null; the cheque's
            /// cooking place decides both.
            /// </summary>
            public void Update(IRestaurantSection chequeCookingPlace, bool printBarCode)
            {
                products.ForEach(p => p.Update(chequeCookingPlace, printBarCode));
            }

            public int Course => course;

            #endregion

            /// <summary>
            /// Order matters: the same products in another order are not equal. Cooking place,
            /// course and IsWholeMix play no part, so groups at different places with the same
            /// products compare equal.
            /// </summary>
            private bool Equals(KitchenChequeMixGroup other)
            {
                if (other == null)
                {
                    return false;
                }

                return ReferenceEquals(this, other) || Products.SequenceEqual(other.Products);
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

                // An object that is not a group becomes null through as, and the typed overload
                // turns that into false.
                return Equals(obj as KitchenChequeMixGroup);
            }

            /// <summary>
            /// Folds the item hashes in sequence order from a fixed seed with factor 31. Groups
            /// equal under Equals therefore hash alike, and cooking place and course are left out
            /// here just as in Equals.
            /// </summary>
            public override int GetHashCode()
            {
                return Products.Aggregate(757602046, (current, item) => current * 31 + item.GetHashCode());
            }

            /// <summary>
            /// Calls the static object.Equals, which settles nulls itself (both null are equal, one
            /// null is not) before using the override.
            /// </summary>
            public static bool operator ==(KitchenChequeMixGroup left, KitchenChequeMixGroup right)
            {
                return Equals(left, right);
            }

            public static bool operator !=(KitchenChequeMixGroup left, KitchenChequeMixGroup right)
            {
                return !Equals(left, right);
            }

            /// <summary>
            /// Group of exactly one item, always reported as a whole mix.
            /// </summary>
            private sealed class SingleProductKitchenChequeMixGroup : KitchenChequeMixGroup
            {
                internal SingleProductKitchenChequeMixGroup(IModifierAdapter modifier, IRestaurantSection cookingPlace)
                    : base(cookingPlace, modifier, modifier.Product.Course)
                {}

                internal SingleProductKitchenChequeMixGroup(IProductAdapter product, IRestaurantSection cookingPlace)
                    : base(cookingPlace, new List<IProductAdapter>(1){product}, product.Course)
                {}

                public override bool IsWholeMix => true;
            }

            /// <summary>
            /// Group over a chosen subset of one mix. The caller sets IsWholeMix, and
            /// ToChequeMixGroups passes true only when every member of the mix was selected.
            /// </summary>
            private sealed class MixedProductsKitchenChequeMixGroup : KitchenChequeMixGroup
            {
                private readonly bool isWholeMix;

                /// <summary>
                /// The course is the minimum over the products: courses 3 and 2 give 2. Min runs
                /// before the base constructor, so an empty collection throws
                /// InvalidOperationException there rather than reaching the empty check.
                /// </summary>
                internal MixedProductsKitchenChequeMixGroup(ICollection<IProductAdapter> products, IRestaurantSection cookingPlace, bool isWholeMix)
                    : base(cookingPlace, products, products.Min(p => p.Course))
                {
                    this.isWholeMix = isWholeMix;
                }

                public override bool IsWholeMix => isWholeMix;
            }

            /// <summary>
            /// Printable form of one product. Its modifiers are carried with it as dependent items,
            /// and a non-blank comment is added as an extra modifier-like entry.
            /// </summary>
            private sealed class KitchenChequeProduct : IKitchenChequeIndependentItem, IKitchenChequeProduct
            {
                private readonly IProductAdapter product;
                private readonly List<IKitchenChequeDependentItem> modifiers;
                private readonly IKitchenChequeModifier comment;

                internal KitchenChequeProduct(IProductAdapter product)
                {
                    if (product == null)
                    {
                        throw new ArgumentNullException(nameof(product));
                    }

                    this.product = product;

                    // Every modifier is wrapped, including those cooked at another place; their
                    // place label is filled in Update.
                    modifiers = product.Modifiers.Select(m => new KitchenChequeDependentModifier(m)).ToList<IKitchenChequeDependentItem>();

                    // A blank or whitespace-only comment adds no entry.
                    if (!string.IsNullOrWhiteSpace(product.Comment))
                    {
                        comment = new KitchenChequeProductComment(product.Comment, this);
                    }
                }

                #region IKitchenChequeProduct

                /// <summary>
                /// Built on each read from the stored modifiers plus the comment, if any, joined
                /// through StartWith.
                /// </summary>
                public IEnumerable<IKitchenChequeModifier> Modifiers
                {
                    get
                    {
                        var result = modifiers as IEnumerable<IKitchenChequeModifier>;

                        if (comment != null)
                        {
                            result = result.StartWith(comment);
                        }
                        
                        return result;
                    }
                }

                /// <summary>
                /// Products have no parent line; only independent modifiers fill it.
                /// </summary>
                public string ParentProduct => null;

                public string Name => product.KitchenName;

                public string NameInMenu => product.Name;

                public string Code => product.Code;

                public string BarCode { get; private set; }

                public decimal Amount => product.Amount;

                public string CookingPlaceName { get; private set; }

                public int GuestPlace => default(int);

                public IEnumerable<IDishOrderEntry> BaseOrderEntry => product.BaseOrderEntries;

                /// <summary>
                /// CookingPlaceName stays null when the product is cooked where the cheque goes, so
                /// only other places are named. The barcode needs both the caller's flag and a
                /// cooking place whose PrintKitchenBarcodeType is not Never, and it is built from
                /// the product id. Dependent modifiers are updated against the same place, and the
                /// comment reads the product's label on demand.
                /// </summary>
                public void Update(IRestaurantSection chequeCookingPlace, bool printBarCode)
                {
                    CookingPlaceName = product.CookingPlace == chequeCookingPlace ? null : product.CookingPlace.Name;
                    BarCode = printBarCode && chequeCookingPlace.PrintKitchenBarcodeType != PrintKitchenBarcodeType.Never ? BarcodeExtensions.CreateServiceChequeBarcode(product.Id).ToString() : null;
                    modifiers.ForEach(m => m.Update(chequeCookingPlace));
                }

                #endregion

                /// <summary>
                /// Two wrappers are equal when they wrap equal product adapters, so group equality
                /// compares products no matter which wrapper instances hold them.
                /// </summary>
                private bool Equals(KitchenChequeProduct other)
                {
                    if (other == null)
                    {
                        return false;
                    }

                    return ReferenceEquals(this, other) || Equals(other.product, product);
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

                    // Exact type check: no other item type equals a product wrapper.
                    if (obj.GetType() != typeof(KitchenChequeProduct))
                    {
                        return false;
                    }

                    return Equals((KitchenChequeProduct)obj);
                }

                /// <summary>
                /// Hashes the wrapped product, consistent with Equals.
                /// </summary>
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
            }

            /// <summary>
            /// Product comment shown as a modifier entry. Its amount is the product's and is marked
            /// absolute, the same flag that for independent modifiers stops the amount being
            /// multiplied by the product amount.
            /// </summary>
            private sealed class KitchenChequeProductComment : IKitchenChequeModifier
            {
                private readonly string comment;
                private readonly KitchenChequeProduct product;

                internal KitchenChequeProductComment(string comment, KitchenChequeProduct product)
                {
                    if (comment == null)
                    {
                        throw new ArgumentNullException(nameof(comment));
                    }

                    if (product == null)
                    {
                        throw new ArgumentNullException(nameof(product));
                    }

                    this.comment = comment;
                    this.product = product;
                }

                public string Name => comment;

                public string NameInMenu => Name;

                /// <summary>
                /// A comment has no menu code.
                /// </summary>
                public string Code => string.Empty;

                public decimal Amount => product.Amount;

                public bool IsAmountAbsolute => true;

                public bool IsComment => true;

                /// <summary>
                /// Read live, so it reflects the last Update of the owning product.
                /// </summary>
                public string CookingPlaceName => product.CookingPlaceName;
            }

            /// <summary>
            /// A modifier printed as an item of its own. It has no sub-items and never a barcode,
            /// and Update only sets its place label.
            /// </summary>
            private sealed class KitchenChequeIndependentModifier : IKitchenChequeIndependentItem, IKitchenChequeProduct
            {
                private readonly IModifierAdapter modifier;

                internal KitchenChequeIndependentModifier(IModifierAdapter modifier)
                {
                    this.modifier = modifier;
                }

                #region IKitchenChequeProduct

                public IEnumerable<IKitchenChequeModifier> Modifiers => Enumerable.Empty<IKitchenChequeModifier>();

                /// <summary>
                /// Names the parent product only when the modifier is cooked at another place than
                /// its product; code 101 and name Soup give "101 Soup".
                /// </summary>
                public string ParentProduct => modifier.CookingPlace == modifier.Product.CookingPlace
                    ? null
                    : $"{modifier.Product.Code} {modifier.Product.Name}";

                public string Name => modifier.KitchenName;

                public string NameInMenu => modifier.Name;

                public string Code => modifier.Code;

                public string BarCode => null;

                /// <summary>
                /// Turns a per-portion amount into a total: 2 per portion on a product of amount 3
                /// gives 6. An absolute amount is taken as is.
                /// </summary>
                public decimal Amount => modifier.IsAmountAbsolute ? modifier.Amount : modifier.Amount * modifier.Product.Amount;

                public string CookingPlaceName { get; private set; }

                public int GuestPlace => default(int);

                public IEnumerable<IDishOrderEntry> BaseOrderEntry => modifier.BaseOrderEntries;

                /// <summary>
                /// printBarCode is not used here, since an independent modifier carries no barcode.
                /// </summary>
                public void Update(IRestaurantSection chequeCookingPlace, bool printBarCode)
                {
                    CookingPlaceName = modifier.CookingPlace == chequeCookingPlace ? null : modifier.CookingPlace.Name;
                }

                #endregion

                /// <summary>
                /// Equal when both wrap equal modifier adapters, matching the hash below.
                /// </summary>
                private bool Equals(KitchenChequeIndependentModifier other)
                {
                    if (other == null)
                    {
                        return false;
                    }

                    return ReferenceEquals(this, other) || Equals(other.modifier, modifier);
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
            }

            /// <summary>
            /// Modifier kept under its product. Unlike the independent form, it passes its amount
            /// through unmultiplied and exposes IsAmountAbsolute beside it.
            /// </summary>
            private sealed class KitchenChequeDependentModifier : IKitchenChequeDependentItem, IKitchenChequeModifier
            {
                private readonly IModifierAdapter modifier;

                internal KitchenChequeDependentModifier(IModifierAdapter modifier)
                {
                    this.modifier = modifier;
                }

                #region IKitchenChequeModifier

                public string Name => modifier.KitchenName;

                public string NameInMenu => modifier.Name;

                public string Code => modifier.Code;

                public decimal Amount => modifier.Amount;

                public bool IsAmountAbsolute => modifier.IsAmountAbsolute;

                public bool IsComment => false;

                public string CookingPlaceName { get; private set; }

                /// <summary>
                /// Same rule as for products: null when the modifier is cooked where the cheque
                /// goes, otherwise the modifier's place name.
                /// </summary>
                public void Update(IRestaurantSection chequeCookingPlace)
                {
                    CookingPlaceName = modifier.CookingPlace == chequeCookingPlace ? null : modifier.CookingPlace.Name;
                }

                #endregion
            }
        }

        /// <summary>
        /// Serve cheques: only products already printed whose cooking has not started are included,
        /// and products failing that produce nothing.
        /// </summary>
        internal static IEnumerable<IKitchenChequeMixGroup> ToServeChequeMixGroups(IEnumerable<IProductAdapter> products, IBaseOrder order)
        {
            return ToChequeMixGroups(products, order, p => p.IsPrinted && !p.IsCookingStarted, true);
        }

        /// <summary>
        /// Builds groups for products whose modifiers are removed. All parents are treated as one
        /// guest's because the guest comes from the first parent only, and an empty list fails at
        /// First.
        /// </summary>
        internal static IEnumerable<IKitchenChequeMixGroup> ToDeleteModifiersChequeMixGroups(IReadOnlyCollection<IProductAdapter> parents, IBaseOrder order)
        {
            // Included items come from the order service, not from order.Items. Single below
            // throws if the first parent is missing from them or appears more than once.
            var includedItemsOfOrder = ServiceFactory.Instance.Orders.GetIncludedItems(order).ToList();

            var guestId = includedItemsOfOrder.Single(item => item.Id == parents.First().Id).GuestId;

            // Shared by all parents, so a separate modifier block appears at most once in the
            // whole call.
            var printedModifiers = new List<IModifierAdapter>();

            foreach (var parent in parents)
            {
                // Mix groups are rebuilt for every parent from the guest's items. SingleOrDefault
                // throws if the parent lies in more than one of them.
                var mixGroup = includedItemsOfOrder
                                .Where(item => item.GuestId == guestId)
                                .GetMixGroups(order)
                                .SingleOrDefault(group => group.Contains(parent));

                if (mixGroup == null)
                {
                    // Modifiers cooked at another place (by reference) and with a non-zero amount
                    // get blocks of their own. Zero-amount ones appear only inside the product
                    // block.
                    var separatePrintModifiers = parent.Modifiers
                                                       .Where(si => !ReferenceEquals(si.CookingPlace, parent.CookingPlace))
                                                       .Where(m => m.Amount != decimal.Zero)
                                                       .ToList();

                    yield return KitchenChequeMixGroup.Create(parent, parent.CookingPlace);

                    foreach (var modifier in separatePrintModifiers.Where(m => !printedModifiers.Contains(m)))
                    {
                        yield return KitchenChequeMixGroup.Create(modifier, modifier.CookingPlace);
                        printedModifiers.Add(modifier);
                    }
                }
                else
                {
                    // Only the parent itself is printed, not the rest of its mix, and the group is
                    // never marked as a whole mix.
                    var products = new List<IProductAdapter>(1) {parent};

                    // The places are the parent's own plus each modifier's, de-duplicated below,
                    // so there is one group per distinct place. A parent at place A with modifiers
                    // at A and B gives two groups, and no amount filter applies here.
                    var cookingPlaces = parent.Modifiers
                                              .Select(mod => mod.CookingPlace)
                                              .StartWith(parent.CookingPlace);

                    foreach (var cookingPlace in cookingPlaces.Distinct())
                    {
                        yield return KitchenChequeMixGroup.Create(products, cookingPlace, false);
                    }
                }
            }
        }

        /// <summary>
        /// Service cheques: the caller's selector picks the mix members to group.
        /// printOnlyGivenProducts stays false, so unmixed products, and products whose mix has no
        /// selected member, print anyway.
        /// </summary>
        internal static IEnumerable<IKitchenChequeMixGroup> ToServiceChequeMixGroups(IEnumerable<IProductAdapter> products, IBaseOrder order, Func<IProductAdapter, bool> mixedProductsSelector)
        {
            return ToChequeMixGroups(products, order, mixedProductsSelector);
        }

        /// <summary>
        /// Deletion cheques: only products already printed are included.
        /// </summary>
        internal static IEnumerable<IKitchenChequeMixGroup> ToDeleteProductsChequeMixGroups(IEnumerable<IProductAdapter> products, IBaseOrder order)
        {
            return ToChequeMixGroups(products, order, p => p.IsPrinted, true);
        }

        /// <summary>
        /// Iterator, so nothing runs until the result is enumerated. When printOnlyGivenProducts is
        /// false every given product prints; when it is true, the selector decides.
        /// </summary>
        private static IEnumerable<IKitchenChequeMixGroup> ToChequeMixGroups(IEnumerable<IProductAdapter> products, IBaseOrder order, Func<IProductAdapter, bool> mixedProductsSelector, bool printOnlyGivenProducts = false)
        {
            // Pairs each guest's full item list with that guest's products to print. GroupJoin is
            // driven by the order's items, so a product whose guest has no item in the order is
            // dropped. Guests with nothing to print are filtered out before their mix groups are
            // computed.
            var guestProducts = order.Items
                                     .GroupBy(item => item.GuestId)
                                     .GroupJoin(products,
                                           allGuestProducts => allGuestProducts.Key,
                                           product => product.Guest.Id,
                                           (allGuestProducts, guestProductsToPrint) => new {allGuestProducts, guestProductsToPrint})
                                     .Select(a => new {a.allGuestProducts, guestProducts = a.guestProductsToPrint.ToList()})
                                     .Where(a => a.guestProducts.Count > 0)
                                     .Select(a => new { guestProducts = a.guestProducts, mixGroups = a.allGuestProducts.GetMixGroups(order) });

            foreach (var gp in guestProducts)
            {
                // Tracks separate modifier blocks already yielded for this guest, so none is
                // yielded twice.
                var printedModifiers = new List<IModifierAdapter>();

                foreach (var product in gp.guestProducts)
                {
                    // SingleOrDefault throws when a product falls into more than one mix group.
                    var mixGroup = gp.mixGroups.SingleOrDefault(g => g.Contains(product));

                    if (mixGroup == null)
                    {
                        // Modifiers at another cooking place with a non-zero amount, as in
                        // ToDeleteModifiersChequeMixGroups.
                        var separatePrintModifiers = product.Modifiers
                                                            .Where(si => !ReferenceEquals(si.CookingPlace, product.CookingPlace))
                                                            .Where(m => m.Amount != decimal.Zero)
                                                            .ToList();

                        // With printOnlyGivenProducts false, the selector is ignored for unmixed
                        // products.
                        if (mixedProductsSelector(product) || !printOnlyGivenProducts)
                        {
                            yield return KitchenChequeMixGroup.Create(product, product.CookingPlace);

                            // Separate modifier blocks go only with the product's own block, so a
                            // skipped product prints none of its modifiers.
                            foreach (var modifier in separatePrintModifiers.Where(m => !printedModifiers.Contains(m)))
                            {
                                yield return KitchenChequeMixGroup.Create(modifier, modifier.CookingPlace);
                                printedModifiers.Add(modifier);
                            }
                        }
                    }
                    else
                    {
                        // The selected members of the mix. They can include items of the guest
                        // that were not in the given list, and the current product itself need not
                        // pass.
                        var productsForPrint = mixGroup.Where<IProductAdapter>(mixedProductsSelector).ToList();

                        if (productsForPrint.Count > 0)
                        {
                            // Every cooking place touched by a selected product or any of its
                            // modifiers; after Distinct, each place gets one group holding all
                            // selected products.
                            var cookingPlaces = productsForPrint
                                                .SelectMany(prod => prod.Modifiers
                                                                        .Select(mod => mod.CookingPlace)
                                                                        .StartWith(prod.CookingPlace));

                            foreach (var cookingPlace in cookingPlaces.Distinct())
                            {
                                // IsWholeMix is true only when every member was selected: 3 of 3
                                // gives true, 2 of 3 gives false. Each given product of the same
                                // mix repeats this step and yields groups with the same products
                                // again.
                                yield return KitchenChequeMixGroup.Create(productsForPrint, cookingPlace, productsForPrint.Count == mixGroup.Count);
                            }
                        }
                        else if (!printOnlyGivenProducts)
                        {
                            // No member was selected, so the product still prints alone unless
                            // only selected products may print.
                            yield return KitchenChequeMixGroup.Create(product, product.CookingPlace);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Single group for a product at its own cooking place.
        /// </summary>
        internal static IKitchenChequeMixGroup Create(IProductAdapter product)
        {
            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }

            return KitchenChequeMixGroup.Create(product, product.CookingPlace);
        }

        /// <summary>
        /// Accepts a product or a modifier, placed at the item's own cooking place; other order
        /// item kinds throw ArgumentException.
        /// </summary>
        internal static IKitchenChequeMixGroup Create(IOrderItemAdapterBase orderItem)
        {
            if (orderItem == null)
            {
                throw new ArgumentNullException(nameof(orderItem));
            }

            return KitchenChequeMixGroup.Create(orderItem, orderItem.CookingPlace);
        }

        /// <summary>
        /// Computes mix groups from the given root items and expands each member into Products per
        /// cooking place via Product.GenerateForCookingPlaces, using the member's guest.
        /// ToDictionary throws on duplicate guest ids, and an item whose guest is not in
        /// order.Guests throws KeyNotFoundException.
        /// </summary>
        private static List<HashSet<Product>> GetMixGroups(this IEnumerable<IRootOrderItem> items, IBaseOrder order)
        {
            var guests = order.Guests.ToDictionary(guest => guest.Id);

            return items.GetMixGroups<IRootOrderItem, ICookingOrderItem>().Select(mixGroup => mixGroup.SelectMany(item => Product.GenerateForCookingPlaces(item, guests[item.GuestId])).ToHashSet()).ToList();
        }
    }
}
