/*
 * Turns cash-server service entities into API V5 data objects, with one CreateFrom overload for
 * each source type. The cached overloads share an identity map keyed by source Guid. Within one
 * Projector, each cached source object therefore becomes a single API object, and references to it
 * from products, items, orders and reserves resolve to that same instance. To project an order,
 * its prices are taken first and then its discounts, both from lazily built caches. Those two
 * results are passed down through items, components and modifiers, so every sum is computed
 * against the same pricing. Small value types such as addresses, comments, settings and modifier
 * parameters are built fresh on each call and are not cached. Services are reached through the
 * ServiceFactory singleton at the moment of projection.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Payments;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.ProductStocks;
using Brarovo.CashServer.Services.Data.Survey;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V5.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace IxteMex.Api.V5.Data
{
    using IxteMex.Api.V5.Data.Assortment;
    using IxteMexApiV5::IxteMex.Api.V5.Data.Assortment;
    using IxteMex.Api.V5.Data.Brd;
    using IxteMexApiV5::IxteMex.Api.V5.Data.Brd;
    using IxteMex.Api.V5.Data.Kitchen;
    using IxteMexApiV5::IxteMex.Api.V5.Data.Kitchen;
    using IxteMex.Api.V5.Data.Orders;
    using IxteMexApiV5::IxteMex.Api.V5.Data.Orders;
    using IxteMex.Api.V5.Data.Organization;
    using IxteMexApiV5::IxteMex.Api.V5.Data.Organization;
    using IxteMex.Api.V5.Data.Organization.Sections;
    using IxteMexApiV5::IxteMex.Api.V5.Data.Organization.Sections;
    using IxteMex.Api.V5.Data.Payments;
    using IxteMexApiV5::IxteMex.Api.V5.Data.Payments;
    using IxteMex.Api.V5.Data.PreliminaryOrders;
    using IxteMexApiV5::IxteMex.Api.V5.Data.PreliminaryOrders;
    using IxteMex.Api.V5.Data.ProductStocks;
    using IxteMexApiV5::IxteMex.Api.V5.Data.ProductStocks;
    using IxteMex.Api.V5.Data.Security;
    using IxteMexApiV5::IxteMex.Api.V5.Data.Security;
    using Entity = IxteMex.Api.Data.Entity;

    /// <summary>
    /// Holds state per instance. Every object it projects is returned again, with the values read
    /// the first time, for as long as the instance is kept. The extern alias separates the types of
    /// the aliased V5 assembly, written with IxteMexApiV5::, from local classes of the same name.
    /// Where both define a name, the code writes the full path to pick one.
    /// </summary>
    internal sealed class Projector
    {
        /// <summary>
        /// Reads ServiceFactory.Instance on every access and stores nothing in the Projector, so
        /// each call uses whatever instance the factory holds at that moment. Price list, discount,
        /// user, product, order and payment queries all go through here.
        /// </summary>
        private static IServiceFactory Services
        {
            get { return ServiceFactory.Instance; }
        }

        /// <summary>
        /// Identity map from source Id to projected API object, shared by all the cached overloads
        /// whatever their type. A hit is cast to the overload's return type, so one Guid must not
        /// name two different kinds of source object, or the cast throws InvalidCastException. No
        /// shown code removes entries, so the map grows with every distinct object projected.
        /// </summary>
        private readonly Dictionary<Guid, Entity> cache = new Dictionary<Guid, Entity>();

        /// <summary>
        /// Backing fields for the three lazy caches below. Each stays null until its property is
        /// first read, so a Projector that never touches orders never builds them.
        /// </summary>
        private Cache<IBaseOrderBuilder, IBaseOrderEntity> ordersCache;
        private Cache<IBaseOrderEntity, IOrderPrices> ordersPricesCache;
        private Cache<IBaseOrderEntity, Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem[]> ordersDiscountsCache;

        /// <summary>
        /// Turns an order builder into its entity through ToBaseOrder. The Cache is created on
        /// first access with this delegate, and lookups by builder go through it.
        /// </summary>
        internal Cache<IBaseOrderBuilder, IBaseOrderEntity> Orders
        {
            get { return ordersCache ?? (ordersCache = new Cache<IBaseOrderBuilder, IBaseOrderEntity>(o => o.ToBaseOrder())); }
        }

        /// <summary>
        /// Gets an order's price infos from Services.PriceList.CalculateOrGetFixedPriceInfos. Order
        /// projection later indexes the result by item to read each item's Price and Cost, so every
        /// item of the order must be covered by it.
        /// </summary>
        internal Cache<IBaseOrderEntity, IOrderPrices> OrdersPrices
        {
            get { return ordersPricesCache ?? (ordersPricesCache = new Cache<IBaseOrderEntity, IOrderPrices>(o => Services.PriceList.CalculateOrGetFixedPriceInfos(o))); }
        }

        /// <summary>
        /// Derives an order's applied discounts from that same order's prices. The delegate reads
        /// OrdersPrices[o] first, so discounts are always worked out against the prices this
        /// projector holds for the order. ToArray materializes the service result once, so it can
        /// be handed down to every item and enumerated repeatedly without calling the discount
        /// service again.
        /// </summary>
        internal Cache<IBaseOrderEntity, Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem[]> OrdersDiscounts
        {
            get { return ordersDiscountsCache ?? (ordersDiscountsCache = new Cache<IBaseOrderEntity, Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem[]>(o => Services.Discounts.ApplyOrGetFixedDiscounts(o, OrdersPrices[o]).ToArray())); }
        }

        /// <summary>
        /// Entry point for a plain order entity. It looks up prices, then discounts (which read the
        /// prices again through their cache), and hands both to the three-argument overload. A null
        /// order returns null before either cache is touched. An object that is really a delivery
        /// order still comes back as a DeliveryOrder, because the three-argument overload tests the
        /// runtime type.
        /// </summary>
        internal IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IOrder CreateFrom(IBaseOrderEntity order)
        {
            if (order == null)
                return null;

            return CreateFrom(order, OrdersPrices[order], OrdersDiscounts[order]);
        }

        /// <summary>
        /// Picked at compile time when the static type is a delivery order, and returns the
        /// delivery interface. Prices and discounts come from the same two caches as the base-order
        /// entry point.
        /// </summary>
        internal IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IDeliveryOrder CreateFrom(IDeliveryOrderEntity order)
        {
            if (order == null)
                return null;

            return CreateFrom(order, OrdersPrices[order], OrdersDiscounts[order]);
        }

        /// <summary>
        /// Projects a user once per Id. Waiters, cashiers and other user references found in orders
        /// and items all resolve to this single instance.
        /// </summary>
        internal IUser CreateFrom(Brarovo.CashServer.Services.Data.IUser source)
        {
            if (source == null)
                return null;

            Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (IUser)result;

            var projectedEntity = new User(source.Id);
            // The new object is registered before its fields are filled. Any nested projection
            // that reaches the same Id therefore gets this instance back instead of recursing
            // again. Every cached overload below keeps this order: construct, add to cache, then
            // fill.
            cache.Add(projectedEntity.Id, projectedEntity);
            projectedEntity.Name = source.Name;
            // The session state is asked of the user service at first projection only. Later calls
            // return the cached object and do not check the session again.
            projectedEntity.IsSessionOpen = Services.Users.HasPersonalSession(source);
            projectedEntity.CellPhone = source.CellPhone;

            return projectedEntity;
        }

        /// <summary>
        /// Cached projection that copies only the table number, taken from the source's Num.
        /// </summary>
        internal ITable CreateFrom(Brarovo.CashServer.Services.Data.ITable source)
        {
            if (source == null)
                return null;

            Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (ITable)result;

            var projectedEntity = new Table(source.Id);
            cache.Add(projectedEntity.Id, projectedEntity);
            projectedEntity.Number = source.Num;

            return projectedEntity;
        }

        /// <summary>
        /// Projects a restaurant section together with its tables and its default order type. Both
        /// go through cached overloads, so a table that also appears in an order or on a schema is
        /// the same object.
        /// </summary>
        internal IRestaurantSection CreateFrom(Brarovo.CashServer.Services.Data.IRestaurantSection source)
        {
            if (source == null)
                return null;

            Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (IRestaurantSection)result;

            var projectedEntity = new RestaurantSection(source.Id);
            cache.Add(projectedEntity.Id, projectedEntity);
            projectedEntity.Name = source.Name;
            // Select(CreateFrom) is a method group, and the table overload is picked from the
            // element type of Tables. ToList builds the list at once, so tables added to the
            // source collection later do not show up here.
            projectedEntity.Tables = source.Tables.Select(CreateFrom).ToList();
            projectedEntity.OrderItemCommentsEnabled = source.OrderItemCommentEnabled;
            // The API names differ from the source here: MixEnabled becomes
            // OrderItemsGroupingEnabled and ShowCourses becomes KitchenCoursesEnabled.
            projectedEntity.OrderItemsGroupingEnabled = source.MixEnabled;
            projectedEntity.KitchenCoursesEnabled = source.ShowCourses;
            // A section with no default order type gets null, because the order-type overload
            // returns null for null input.
            projectedEntity.DefaultOrderType = CreateFrom(source.DefaultOrderType);

            return projectedEntity;
        }

        /// <summary>
        /// Projects a floor schema: its size plus five element lists converted by extension
        /// methods.
        /// </summary>
        internal ISectionSchema CreateFrom(IRestaurantSectionSchema source)
        {
            if (source == null)
                return null;

            Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (ISectionSchema)result;

            var projectedEntity = new SectionSchema(source.Id);
            cache.Add(projectedEntity.Id, projectedEntity);
            projectedEntity.Width = source.Width;
            projectedEntity.Height = source.Height;
            projectedEntity.MarkElements = source.Objects.MarkElementsToApiMarkElements();
            projectedEntity.ImageElements = source.Objects.ImageElementsToApiImageElements();
            // Only the table elements receive this projector. Tables drawn on the schema therefore
            // go through the shared identity map, while marks, images, rectangles and ellipses are
            // converted without it.
            projectedEntity.TableElements = source.Objects.TableElementsToApiTableElements(this);
            projectedEntity.RectangleElements = source.Objects.ItemElementsToApiRectangleElements();
            projectedEntity.EllipseElements = source.Objects.ItemElementsToApiEllipseElements();

            return projectedEntity;
        }

        /// <summary>
        /// Projects a terminals group and resolves its price category through the default table's
        /// section.
        /// </summary>
        internal ITerminalsGroup CreateFrom(IGroup source)
        {
            if (source == null)
                return null;

            Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (ITerminalsGroup)result;

            var projectedEntity = new TerminalsGroup(source.Id);
            cache.Add(projectedEntity.Id, projectedEntity);
            projectedEntity.Name = source.Name;
            projectedEntity.ServicePrintOvaldeNexit = source.ServicePrintOvaldeNexit;
            // The null-conditional short-circuits only when DefaultTable is null, and the category
            // is then null. When a default table exists, GetSection() is called and its
            // DefaultPriceCategory read directly.
            projectedEntity.PriceCategory = CreateFrom(source.DefaultTable?.GetSection().DefaultPriceCategory);
            projectedEntity.MaxCourseNumber = source.MaxCourseNumber;

            return projectedEntity;
        }

        /// <summary>
        /// Projects restaurant properties and caches the restaurant by Id. Its currency settings
        /// are built by the ICurrency overload.
        /// </summary>
        internal IRestaurant CreateFrom(IFrontCorporatedProperties source)
        {
            if (source == null)
                return null;

            Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (IRestaurant)result;

            var projectedEntity = new Restaurant(source.Id);
            cache.Add(projectedEntity.Id, projectedEntity);
            projectedEntity.CompanyName = source.CompanyName;
            projectedEntity.DepartmentId = source.DepartmentId;
            projectedEntity.Currency = CreateFrom(source.Currency);
            // Rounding-down is computed by an extension method on the properties rather than
            // copied from a field.
            projectedEntity.IsRoundingDownOrderSum = source.IsRoundingDownOrderSum();

            return projectedEntity;
        }

        /// <summary>
        /// Not cached: each call builds a new settings object. Notification settings come from an
        /// extension method on the source, and ServiceType is mapped to the API enum by
        /// ToApiDeliverySettingsServiceType.
        /// </summary>
        internal IDeliverySettings CreateFrom(Brarovo.CashServer.Services.Data.IDeliverySettings source)
        {
            if (source == null)
                return null;

            return new Data.Organization.DeliverySettings
                       {
                           SmsNotificationSettings = source.GetNotificationSettings(),
                           DefaultSelfServiceDeliveryDuration = source.DefaultSelfServiceDeliveryDuration,
                           ServiceType = source.ServiceType.ToApiDeliverySettingsServiceType(),
                           BeepOnDeliveriesUpdate = source.BeepOnDeliveriesUpdate,
                           MarketingSourceRequired = source.MarketingSourceRequired,
                       };
        }

        /// <summary>
        /// Builds currency display settings on each call. They consist of a NumberFormatInfo for
        /// formatting amounts, the minimum denomination from an extension method, and whether
        /// fractional parts are shown.
        /// </summary>
        internal ICurrencySettings CreateFrom(Brarovo.Framework.Common.Currency.ICurrency source)
        {
            if (source == null)
                return null;

            return new Data.Organization.CurrencySettings
                       {
                           FormatInfo = source.ToNumberFormatInfo(),
                           MinimumDenomination = source.GetMinimumDenomination(),
                           ShowFractionalPart = source.ShowFractionalPart
                       };
        }

        /// <summary>
        /// Cached projection that holds the name and code.
        /// </summary>
        internal IConception CreateFrom(Brarovo.CashServer.Services.Data.IConception source)
        {
            if (source == null)
                return null;

            Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (IConception)result;

            var projectedEntity = new Conception(source.Id);
            cache.Add(projectedEntity.Id, projectedEntity);
            projectedEntity.Name = source.Name;
            projectedEntity.Code = source.Code;

            return projectedEntity;
        }

        /// <summary>
        /// Projects a point of sale. IsMain is computed by an extension that checks the relation to
        /// the main terminal.
        /// </summary>
        internal IPointOfSale CreateFrom(Brarovo.CashServer.Services.Data.IPointOfSale source)
        {
            if (source == null)
                return null;

            Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (IPointOfSale)result;

            var projectedEntity = new PointOfSale(source.Id);
            cache.Add(projectedEntity.Id, projectedEntity);
            projectedEntity.IsMain = source.IsPointOfSaleRelatesToMainTerminal();
            // The conception goes through its cached overload, so several points of sale that
            // share a conception also share one object.
            projectedEntity.Conception = CreateFrom(source.Conception);

            return projectedEntity;
        }

        /// <summary>
        /// Projects an order type. A deleted type is still projected; it is marked inactive,
        /// because IsActive is the negation of Deleted.
        /// </summary>
        internal IOrderType CreateFrom(Brarovo.CashServer.Services.Data.IOrderType source)
        {
            if (source == null)
                return null;

            Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (IOrderType)result;

            var projectedEntity = new OrderType(source.Id);
            cache.Add(projectedEntity.Id, projectedEntity);
            projectedEntity.Name = source.Name;
            // The service type is mapped to the API enum by extension. IsDefaultForServiceType
            // takes DefaultForServiceType.
            projectedEntity.OrderServiceType = source.OrderServiceType.ToApiOrderServiceType();
            projectedEntity.IsDefaultForServiceType = source.DefaultForServiceType;
            projectedEntity.IsActive = !source.Deleted;

            return projectedEntity;
        }

        /// <summary>
        /// Projects a product with its category, scale and modifier schema, each through its cached
        /// overload. Products referenced by many order items, modifiers and stocks resolve to this
        /// one instance.
        /// </summary>
        internal IProduct CreateFrom(Brarovo.CashServer.Services.Data.IProduct source)
        {
            if (source == null)
                return null;

            Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (IProduct)result;

            var projectedEntity = new Product(source.Id);
            cache.Add(projectedEntity.Id, projectedEntity);
            projectedEntity.Name = source.Name;
            projectedEntity.FullName = source.FullName;
            projectedEntity.Description = source.Description;
            // The foreign name and foreign description come from the source's English full name
            // and English description.
            projectedEntity.ForeignName = source.FullNameEnglish;
            projectedEntity.DescriptionForeign = source.DescriptionEnglish;
            projectedEntity.KitchenName = source.KitchenName;
            // Fat, protein and carbohydrate are read through extension getters on
            // DefaultFoodValue, while caloricity is read as a property of it.
            projectedEntity.FoodValueFat = source.DefaultFoodValue.GetFat();
            projectedEntity.FoodValueProtein = source.DefaultFoodValue.GetProtein();
            projectedEntity.FoodValueCarbohydrate = source.DefaultFoodValue.GetCarbohydrate();
            projectedEntity.FoodValueCaloricity = source.DefaultFoodValue.Caloricity;
            // The price is requested with all four further arguments null. The cached product
            // therefore carries one price wherever it is reused, independent of any order being
            // projected.
            projectedEntity.Price = Services.PriceList.GetPrice(source, null, null, null, null);
            projectedEntity.Type = source.Type.ToApiProductType();
            projectedEntity.Category = CreateFrom(source.Category);
            projectedEntity.IsActive = !source.Deleted;
            projectedEntity.MenuIndex = source.Position;
            projectedEntity.Number = source.Num;
            // A zero expiration time is reported as null. For example, TimeSpan.Zero becomes null,
            // while 02:00:00 is passed on as two hours.
            projectedEntity.ExpirationTime = source.ExpirationTime == TimeSpan.Zero ? null : source.ExpirationTime;
            projectedEntity.Scale = CreateFrom(source.Scale);
            // The product's ModifierSchema is exposed as Template through the compound-item
            // template overload.
            projectedEntity.Template = CreateFrom(source.ModifierSchema);
            projectedEntity.TaxPercent = source.GetTaxPercent();

            return projectedEntity;
        }

        /// <summary>
        /// Cached projection with the group name and its menu position.
        /// </summary>
        internal IProductGroup CreateFrom(Brarovo.CashServer.Services.Data.IProductGroup source)
        {
            if (source == null)
                return null;

            Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (IProductGroup)result;

            var projectedEntity = new ProductGroup(source.Id);
            cache.Add(projectedEntity.Id, projectedEntity);
            projectedEntity.Name = source.Name;
            projectedEntity.MenuIndex = source.Position;

            return projectedEntity;
        }

        /// <summary>
        /// Cached projection holding only the category name.
        /// </summary>
        internal IProductCategory CreateFrom(Brarovo.CashServer.Services.Data.IProductCategory source)
        {
            if (source == null)
                return null;

            Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (IProductCategory)result;

            var projectedEntity = new ProductCategory(source.Id);
            cache.Add(projectedEntity.Id, projectedEntity);
            projectedEntity.Name = source.Name;

            return projectedEntity;
        }

        /// <summary>
        /// The scale's default size goes through the cached size overload, so the same size object
        /// appears here and on order items that use that size.
        /// </summary>
        internal IProductScale CreateFrom(Brarovo.CashServer.Services.Data.IProductScale source)
        {
            if (source == null)
                return null;

            Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (IProductScale)result;

            var projectedEntity = new ProductScale(source.Id);
            cache.Add(projectedEntity.Id, projectedEntity);
            projectedEntity.Name = source.Name;
            projectedEntity.DefaultSize = CreateFrom(source.DefaultSize);

            return projectedEntity;
        }

        /// <summary>
        /// Cached size. MenuIndex is taken from the source's Index.
        /// </summary>
        internal IProductSize CreateFrom(Brarovo.CashServer.Services.Data.IProductSize source)
        {
            if (source == null)
                return null;

            Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (IProductSize)result;

            var projectedEntity = new ProductSize(source.Id);
            cache.Add(projectedEntity.Id, projectedEntity);
            projectedEntity.Name = source.Name;
            projectedEntity.KitchenName = source.KitchenName;
            projectedEntity.MenuIndex = source.Index;

            return projectedEntity;
        }

        /// <summary>
        /// Projects a modifier schema as a compound-item template. AllowProductsCombining mirrors
        /// IsSplittable.
        /// </summary>
        internal ICompoundItemTemplate CreateFrom(IModifierSchema source)
        {
            if (source == null)
                return null;

            Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (ICompoundItemTemplate)result;

            var projectedEntity = new CompoundItemTemplate(source.Id);
            cache.Add(projectedEntity.Id, projectedEntity);
            projectedEntity.Name = source.Name;
            projectedEntity.AllowProductsCombining = source.IsSplittable;
            // The template's scale is the cached instance, so it is shared with products on the
            // same scale.
            projectedEntity.Scale = CreateFrom(source.Scale);

            return projectedEntity;
        }

        /// <summary>
        /// Not cached: each call creates a new parameter object, with product and group resolved
        /// through the cached overloads. Amount limits are copied unchanged.
        /// </summary>
        internal ITemplatedModifierParams CreateFrom(IModifierSchemaAddition source)
        {
            if (source == null)
                return null;

            return new TemplatedModifierParams
                       {
                           Product = CreateFrom(source.Product),
                           ProductGroup = CreateFrom(source.ProductGroup),
                           DefaultAmount = source.DefaultAmount,
                           FreeOfChargeAmount = source.FreeOfChargeAmount,
                           MinimumAmount = source.MinimumAmount,
                           MaximumAmount = source.MaximumAmount
                       };
        }

        /// <summary>
        /// Projects a simple choice binding. AmountIndependentOfParentAmount is read from
        /// source.Product before the product is projected, so the binding must carry a product; a
        /// null Product throws NullReferenceException there, even though the product overload
        /// accepts null.
        /// </summary>
        internal ISimpleModifier CreateFrom(ISimpleChoiceBinding source)
        {
            if (source == null)
                return null;

            return new SimpleModifier
                       {
                           AmountIndependentOfParentAmount = source.Product.AmountIndependentOfParentAmount,
                           Product = CreateFrom(source.Product),
                           MinimumAmount = source.MinimumAmount,
                           MaximumAmount = source.MaximumAmount,
                           DefaultAmount = source.DefaultAmount,
                           FreeOfChargeAmount = source.FreeOfChargeAmount
                       };
        }

        /// <summary>
        /// Projects a group choice binding. Its children are not read from the binding but fetched
        /// from the product service, with three null arguments and false.
        /// </summary>
        internal IGroupModifier CreateFrom(IGroupChoiceBinding source)
        {
            if (source == null)
                return null;

            return new GroupModifier
                       {
                           ProductGroup = CreateFrom(source.ProductGroup),
                           Items = Services.Products.GetChildBindings(source, null, null, null, false).Select(CreateFrom).Cast<IChildModifier>().ToList(),
                           MinimumAmount = source.MinimumAmount,
                           MaximumAmount = source.MaximumAmount,
                           FreeOfChargeAmount = source.FreeOfChargeAmount
                       };
        }

        /// <summary>
        /// Like the simple modifier, this reads source.Product.AmountIndependentOfParentAmount
        /// directly, so the child binding must have a product.
        /// </summary>
        internal IChildModifier CreateFrom(IChildChoiceBinding source)
        {
            if (source == null)
                return null;

            return new ChildModifier
                       {
                           AmountIndependentOfParentAmount = source.Product.AmountIndependentOfParentAmount,
                           Product = CreateFrom(source.Product),
                           DefaultAmount = source.DefaultAmount,
                           HideIfDefaultAmount = source.HideIfDefaultAmount,
                           MinimumAmount = source.MinimumAmount,
                           MaximumAmount = source.MaximumAmount,
                           FreeOfChargeAmount = source.FreeOfChargeAmount
                       };
        }

        /// <summary>
        /// Cached removal type. The writeoff type is mapped to the API enum by extension, and
        /// CommentRequired takes the source's ReasonRequired flag.
        /// </summary>
        internal IRemovalType CreateFrom(Brarovo.CashServer.Services.Data.IRemovalType source)
        {
            if (source == null)
                return null;

            Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (IRemovalType)result;

            var projectedEntity = new RemovalType(source.Id);
            cache.Add(projectedEntity.Id, projectedEntity);
            projectedEntity.Name = source.Name;
            projectedEntity.WriteoffType = source.WriteoffType.ToApiWriteoffType();
            projectedEntity.CommentRequired = source.ReasonRequired;

            return projectedEntity;
        }

        /// <summary>
        /// Built fresh on each call and not registered in the cache, even though it carries an Id.
        /// Its removal type, however, is the cached instance.
        /// </summary>
        internal IDeletionMethod CreateFrom(IOrderDeletionMethod source)
        {
            if (source == null)
                return null;

            return new DeletionMethod
            {
                Id = source.Id,
                RemovalType = CreateFrom(source.RemovalType),
                Comment = source.Comment
            };
        }

        /// <summary>
        /// Comments are not cached. A deleted comment is still projected, with Deleted set.
        /// </summary>
        internal IOrderCookingItemComment CreateFrom(IProductOrderItemComment source)
        {
            if (source == null)
                return null;

            return new OrderCookingItemComment
                       {
                           Comment = source.Comment,
                           Deleted = source.Deleted
                       };
        }

        /// <summary>
        /// Guests are cached by their own Id. Order projection fills the guest list before the
        /// items, so the later per-item Guest lookups return these same instances.
        /// </summary>
        internal IOrderGuestItem CreateFrom(IBaseOrderGuest source)
        {
            if (source == null)
                return null;

            Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (IOrderGuestItem)result;

            var projectedEntity = new OrderGuestItem(source.Id);
            cache.Add(projectedEntity.Id, projectedEntity);
            projectedEntity.Name = source.Name;
            projectedEntity.Rank = source.OrderRank;

            return projectedEntity;
        }

        /// <summary>
        /// Projects a combo; its price and amount are copied as stored on the source.
        /// </summary>
        internal IOrderCombo CreateFrom(Brarovo.CashServer.Services.Data.Orders.IOrderCombo source)
        {
            if (source == null)
                return null;

            Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (IOrderCombo)result;

            var projectedEntity = new OrderCombo(source.Id);
            cache.Add(projectedEntity.Id, projectedEntity);
            projectedEntity.SourceActionId = source.SourceActionId;
            projectedEntity.Name = source.Name;
            projectedEntity.Amount = source.Amount;
            projectedEntity.Price = source.Price;
            projectedEntity.GuestId = source.GuestId;
            // The group map is rekeyed by each key's GroupId, with values carried over unchanged.
            // Two keys with the same GroupId make ToDictionary throw ArgumentException.
            projectedEntity.OrderRootItemsByGroups = source.OrderRootItemsByGroups.ToDictionary(k => k.Key.GroupId, v => v.Value);

            return projectedEntity;
        }

        /// <summary>
        /// Not cached: each call builds new card info.
        /// </summary>
        internal IBraratroCard51OrderInfo CreateFrom(ICard51OrderInfo source)
        {
            if (source == null)
                return null;

            return new BraratroCard51OrderInfo
                   {
                       Coupon = source.Coupons.FirstOrDefault()?.Number,
                       AppliedManualConditions = source.AppliedManualConditions.Select(item => item).ToList()
                   };
        }

        /// <summary>
        /// Dispatches a root order item on its runtime type. Product items come first, then
        /// compound items, and anything else is cast to ITimePayServiceOrderItem, which throws
        /// InvalidCastException for a root item of any other kind. Each branch repeats the mapping
        /// of the matching typed overload further down. A field added to one must be added to the
        /// other, or the same item projects differently depending on which path reaches it first.
        /// </summary>
        internal IOrderRootItem CreateFrom(IRootOrderItem source, IBaseOrderEntity sourceOrder, IOrderPrices orderPrices, Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem[] orderDiscounts)
        {
            if (source == null)
                return null;

            Entity result;
            // The cache check comes before the type test. An item already projected by any
            // overload is returned as it is, and the cast to IOrderRootItem throws if that Id was
            // cached as an unrelated kind.
            if (cache.TryGetValue(source.Id, out result))
                return (IOrderRootItem)result;

            if (source is IProductOrderItem)
            {
                var orderProductItem = (IProductOrderItem)source;
                var projectedEntity = new OrderProductItem(orderProductItem.Id);
                cache.Add(projectedEntity.Id, projectedEntity);
                projectedEntity.Product = CreateFrom(orderProductItem.Dish);
                // Price and Cost are looked up by item in the order-level prices. The item must
                // therefore belong to the order those prices were computed for.
                projectedEntity.Price = orderPrices[orderProductItem].Price;
                projectedEntity.Cost = orderPrices[orderProductItem].Cost;
                // The item counts as price-predefined when either a predefined price or an open
                // price is set. Both null gives false.
                projectedEntity.PricePredefined = orderProductItem.PredefinedPrice != null || orderProductItem.OpenPrice != null;
                // The result sum is computed by an extension from the order, its applied discounts
                // and its prices together, not from the item alone.
                projectedEntity.ResultSum = orderProductItem.CalculateOrderRootItemResultSum(sourceOrder, orderDiscounts, orderPrices);
                // Tax percent takes the order's type as an input alongside the prices.
                projectedEntity.TaxPercent = orderProductItem.CalculateOrderItemTaxPercent(sourceOrder.OrderType, orderPrices);
                // Assigned modifiers receive the same order, prices and discounts, so their prices
                // and sums come from the same maps. The fixed, available modifiers need no order
                // context and go through the single-argument overloads.
                projectedEntity.AssignedModifiers = orderProductItem.ChoiceBindingEntries.Select(item => CreateFrom(item, sourceOrder, orderPrices, orderDiscounts)).ToList();
                projectedEntity.AvailableSimpleModifiers = orderProductItem.FixedSimpleModifiers.Select(CreateFrom).ToList();
                projectedEntity.AvailableGroupModifiers = orderProductItem.FixedGroupModifiers.Select(CreateFrom).ToList();
                projectedEntity.Amount = orderProductItem.GetAmount();
                projectedEntity.CookingStartTime = orderProductItem.CookingStartTime;
                projectedEntity.CookingFinishTime = orderProductItem.CookingFinishTime;
                projectedEntity.CookingTime = orderProductItem.CookingRequiredTime;
                projectedEntity.ServeTime = orderProductItem.ServeTime;
                projectedEntity.Comment = CreateFrom(orderProductItem.Comment);
                // Course is cast straight to OrderItemCourse, so the numeric values of the source
                // course and the API enum have to match; no range check is made.
                projectedEntity.Course = (OrderItemCourse)orderProductItem.Course;
                projectedEntity.Size = CreateFrom(orderProductItem.ProductSize);
                projectedEntity.Kitchen = CreateFrom(orderProductItem.CookingPlace);
                // Single requires exactly one guest in the order with the item's GuestId. None or
                // several throw InvalidOperationException.
                projectedEntity.Guest = CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == orderProductItem.GuestId));
                projectedEntity.PrintTime = orderProductItem.PrintTime;
                // Status and Deleted are derived by extension methods from the item's state rather
                // than copied.
                projectedEntity.Status = orderProductItem.CalculateOrderItemStatus();
                projectedEntity.Deleted = orderProductItem.IsDeleted();
                // A null deletion method, or a null waiter, gives null, because both overloads
                // return null for null input.
                projectedEntity.DeletionMethod = CreateFrom(orderProductItem.DeletionMethod);
                projectedEntity.Waiter = CreateFrom(orderProductItem.Waiter);

                return projectedEntity;
            }
            // Compound branch: both components are projected with the same order context, and the
            // fixed modifiers are listed separately for the item as a whole and for its
            // components.
            if (source is ICompoundOrderItem)
            {
                var orderCompoundItem = (ICompoundOrderItem)source;
                var projectedEntity = new OrderCompoundItem(orderCompoundItem.Id);
                cache.Add(projectedEntity.Id, projectedEntity);
                projectedEntity.Template = CreateFrom(orderCompoundItem.ModifierSchema);
                // A compound item without a secondary component gets a null SecondaryComponent,
                // since the component overload returns null for null input.
                projectedEntity.PrimaryComponent = CreateFrom(orderCompoundItem.PrimaryComponent, sourceOrder, orderPrices, orderDiscounts);
                projectedEntity.SecondaryComponent = CreateFrom(orderCompoundItem.SecondaryComponent, sourceOrder, orderPrices, orderDiscounts);
                projectedEntity.CommonModifiers = orderCompoundItem.CommonModifiers.Select(item => CreateFrom(item, sourceOrder, orderPrices, orderDiscounts)).ToList();
                projectedEntity.AvailableCommonSimpleModifiers = orderCompoundItem.FixedCommonSimpleModifiers.Select(CreateFrom).ToList();
                projectedEntity.AvailableCommonGroupModifiers = orderCompoundItem.FixedCommonGroupModifiers.Select(CreateFrom).ToList();
                projectedEntity.AvailableComponentSimpleModifiers = orderCompoundItem.FixedSplittableSimpleModifiers.Select(CreateFrom).ToList();
                projectedEntity.AvailableComponentGroupModifiers = orderCompoundItem.FixedSplittableGroupModifiers.Select(CreateFrom).ToList();
                projectedEntity.Amount = orderCompoundItem.GetAmount();
                projectedEntity.CookingStartTime = orderCompoundItem.CookingStartTime;
                projectedEntity.CookingFinishTime = orderCompoundItem.CookingFinishTime;
                projectedEntity.CookingTime = orderCompoundItem.CookingRequiredTime;
                projectedEntity.ServeTime = orderCompoundItem.ServeTime;
                projectedEntity.Comment = CreateFrom(orderCompoundItem.Comment);
                projectedEntity.Course = (OrderItemCourse)orderCompoundItem.Course;
                projectedEntity.Size = CreateFrom(orderCompoundItem.ProductSize);
                projectedEntity.Kitchen = CreateFrom(orderCompoundItem.CookingPlace);
                projectedEntity.Guest = CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == orderCompoundItem.GuestId));
                projectedEntity.PrintTime = orderCompoundItem.PrintTime;
                projectedEntity.Status = orderCompoundItem.CalculateOrderItemStatus();
                projectedEntity.Deleted = orderCompoundItem.IsDeleted();
                projectedEntity.DeletionMethod = CreateFrom(orderCompoundItem.DeletionMethod);
                projectedEntity.Waiter = CreateFrom(orderCompoundItem.Waiter);

                return projectedEntity;
            }
            else
            {
                // Fallback branch: a root item that is neither a product item nor a compound item
                // is handled as a time-pay service item. Amount is copied directly rather than
                // through GetAmount.
                var orderServiceItem = (ITimePayServiceOrderItem)source;
                var result1 = new OrderServiceItem(orderServiceItem.Id);
                cache.Add(result1.Id, result1);
                result1.Amount = orderServiceItem.Amount;
                result1.Product = CreateFrom(orderServiceItem.Dish);
                result1.Price = orderServiceItem.CalculateCostWithChildren(orderPrices);
                result1.Cost = orderServiceItem.CalculateCostWithChildren(orderPrices);
                result1.ResultSum = orderServiceItem.CalculateOrderRootItemResultSum(sourceOrder, orderDiscounts, orderPrices);
                result1.TaxPercent = orderServiceItem.CalculateOrderItemTaxPercent(sourceOrder.OrderType, orderPrices);
                // The guest lookup has the same rule as for product items: exactly one guest of
                // the order must match.
                result1.Guest = CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == orderServiceItem.GuestId));
                result1.PrintTime = orderServiceItem.PrintTime;
                result1.Status = orderServiceItem.CalculateOrderItemStatus();
                result1.Deleted = orderServiceItem.IsDeleted();
                result1.DeletionMethod = CreateFrom(orderServiceItem.DeletionMethod);
                result1.Waiter = CreateFrom(orderServiceItem.Waiter);

                return result1;
            }
        }

        /// <summary>
        /// Same kind of dispatch for cooking items, but with two cases only. Product items are
        /// handled first, and everything else is cast to ICompoundOrderItem, so a cooking item of
        /// any other kind throws InvalidCastException. The two branches mirror the product and
        /// compound overloads below.
        /// </summary>
        internal IOrderCookingItem CreateFrom(ICookingOrderItem source, IBaseOrderEntity sourceOrder, IOrderPrices orderPrices, Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem[] orderDiscounts)
        {
            if (source == null)
                return null;

            Entity result;
            // A cached hit is cast to IOrderCookingItem. An item first projected as a root item is
            // returned from here too, because both paths construct the same classes.
            if (cache.TryGetValue(source.Id, out result))
                return (IOrderCookingItem)result;

            if (source is IProductOrderItem)
            {
                var orderProductItem = (IProductOrderItem)source;
                var projectedEntity = new OrderProductItem(orderProductItem.Id);
                cache.Add(projectedEntity.Id, projectedEntity);
                projectedEntity.Product = CreateFrom(orderProductItem.Dish);
                projectedEntity.Price = orderPrices[orderProductItem].Price;
                projectedEntity.Cost = orderPrices[orderProductItem].Cost;
                projectedEntity.PricePredefined = orderProductItem.PredefinedPrice != null || orderProductItem.OpenPrice != null;
                projectedEntity.ResultSum = orderProductItem.CalculateOrderRootItemResultSum(sourceOrder, orderDiscounts, orderPrices);
                projectedEntity.TaxPercent = orderProductItem.CalculateOrderItemTaxPercent(sourceOrder.OrderType, orderPrices);
                projectedEntity.AssignedModifiers = orderProductItem.ChoiceBindingEntries.Select(item => CreateFrom(item, sourceOrder, orderPrices, orderDiscounts)).ToList();
                projectedEntity.AvailableSimpleModifiers = orderProductItem.FixedSimpleModifiers.Select(CreateFrom).ToList();
                projectedEntity.AvailableGroupModifiers = orderProductItem.FixedGroupModifiers.Select(CreateFrom).ToList();
                projectedEntity.Amount = orderProductItem.GetAmount();
                projectedEntity.CookingStartTime = orderProductItem.CookingStartTime;
                projectedEntity.CookingFinishTime = orderProductItem.CookingFinishTime;
                projectedEntity.CookingTime = orderProductItem.CookingRequiredTime;
                projectedEntity.ServeTime = orderProductItem.ServeTime;
                projectedEntity.Comment = CreateFrom(orderProductItem.Comment);
                projectedEntity.Course = (OrderItemCourse)orderProductItem.Course;
                projectedEntity.Size = CreateFrom(orderProductItem.ProductSize);
                projectedEntity.Kitchen = CreateFrom(orderProductItem.CookingPlace);
                projectedEntity.Guest = CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == orderProductItem.GuestId));
                projectedEntity.PrintTime = orderProductItem.PrintTime;
                projectedEntity.Status = orderProductItem.CalculateOrderItemStatus();
                projectedEntity.Deleted = orderProductItem.IsDeleted();
                projectedEntity.DeletionMethod = CreateFrom(orderProductItem.DeletionMethod);
                projectedEntity.Waiter = CreateFrom(orderProductItem.Waiter);

                return projectedEntity;
            }
            else
            {
                var orderCompoundItem = (ICompoundOrderItem)source;
                var projectedEntity = new OrderCompoundItem(orderCompoundItem.Id);
                cache.Add(projectedEntity.Id, projectedEntity);
                projectedEntity.Template = CreateFrom(orderCompoundItem.ModifierSchema);
                projectedEntity.PrimaryComponent = CreateFrom(orderCompoundItem.PrimaryComponent, sourceOrder, orderPrices, orderDiscounts);
                projectedEntity.SecondaryComponent = CreateFrom(orderCompoundItem.SecondaryComponent, sourceOrder, orderPrices, orderDiscounts);
                projectedEntity.CommonModifiers = orderCompoundItem.CommonModifiers.Select(item => CreateFrom(item, sourceOrder, orderPrices, orderDiscounts)).ToList();
                projectedEntity.AvailableCommonSimpleModifiers = orderCompoundItem.FixedCommonSimpleModifiers.Select(CreateFrom).ToList();
                projectedEntity.AvailableCommonGroupModifiers = orderCompoundItem.FixedCommonGroupModifiers.Select(CreateFrom).ToList();
                projectedEntity.AvailableComponentSimpleModifiers = orderCompoundItem.FixedSplittableSimpleModifiers.Select(CreateFrom).ToList();
                projectedEntity.AvailableComponentGroupModifiers = orderCompoundItem.FixedSplittableGroupModifiers.Select(CreateFrom).ToList();
                projectedEntity.Amount = orderCompoundItem.GetAmount();
                projectedEntity.CookingStartTime = orderCompoundItem.CookingStartTime;
                projectedEntity.CookingFinishTime = orderCompoundItem.CookingFinishTime;
                projectedEntity.CookingTime = orderCompoundItem.CookingRequiredTime;
                projectedEntity.ServeTime = orderCompoundItem.ServeTime;
                projectedEntity.Comment = CreateFrom(orderCompoundItem.Comment);
                projectedEntity.Course = (OrderItemCourse)orderCompoundItem.Course;
                projectedEntity.Size = CreateFrom(orderCompoundItem.ProductSize);
                projectedEntity.Kitchen = CreateFrom(orderCompoundItem.CookingPlace);
                projectedEntity.Guest = CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == orderCompoundItem.GuestId));
                projectedEntity.PrintTime = orderCompoundItem.PrintTime;
                projectedEntity.Status = orderCompoundItem.CalculateOrderItemStatus();
                projectedEntity.Deleted = orderCompoundItem.IsDeleted();
                projectedEntity.DeletionMethod = CreateFrom(orderCompoundItem.DeletionMethod);
                projectedEntity.Waiter = CreateFrom(orderCompoundItem.Waiter);

                return projectedEntity;
            }
        }

        /// <summary>
        /// Typed entry for product items. Its mapping is the same as the product branches of both
        /// dispatchers above, so changes belong in all three places.
        /// </summary>
        internal IOrderProductItem CreateFrom(IProductOrderItem source, IBaseOrderEntity sourceOrder, IOrderPrices orderPrices, Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem[] orderDiscounts)
        {
            if (source == null)
                return null;

            Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (IOrderProductItem)result;

            var projectedEntity = new OrderProductItem(source.Id);
            cache.Add(projectedEntity.Id, projectedEntity);
            projectedEntity.Product = CreateFrom(source.Dish);
            projectedEntity.Price = orderPrices[source].Price;
            projectedEntity.Cost = orderPrices[source].Cost;
            projectedEntity.PricePredefined = source.PredefinedPrice != null || source.OpenPrice != null;
            projectedEntity.ResultSum = source.CalculateOrderRootItemResultSum(sourceOrder, orderDiscounts, orderPrices);
            projectedEntity.TaxPercent = source.CalculateOrderItemTaxPercent(sourceOrder.OrderType, orderPrices);
            // Each assigned modifier entry is projected as an order modifier item with this item's
            // order context.
            projectedEntity.AssignedModifiers = source.ChoiceBindingEntries.Select(item => CreateFrom(item, sourceOrder, orderPrices, orderDiscounts)).ToList();
            projectedEntity.AvailableSimpleModifiers = source.FixedSimpleModifiers.Select(CreateFrom).ToList();
            projectedEntity.AvailableGroupModifiers = source.FixedGroupModifiers.Select(CreateFrom).ToList();
            projectedEntity.Amount = source.GetAmount();
            projectedEntity.CookingStartTime = source.CookingStartTime;
            projectedEntity.CookingFinishTime = source.CookingFinishTime;
            projectedEntity.CookingTime = source.CookingRequiredTime;
            projectedEntity.ServeTime = source.ServeTime;
            projectedEntity.Comment = CreateFrom(source.Comment);
            projectedEntity.Course = (OrderItemCourse)source.Course;
            projectedEntity.Size = CreateFrom(source.ProductSize);
            projectedEntity.Kitchen = CreateFrom(source.CookingPlace);
            // The guest is resolved within the order passed in, not within the item, so
            // sourceOrder must be the item's own order.
            projectedEntity.Guest = CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == source.GuestId));
            projectedEntity.PrintTime = source.PrintTime;
            projectedEntity.Status = source.CalculateOrderItemStatus();
            projectedEntity.Deleted = source.IsDeleted();
            projectedEntity.DeletionMethod = CreateFrom(source.DeletionMethod);
            projectedEntity.Waiter = CreateFrom(source.Waiter);

            return projectedEntity;
        }

        /// <summary>
        /// Typed entry for time-pay service items. Unlike product items, it copies Amount directly
        /// and sets no cooking times, size, comment or modifiers.
        /// </summary>
        internal IOrderServiceItem CreateFrom(ITimePayServiceOrderItem source, IBaseOrderEntity sourceOrder, IOrderPrices orderPrices, Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem[] orderDiscounts)
        {
            if (source == null)
                return null;

            Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (IOrderServiceItem)result;

            var projectedEntity = new OrderServiceItem(source.Id);
            cache.Add(projectedEntity.Id, projectedEntity);
            projectedEntity.Amount = source.Amount;
            projectedEntity.Product = CreateFrom(source.Dish);
            // Price and Cost are both computed by CalculateCostWithChildren over the order prices,
            // rather than read from an entry of orderPrices for this item.
            projectedEntity.Price = source.CalculateCostWithChildren(orderPrices);
            projectedEntity.Cost = source.CalculateCostWithChildren(orderPrices);
            projectedEntity.ResultSum = source.CalculateOrderRootItemResultSum(sourceOrder, orderDiscounts, orderPrices);
            projectedEntity.TaxPercent = source.CalculateOrderItemTaxPercent(sourceOrder.OrderType, orderPrices);
            projectedEntity.Guest = CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == source.GuestId));
            projectedEntity.PrintTime = source.PrintTime;
            projectedEntity.Status = source.CalculateOrderItemStatus();
            projectedEntity.Deleted = source.IsDeleted();
            projectedEntity.DeletionMethod = CreateFrom(source.DeletionMethod);
            projectedEntity.Waiter = CreateFrom(source.Waiter);

            return projectedEntity;
        }

        /// <summary>
        /// Typed entry for compound items, matching the compound branches above.
        /// </summary>
        internal IOrderCompoundItem CreateFrom(ICompoundOrderItem source, IBaseOrderEntity sourceOrder, IOrderPrices orderPrices, Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem[] orderDiscounts)
        {
            if (source == null)
                return null;

            Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (IOrderCompoundItem)result;

            var projectedEntity = new OrderCompoundItem(source.Id);
            cache.Add(projectedEntity.Id, projectedEntity);
            // The template is the cached projection of the modifier schema, so all compound items
            // built from one schema share it.
            projectedEntity.Template = CreateFrom(source.ModifierSchema);
            projectedEntity.PrimaryComponent = CreateFrom(source.PrimaryComponent, sourceOrder, orderPrices, orderDiscounts);
            projectedEntity.SecondaryComponent = CreateFrom(source.SecondaryComponent, sourceOrder, orderPrices, orderDiscounts);
            // Common modifiers belong to the compound item as a whole and are projected with its
            // order context. Modifiers of each component are handled inside the component
            // overload.
            projectedEntity.CommonModifiers = source.CommonModifiers.Select(item => CreateFrom(item, sourceOrder, orderPrices, orderDiscounts)).ToList();
            projectedEntity.AvailableCommonSimpleModifiers = source.FixedCommonSimpleModifiers.Select(CreateFrom).ToList();
            projectedEntity.AvailableCommonGroupModifiers = source.FixedCommonGroupModifiers.Select(CreateFrom).ToList();
            projectedEntity.AvailableComponentSimpleModifiers = source.FixedSplittableSimpleModifiers.Select(CreateFrom).ToList();
            projectedEntity.AvailableComponentGroupModifiers = source.FixedSplittableGroupModifiers.Select(CreateFrom).ToList();
            projectedEntity.Amount = source.GetAmount();
            projectedEntity.CookingStartTime = source.CookingStartTime;
            projectedEntity.CookingFinishTime = source.CookingFinishTime;
            projectedEntity.CookingTime = source.CookingRequiredTime;
            projectedEntity.ServeTime = source.ServeTime;
            projectedEntity.Comment = CreateFrom(source.Comment);
            projectedEntity.Course = (OrderItemCourse)source.Course;
            projectedEntity.Size = CreateFrom(source.ProductSize);
            projectedEntity.Kitchen = CreateFrom(source.CookingPlace);
            projectedEntity.Guest = CreateFrom(sourceOrder.Guests.Single(guest => guest.Id == source.GuestId));
            projectedEntity.PrintTime = source.PrintTime;
            projectedEntity.Status = source.CalculateOrderItemStatus();
            projectedEntity.Deleted = source.IsDeleted();
            projectedEntity.DeletionMethod = CreateFrom(source.DeletionMethod);
            projectedEntity.Waiter = CreateFrom(source.Waiter);

            return projectedEntity;
        }

        /// <summary>
        /// Projects one half of a compound item. It carries a price, cost and tax percent, but no
        /// result sum of its own.
        /// </summary>
        internal IOrderCompoundItemComponent CreateFrom(ICompoundItemComponent source, IBaseOrderEntity sourceOrder, IOrderPrices orderPrices, Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem[] orderDiscounts)
        {
            if (source == null)
                return null;

            Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (IOrderCompoundItemComponent)result;

            var projectedEntity = new OrderCompoundItemComponent(source.Id);
            cache.Add(projectedEntity.Id, projectedEntity);
            projectedEntity.Product = CreateFrom(source.Dish);
            projectedEntity.Price = orderPrices[source].Price;
            // Here PricePredefined depends on PredefinedPrice alone.
            projectedEntity.PricePredefined = source.PredefinedPrice != null;
            projectedEntity.Cost = orderPrices[source].Cost;
            projectedEntity.TaxPercent = source.CalculateOrderItemTaxPercent(sourceOrder.OrderType, orderPrices);
            // The component's modifiers receive the parent compound item's order context, so their
            // prices come from the same map.
            projectedEntity.Modifiers = source.Modifiers.Select(item => CreateFrom(item, sourceOrder, orderPrices, orderDiscounts)).ToList();

            return projectedEntity;
        }

        /// <summary>
        /// Fixed modifiers need no order context. AmountIndependentOfParentAmount is read from the
        /// binding itself here, so a binding with a null Product simply gets a null Product.
        /// </summary>
        internal IFixedSimpleModifier CreateFrom(IFixedSimpleChoiceBinding source)
        {
            if (source == null)
                return null;

            return new FixedSimpleModifier
                       {
                           Product = CreateFrom(source.Product),
                           MinimumAmount = source.MinimumAmount,
                           MaximumAmount = source.MaximumAmount,
                           DefaultAmount = source.DefaultAmount,
                           FreeOfChargeAmount = source.FreeOfChargeAmount,
                           AmountIndependentOfParentAmount = source.AmountIndependentOfParentAmount
                       };
        }

        /// <summary>
        /// Children come straight from the binding's ChildBindings and are projected one by one. No
        /// free-of-charge amount is set at group level.
        /// </summary>
        internal IFixedGroupModifier CreateFrom(IFixedGroupChoiceBinding source)
        {
            if (source == null)
                return null;

            return new FixedGroupModifier
                       {
                           ProductGroup = CreateFrom(source.ProductGroup),
                           Items = source.ChildBindings.Select(item => CreateFrom(item)).ToList(),
                           MinimumAmount = source.MinimumAmount,
                           MaximumAmount = source.MaximumAmount
                       };
        }

        /// <summary>
        /// Copies the child binding's limits and flags. The product is the cached instance.
        /// </summary>
        internal IFixedChildModifier CreateFrom(IFixedChildChoiceBinding source)
        {
            if (source == null)
                return null;

            return new FixedChildModifier
                       {
                           Product = CreateFrom(source.Product),
                           DefaultAmount = source.DefaultAmount,
                           HideIfDefaultAmount = source.HideIfDefaultAmount,
                           MinimumAmount = source.MinimumAmount,
                           MaximumAmount = source.MaximumAmount,
                           FreeOfChargeAmount = source.FreeOfChargeAmount,
                           AmountIndependentOfParentAmount = source.AmountIndependentOfParentAmount
                       };
        }

        /// <summary>
        /// Projects a modifier assigned to an item within an order. Its result sum comes from
        /// CalculateOrderItemResultSum rather than the root-item variant, and
        /// AmountIndependentOfParentAmount is computed by an extension on the entry.
        /// </summary>
        internal IOrderModifierItem CreateFrom(IChoiceBindingEntry source, IBaseOrderEntity sourceOrder, IOrderPrices orderPrices, Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem[] orderDiscounts)
        {
            if (source == null)
                return null;

            Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (IOrderModifierItem)result;

            var projectedEntity = new OrderModifierItem(source.Id);
            cache.Add(projectedEntity.Id, projectedEntity);
            projectedEntity.Product = CreateFrom(source.Dish);
            // The parent group is taken from ParentGroupModifer. An entry without one gets null,
            // as every overload returns null for null input.
            projectedEntity.ProductGroup = CreateFrom(source.ParentGroupModifer);
            projectedEntity.Amount = source.Amount;
            // As with items, Price and Cost are looked up by entry in the order-level prices, so
            // the entry must belong to that order.
            projectedEntity.Price = orderPrices[source].Price;
            projectedEntity.PricePredefined = source.PredefinedPrice != null;
            projectedEntity.Cost = orderPrices[source].Cost;
            projectedEntity.ResultSum = source.CalculateOrderItemResultSum(sourceOrder, orderDiscounts, orderPrices);
            projectedEntity.TaxPercent = source.CalculateOrderItemTaxPercent(sourceOrder.OrderType, orderPrices);
            projectedEntity.Deleted = source.IsDeleted();
            projectedEntity.DeletionMethod = CreateFrom(source.DeletionMethod);
            projectedEntity.AmountIndependentOfParentAmount = source.IsAmountIndependentOfParentAmount();

            return projectedEntity;
        }

        /// <summary>
        /// Discount items are built fresh. Their discount type is cached by Id, and
        /// IsSelectivelyApplied comes from an extension on the item.
        /// </summary>
        internal IDiscountItem CreateFrom(Brarovo.CashServer.Services.Data.Discounts.IDiscountItem source)
        {
            if (source == null)
                return null;

            return new DiscountItem
                       {
                           DiscountType = CreateFrom(source.Type),
                           IsSelectivelyApplied = source.IsSelectivelyApplied()
                       };
        }

        /// <summary>
        /// Pairs the projected discount with the sum from GetDiscountSum. Not cached.
        /// </summary>
        internal IAppliedDiscountItem CreateFrom(Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem source)
        {
            if (source == null)
                return null;

            return new AppliedDiscountItem
                       {
                           Discount = CreateFrom(source.Discount),
                           DiscountSum = source.GetDiscountSum()
                       };
        }

        /// <summary>
        /// Projects an order with prices and discounts supplied by the caller. These must belong to
        /// this order, since item prices are looked up in them. A delivery order becomes a
        /// DeliveryOrder carrying both delivery and order fields; any other order becomes a plain
        /// Order.
        /// </summary>
        internal IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IOrder CreateFrom(IBaseOrderEntity source, IOrderPrices orderPrices, Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem[] orderDiscounts)
        {
            if (source == null)
                return null;

            Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IOrder)result;

            // The order is registered in the cache before its guests and items are projected.
            // Guests are projected before items, so each item's guest lookup hits the cache.
            if (source is IDeliveryOrderEntity)
            {
                var deliveryOrder = (IDeliveryOrderEntity)source;
                var projectedEntity = new DeliveryOrder(deliveryOrder.Id);
                cache.Add(projectedEntity.Id, projectedEntity);
                // The delivery fields below are all read through deliveryOrder.Delivery, so a
                // delivery order must have a Delivery.
                projectedEntity.SourceId = deliveryOrder.Delivery.SourceId;
                projectedEntity.DeliveryId = deliveryOrder.Delivery.Id;
                // The client comes from GetNotNullCustomer rather than a plain customer property.
                projectedEntity.Client = CreateFrom(deliveryOrder.Delivery.GetNotNullCustomer());
                projectedEntity.Courier = CreateFrom(deliveryOrder.Delivery.Courier);
                projectedEntity.DeliveryOperator = CreateFrom(deliveryOrder.Delivery.DeliveryOperator);
                projectedEntity.IsCourierSelectedManually = deliveryOrder.Delivery.IsCourierSelectedManually;
                projectedEntity.DeliveryStatus = deliveryOrder.Delivery.Status.ToApiDeliveryStatus();
                // Cancel cause and marketing source go through their cached overloads, so orders
                // sharing a cause share one object.
                projectedEntity.CancelCause = CreateFrom(deliveryOrder.Delivery.CancelCause);
                projectedEntity.CancelComment = deliveryOrder.Delivery.CancelComment;
                projectedEntity.CancelTime = deliveryOrder.Delivery.CancelTime;
                projectedEntity.Phone = deliveryOrder.Delivery.Phone;
                projectedEntity.Email = deliveryOrder.Delivery.Email;
                projectedEntity.Comment = deliveryOrder.Delivery.Comment;
                // The address is rebuilt as a value object on each projection.
                projectedEntity.Address = CreateFrom(deliveryOrder.Delivery.Address);
                projectedEntity.CreateTime = deliveryOrder.Delivery.CreateTime;
                projectedEntity.ExpectedDeliverTime = deliveryOrder.Delivery.DeliverTime;
                projectedEntity.ConfirmTime = deliveryOrder.Delivery.ConfirmTime;
                projectedEntity.CookingFinishTime = deliveryOrder.Delivery.CookingFinishTime;
                projectedEntity.PrintTime = deliveryOrder.Delivery.PrintTime;
                // SendTime is computed by an extension method on the delivery rather than read as
                // a property.
                projectedEntity.SendTime = deliveryOrder.Delivery.SendTime();
                projectedEntity.ActualDeliverTime = deliveryOrder.Delivery.ActualTime;
                projectedEntity.CloseTime = deliveryOrder.Delivery.CloseTime;
                projectedEntity.PredictedCookingCompleteTime = deliveryOrder.Delivery.PredictedCookingCompleteTime;
                projectedEntity.PredictedDeliveryTime = deliveryOrder.Delivery.PredictedDeliveryTime;
                projectedEntity.IsPrintedBillActual = deliveryOrder.Delivery.IsPrintedBillActual;
                // The duration is stored in minutes on the delivery and converted here. For
                // example, 45 becomes 00:45:00, and a missing value stays null.
                projectedEntity.Duration = deliveryOrder.Delivery.DeliveryDurationInMinutes == null ? null : TimeSpan.FromMinutes(deliveryOrder.Delivery.DeliveryDurationInMinutes.Value);
                projectedEntity.HasProblem = deliveryOrder.Delivery.HasProblem;
                projectedEntity.ProblemComment = deliveryOrder.Delivery.ProblemComment;
                projectedEntity.SplitBetweenPersons = deliveryOrder.Delivery.SplitBetweenPersons;
                projectedEntity.MarketingSource = CreateFrom(deliveryOrder.Delivery.MarketingSource);
                projectedEntity.Latitude = deliveryOrder.Delivery.Latitude;
                projectedEntity.Longitude = deliveryOrder.Delivery.Longitude;
                projectedEntity.IndexInCourierRoute = deliveryOrder.Delivery.IndexInCourierRoute;
                projectedEntity.IsCustomerAuthorizedInBraratroNet = deliveryOrder.Delivery.IsCustomerAuthorizedInBraratroBiz;
                projectedEntity.IsCustomerAuthorizedInBraratroBiz = deliveryOrder.Delivery.IsCustomerAuthorizedInBraratroBiz;
                projectedEntity.LastVerifiedDeliveryRestrictionsHash = deliveryOrder.Delivery.LastVerifiedDeliveryRestrictionsHash;
                // FullSum adds the Cost of every item from the order prices, nested children
                // included. For example, if the flattened items cost 300 and 50, FullSum is 350.
                projectedEntity.FullSum = deliveryOrder.Items.WithIncludedChildren().Sum(entry => orderPrices[entry].Cost);
                // ResultSum is left to the order service, which receives the same prices and
                // discounts.
                projectedEntity.ResultSum = Services.Orders.GetResultSum(deliveryOrder, orderPrices, orderDiscounts);
                // Discounts are read from the order's Discounts.Items collection, and each is
                // projected fresh.
                projectedEntity.Discounts = deliveryOrder.Discounts.Items.Select(item => CreateFrom(item)).ToList();
                // The customer ids are copied into a new list.
                projectedEntity.CustomerIds = deliveryOrder.CustomerIds.Select(item => item).ToList();
                projectedEntity.Guests = deliveryOrder.Guests.Select(item => CreateFrom(item)).ToList();
                // Root items are projected through the dispatching overload with this order's
                // context, so each comes back as a product, compound or service item.
                projectedEntity.Items = deliveryOrder.Items.Select(item => CreateFrom(item, deliveryOrder, orderPrices, orderDiscounts)).ToList();
                projectedEntity.Payments = deliveryOrder.Payments.Select(item => CreateFrom(item)).ToList();
                projectedEntity.Status = deliveryOrder.Status.ToApiOrderStatus();
                projectedEntity.OpenTime = deliveryOrder.OpenTime;
                projectedEntity.BillTime = deliveryOrder.PrechequeTime;
                // Cast<int?> makes LastOrDefault return null instead of 0 when there is no fiscal
                // cheque. With numbers 101 and 102, the last one, 102, is reported.
                projectedEntity.FiscalChequeNumber = deliveryOrder.FiscalChequeNumbers.Cast<int?>().LastOrDefault();
                projectedEntity.Number = deliveryOrder.Number;
                projectedEntity.Tables = deliveryOrder.Tables.Select(item => CreateFrom(item)).ToList();
                projectedEntity.Waiter = CreateFrom(deliveryOrder.Waiter);
                // When CloseInfo is null, the ?. gives null and so does Cashier.
                projectedEntity.Cashier = CreateFrom(deliveryOrder.CloseInfo?.Cashier);
                projectedEntity.IsBanquetOrder = deliveryOrder.IsBanquetOrder();
                projectedEntity.ProcessedPaymentsSum = deliveryOrder.ProcessedPaymentsSum();
                projectedEntity.EstimatedGuestsCount = deliveryOrder.InitialGuestsAmount;
                // The order type is the cached instance shared with sections and kitchen orders.
                projectedEntity.Type = CreateFrom(deliveryOrder.OrderType);
                projectedEntity.OriginName = deliveryOrder.OriginName;
                projectedEntity.PricingTime = deliveryOrder.PricingTime;
                projectedEntity.Combos = deliveryOrder.Combos.Select(item => CreateFrom(item)).ToList();
                projectedEntity.BraratroCard51Info = CreateFrom(deliveryOrder.BraratroCard51Info);
                // Revision carries the order's SyncRevision.
                projectedEntity.Revision = deliveryOrder.SyncRevision;

                return projectedEntity;
            }
            else
            {
                // Plain order branch. It sets the same order fields as the delivery branch, and
                // takes CloseTime from CloseInfo.
                var projectedEntity = new Data.Orders.Order(source.Id);
                cache.Add(projectedEntity.Id, projectedEntity);
                projectedEntity.FullSum = source.Items.WithIncludedChildren().Sum(entry => orderPrices[entry].Cost);
                projectedEntity.ResultSum = Services.Orders.GetResultSum(source, orderPrices, orderDiscounts);
                projectedEntity.Discounts = source.Discounts.Items.Select(item => CreateFrom(item)).ToList();
                projectedEntity.CustomerIds = source.CustomerIds.Select(item => item).ToList();
                projectedEntity.Guests = source.Guests.Select(item => CreateFrom(item)).ToList();
                projectedEntity.Items = source.Items.Select(item => CreateFrom(item, source, orderPrices, orderDiscounts)).ToList();
                projectedEntity.Payments = source.Payments.Select(item => CreateFrom(item)).ToList();
                projectedEntity.Status = source.Status.ToApiOrderStatus();
                projectedEntity.OpenTime = source.OpenTime;
                projectedEntity.BillTime = source.PrechequeTime;
                // Without CloseInfo the close time is null.
                projectedEntity.CloseTime = source.CloseInfo == null ? null : source.CloseInfo.CloseTime;
                projectedEntity.FiscalChequeNumber = source.FiscalChequeNumbers.Cast<int?>().LastOrDefault();
                projectedEntity.Number = source.Number;
                projectedEntity.Tables = source.Tables.Select(item => CreateFrom(item)).ToList();
                projectedEntity.Waiter = CreateFrom(source.Waiter);
                projectedEntity.Cashier = CreateFrom(source.CloseInfo?.Cashier);
                projectedEntity.IsBanquetOrder = source.IsBanquetOrder();
                projectedEntity.ProcessedPaymentsSum = source.ProcessedPaymentsSum();
                projectedEntity.EstimatedGuestsCount = source.InitialGuestsAmount;
                projectedEntity.Type = CreateFrom(source.OrderType);
                projectedEntity.OriginName = source.OriginName;
                projectedEntity.PricingTime = source.PricingTime;
                projectedEntity.Combos = source.Combos.Select(item => CreateFrom(item)).ToList();
                projectedEntity.BraratroCard51Info = CreateFrom(source.BraratroCard51Info);
                projectedEntity.Revision = source.SyncRevision;

                return projectedEntity;
            }
        }

        /// <summary>
        /// Typed delivery entry that builds the same object as the delivery branch of the
        /// base-order overload, so keep the two in step when fields change. Whichever path sees an
        /// Id first builds the object, and the other returns it from the cache.
        /// </summary>
        internal IDeliveryOrder CreateFrom(IDeliveryOrderEntity source, IOrderPrices orderPrices, Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem[] orderDiscounts)
        {
            if (source == null)
                return null;

            Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (IDeliveryOrder)result;

            var projectedEntity = new DeliveryOrder(source.Id);
            cache.Add(projectedEntity.Id, projectedEntity);
            projectedEntity.SourceId = source.Delivery.SourceId;
            projectedEntity.DeliveryId = source.Delivery.Id;
            // The client resolves through the customer overload, so the same customer appears once
            // however many deliveries refer to it.
            projectedEntity.Client = CreateFrom(source.Delivery.GetNotNullCustomer());
            projectedEntity.Courier = CreateFrom(source.Delivery.Courier);
            projectedEntity.DeliveryOperator = CreateFrom(source.Delivery.DeliveryOperator);
            projectedEntity.IsCourierSelectedManually = source.Delivery.IsCourierSelectedManually;
            projectedEntity.DeliveryStatus = source.Delivery.Status.ToApiDeliveryStatus();
            projectedEntity.CancelCause = CreateFrom(source.Delivery.CancelCause);
            projectedEntity.CancelComment = source.Delivery.CancelComment;
            projectedEntity.CancelTime = source.Delivery.CancelTime;
            projectedEntity.Phone = source.Delivery.Phone;
            projectedEntity.Email = source.Delivery.Email;
            projectedEntity.Comment = source.Delivery.Comment;
            projectedEntity.Address = CreateFrom(source.Delivery.Address);
            projectedEntity.CreateTime = source.Delivery.CreateTime;
            projectedEntity.ExpectedDeliverTime = source.Delivery.DeliverTime;
            projectedEntity.ConfirmTime = source.Delivery.ConfirmTime;
            projectedEntity.CookingFinishTime = source.Delivery.CookingFinishTime;
            projectedEntity.PrintTime = source.Delivery.PrintTime;
            projectedEntity.SendTime = source.Delivery.SendTime();
            projectedEntity.ActualDeliverTime = source.Delivery.ActualTime;
            projectedEntity.CloseTime = source.Delivery.CloseTime;
            projectedEntity.PredictedCookingCompleteTime = source.Delivery.PredictedCookingCompleteTime;
            projectedEntity.PredictedDeliveryTime = source.Delivery.PredictedDeliveryTime;
            projectedEntity.IsPrintedBillActual = source.Delivery.IsPrintedBillActual;
            projectedEntity.Duration = source.Delivery.DeliveryDurationInMinutes == null ? null : TimeSpan.FromMinutes(source.Delivery.DeliveryDurationInMinutes.Value);
            projectedEntity.HasProblem = source.Delivery.HasProblem;
            projectedEntity.ProblemComment = source.Delivery.ProblemComment;
            projectedEntity.SplitBetweenPersons = source.Delivery.SplitBetweenPersons;
            projectedEntity.MarketingSource = CreateFrom(source.Delivery.MarketingSource);
            projectedEntity.Latitude = source.Delivery.Latitude;
            projectedEntity.Longitude = source.Delivery.Longitude;
            projectedEntity.IndexInCourierRoute = source.Delivery.IndexInCourierRoute;
            projectedEntity.IsCustomerAuthorizedInBraratroNet = source.Delivery.IsCustomerAuthorizedInBraratroBiz;
            projectedEntity.IsCustomerAuthorizedInBraratroBiz = source.Delivery.IsCustomerAuthorizedInBraratroBiz;
            projectedEntity.LastVerifiedDeliveryRestrictionsHash = source.Delivery.LastVerifiedDeliveryRestrictionsHash;
            // Same FullSum rule as the other order paths: the Cost of every item and nested child,
            // added up from the order prices.
            projectedEntity.FullSum = source.Items.WithIncludedChildren().Sum(entry => orderPrices[entry].Cost);
            projectedEntity.ResultSum = Services.Orders.GetResultSum(source, orderPrices, orderDiscounts);
            projectedEntity.Discounts = source.Discounts.Items.Select(item => CreateFrom(item)).ToList();
            projectedEntity.CustomerIds = source.CustomerIds.Select(item => item).ToList();
            projectedEntity.Guests = source.Guests.Select(item => CreateFrom(item)).ToList();
            projectedEntity.Items = source.Items.Select(item => CreateFrom(item, source, orderPrices, orderDiscounts)).ToList();
            projectedEntity.Payments = source.Payments.Select(item => CreateFrom(item)).ToList();
            projectedEntity.Status = source.Status.ToApiOrderStatus();
            projectedEntity.OpenTime = source.OpenTime;
            projectedEntity.BillTime = source.PrechequeTime;
            projectedEntity.FiscalChequeNumber = source.FiscalChequeNumbers.Cast<int?>().LastOrDefault();
            projectedEntity.Number = source.Number;
            projectedEntity.Tables = source.Tables.Select(item => CreateFrom(item)).ToList();
            projectedEntity.Waiter = CreateFrom(source.Waiter);
            projectedEntity.Cashier = CreateFrom(source.CloseInfo?.Cashier);
            projectedEntity.IsBanquetOrder = source.IsBanquetOrder();
            projectedEntity.ProcessedPaymentsSum = source.ProcessedPaymentsSum();
            projectedEntity.EstimatedGuestsCount = source.InitialGuestsAmount;
            projectedEntity.Type = CreateFrom(source.OrderType);
            projectedEntity.OriginName = source.OriginName;
            projectedEntity.PricingTime = source.PricingTime;
            projectedEntity.Combos = source.Combos.Select(item => CreateFrom(item)).ToList();
            projectedEntity.BraratroCard51Info = CreateFrom(source.BraratroCard51Info);
            projectedEntity.Revision = source.SyncRevision;

            return projectedEntity;
        }

        /// <summary>
        /// Built fresh on each call. The Id is copied as a field but not used as a cache key.
        /// </summary>
        internal ICookingPlaceType CreateFrom(Brarovo.CashServer.Services.Data.ICookingPlaceType source)
        {
            if (source == null)
                return null;

            return new CookingPlaceType
                       {
                           Id = source.Id,
                           Name = source.Name
                       };
        }

        /// <summary>
        /// Snapshot of a delivery terminal's load. The kitchen and courier lists are projected
        /// element by element into new lists.
        /// </summary>
        internal IDeliveryTerminalWorkload CreateFrom(Brarovo.CashServer.Services.Data.IDeliveryTerminalWorkload source)
        {
            if (source == null)
                return null;

            return new DeliveryTerminalWorkload
                       {
                           KitchenWorkload = source.KitchenWorkload.Select(item => CreateFrom(item)).ToList(),
                           CourierWorkload = source.CourierWorkload.Select(item => CreateFrom(item)).ToList(),
                           IsTimePeak = source.IsTimePeak,
                       };
        }

        /// <summary>
        /// Workload for one cooking place type: the cooking place type projected fresh, its load in
        /// minutes and its number of cooks.
        /// </summary>
        internal IKitchenWorkload CreateFrom(Brarovo.CashServer.Services.Data.IKitchenWorkload source)
        {
            if (source == null)
                return null;

            return new KitchenWorkload
                       {
                           CookingPlaceType = CreateFrom(source.CookingPlaceType),
                           KitchenWorkloadInMinutes = source.KitchenWorkloadInMinutes,
                           CookCount = source.CookCount,
                       };
        }

        /// <summary>
        /// The courier goes through its cached overload, so it is the same object seen on
        /// deliveries.
        /// </summary>
        internal ICourierWorkload CreateFrom(Brarovo.CashServer.Services.Data.ICourierWorkload source)
        {
            if (source == null)
                return null;

            return new CourierWorkload
                       {
                           Courier = CreateFrom(source.Courier),
                           DeliveriesCount = source.DeliveriesCount,
                       };
        }

        /// <summary>
        /// Cached price category. Deleted categories are still projected with Deleted set, and
        /// CanApplyManually takes AssignableManually.
        /// </summary>
        internal IPriceCategory CreateFrom(IClientPriceCategory source)
        {
            if (source == null)
                return null;

            Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (IPriceCategory)result;

            var projectedEntity = new PriceCategory(source.Id);
            cache.Add(projectedEntity.Id, projectedEntity);
            projectedEntity.Name = source.Name;
            projectedEntity.Deleted = source.Deleted;
            projectedEntity.Code = source.Code;
            projectedEntity.CanApplyManually = source.AssignableManually;

            return projectedEntity;
        }

        /// <summary>
        /// Cached discount type. The last three flags come from extension methods evaluated at
        /// first projection.
        /// </summary>
        internal IDiscountType CreateFrom(IBaseDiscountType source)
        {
            if (source == null)
                return null;

            Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (IDiscountType)result;

            var projectedEntity = new DiscountType(source.Id);
            cache.Add(projectedEntity.Id, projectedEntity);
            projectedEntity.Name = source.Name;
            projectedEntity.Deleted = source.Deleted;
            projectedEntity.IsActive = source.IsActive;
            projectedEntity.IsAutomatic = source.IsAutomatic;
            projectedEntity.CanApplyManually = source.IsManual;
            // Both the card flag and the by-number flag are needed. A card discount with
            // CanApplyByCardNumber false gives false, and so does a non-card type with it true.
            projectedEntity.CanApplyByCardNumber = source.IsCard && source.CanApplyByCardNumber;
            projectedEntity.DiscountByFlexibleSum = source.DiscountByFlexibleSum();
            projectedEntity.CanApplyByDiscountCard = source.CanApplyByDiscountCard();
            projectedEntity.CanApplySelectively = source.CanApplySelectively();

            return projectedEntity;
        }

        /// <summary>
        /// Cached discount card, with its card number and cached discount type.
        /// </summary>
        internal IDiscountCard CreateFrom(Brarovo.CashServer.Services.Data.IDiscountCard source)
        {
            if (source == null)
                return null;

            Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (IDiscountCard)result;

            var projectedEntity = new DiscountCard(source.Id);
            cache.Add(projectedEntity.Id, projectedEntity);
            projectedEntity.DiscountType = CreateFrom(source.Type);
            projectedEntity.CardNumber = source.Card;

            return projectedEntity;
        }

        /// <summary>
        /// Projects a kitchen order. BaseOrderId links it to the order by Id only, without
        /// projecting that order.
        /// </summary>
        internal IKitchenOrder CreateFrom(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder source)
        {
            if (source == null)
                return null;

            Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (IKitchenOrder)result;

            var projectedEntity = new KitchenOrder(source.Id);
            cache.Add(projectedEntity.Id, projectedEntity);
            projectedEntity.Number = source.Number;
            projectedEntity.Table = CreateFrom(source.Table);
            projectedEntity.Waiter = CreateFrom(source.Waiter);
            // Each kitchen item goes through the kitchen overloads, which need no price or
            // discount context.
            projectedEntity.Items = source.Items.Select(item => CreateFrom(item)).ToList();
            projectedEntity.BaseOrderId = source.BaseOrderId;
            projectedEntity.Type = CreateFrom(source.OrderType);

            return projectedEntity;
        }

        /// <summary>
        /// Dispatches kitchen items on runtime type: product items, then compound items, and
        /// otherwise a generic KitchenOrderCookingItem with only the shared cooking fields. Unlike
        /// the order-item dispatchers, an unknown kind does not throw. The first two branches
        /// mirror the typed overloads below.
        /// </summary>
        internal IKitchenOrderCookingItem CreateFrom(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderCookingItem source)
        {
            if (source == null)
                return null;

            Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (IKitchenOrderCookingItem)result;

            if (source is IKitchenOrderProductItem)
            {
                var orderProductItem = (IKitchenOrderProductItem)source;
                var projectedEntity = new KitchenOrderItemProduct(orderProductItem.Id);
                cache.Add(projectedEntity.Id, projectedEntity);
                projectedEntity.Amount = orderProductItem.Amount;
                projectedEntity.Product = CreateFrom(orderProductItem.Dish);
                projectedEntity.Modifiers = orderProductItem.Modifiers.Select(item => CreateFrom(item)).ToList();
                // The course cast has the same rule as for order items: the source and API enum
                // values must match.
                projectedEntity.Course = (OrderItemCourse)orderProductItem.Course;
                projectedEntity.IsCookingStarted = orderProductItem.IsCookingStarted;
                projectedEntity.PrintTime = orderProductItem.PrintTime;
                projectedEntity.EstimatedCookingBeginTime = orderProductItem.EstimatedCookingBeginTime;
                projectedEntity.Processing1BeginTime = orderProductItem.Processing1BeginTime;
                projectedEntity.Processing2BeginTime = orderProductItem.Processing2BeginTime;
                projectedEntity.Processing3BeginTime = orderProductItem.Processing3BeginTime;
                projectedEntity.Processing4BeginTime = orderProductItem.Processing4BeginTime;
                projectedEntity.ProcessingCompleteTime = orderProductItem.ProcessingCompletedTime;
                projectedEntity.ServeTime = orderProductItem.ServeTime;
                projectedEntity.ProcessingStatus = orderProductItem.ProcessingStatus.ToApiProcessingStatus();
                // CookingTime is computed by GetCookingTime rather than copied.
                projectedEntity.CookingTime = orderProductItem.GetCookingTime();
                projectedEntity.Kitchen = CreateFrom(orderProductItem.Kitchen);
                projectedEntity.Size = CreateFrom(orderProductItem.ProductSize);
                projectedEntity.Deleted = orderProductItem.Deleted;
                projectedEntity.ServeGroupNumber = orderProductItem.ServeGroupNumber;
                projectedEntity.Comment = CreateFrom(orderProductItem.Comment);

                return projectedEntity;
            }
            else if (source is Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderCompoundItem)
            {
                var orderCompoundItem = (Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderCompoundItem)source;
                var projectedEntity = new KitchenOrderCompoundItem(orderCompoundItem.Id);
                cache.Add(projectedEntity.Id, projectedEntity);
                projectedEntity.Template = CreateFrom(orderCompoundItem.ModifierSchema);
                projectedEntity.PrimaryComponent = CreateFrom(orderCompoundItem.PrimaryComponent);
                projectedEntity.SecondaryComponent = CreateFrom(orderCompoundItem.SecondaryComponent);
                projectedEntity.CommonModifiers = orderCompoundItem.CommonModifiers.Select(item => CreateFrom(item)).ToList();
                projectedEntity.Course = (OrderItemCourse)orderCompoundItem.Course;
                projectedEntity.IsCookingStarted = orderCompoundItem.IsCookingStarted;
                projectedEntity.PrintTime = orderCompoundItem.PrintTime;
                projectedEntity.EstimatedCookingBeginTime = orderCompoundItem.EstimatedCookingBeginTime;
                projectedEntity.Processing1BeginTime = orderCompoundItem.Processing1BeginTime;
                projectedEntity.Processing2BeginTime = orderCompoundItem.Processing2BeginTime;
                projectedEntity.Processing3BeginTime = orderCompoundItem.Processing3BeginTime;
                projectedEntity.Processing4BeginTime = orderCompoundItem.Processing4BeginTime;
                projectedEntity.ProcessingCompleteTime = orderCompoundItem.ProcessingCompletedTime;
                projectedEntity.ServeTime = orderCompoundItem.ServeTime;
                projectedEntity.ProcessingStatus = orderCompoundItem.ProcessingStatus.ToApiProcessingStatus();
                projectedEntity.CookingTime = orderCompoundItem.GetCookingTime();
                projectedEntity.Kitchen = CreateFrom(orderCompoundItem.Kitchen);
                projectedEntity.Size = CreateFrom(orderCompoundItem.ProductSize);
                projectedEntity.Deleted = orderCompoundItem.Deleted;
                projectedEntity.ServeGroupNumber = orderCompoundItem.ServeGroupNumber;
                projectedEntity.Comment = CreateFrom(orderCompoundItem.Comment);

                return projectedEntity;
            }
            else
            {
                // Fallback branch: it sets only the shared cooking, timing and status fields, with
                // no product, amount or modifiers.
                var projectedEntity = new KitchenOrderCookingItem(source.Id);
                cache.Add(projectedEntity.Id, projectedEntity);
                projectedEntity.Course = (OrderItemCourse)source.Course;
                projectedEntity.IsCookingStarted = source.IsCookingStarted;
                projectedEntity.PrintTime = source.PrintTime;
                projectedEntity.EstimatedCookingBeginTime = source.EstimatedCookingBeginTime;
                projectedEntity.Processing1BeginTime = source.Processing1BeginTime;
                projectedEntity.Processing2BeginTime = source.Processing2BeginTime;
                projectedEntity.Processing3BeginTime = source.Processing3BeginTime;
                projectedEntity.Processing4BeginTime = source.Processing4BeginTime;
                projectedEntity.ProcessingCompleteTime = source.ProcessingCompletedTime;
                projectedEntity.ServeTime = source.ServeTime;
                projectedEntity.ProcessingStatus = source.ProcessingStatus.ToApiProcessingStatus();
                projectedEntity.CookingTime = source.GetCookingTime();
                projectedEntity.Kitchen = CreateFrom(source.Kitchen);
                projectedEntity.Size = CreateFrom(source.ProductSize);
                projectedEntity.Deleted = source.Deleted;
                projectedEntity.ServeGroupNumber = source.ServeGroupNumber;
                projectedEntity.Comment = CreateFrom(source.Comment);

                return projectedEntity;
            }
        }

        /// <summary>
        /// Typed kitchen product item, mapped the same as the product branch of the dispatcher
        /// above.
        /// </summary>
        internal IKitchenOrderItemProduct CreateFrom(IKitchenOrderProductItem source)
        {
            if (source == null)
                return null;

            Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (IKitchenOrderItemProduct)result;

            var projectedEntity = new KitchenOrderItemProduct(source.Id);
            cache.Add(projectedEntity.Id, projectedEntity);
            projectedEntity.Amount = source.Amount;
            projectedEntity.Product = CreateFrom(source.Dish);
            // Kitchen modifiers are cached by their own Id through the kitchen modifier overload.
            projectedEntity.Modifiers = source.Modifiers.Select(item => CreateFrom(item)).ToList();
            projectedEntity.Course = (OrderItemCourse)source.Course;
            projectedEntity.IsCookingStarted = source.IsCookingStarted;
            projectedEntity.PrintTime = source.PrintTime;
            projectedEntity.EstimatedCookingBeginTime = source.EstimatedCookingBeginTime;
            projectedEntity.Processing1BeginTime = source.Processing1BeginTime;
            projectedEntity.Processing2BeginTime = source.Processing2BeginTime;
            projectedEntity.Processing3BeginTime = source.Processing3BeginTime;
            projectedEntity.Processing4BeginTime = source.Processing4BeginTime;
            projectedEntity.ProcessingCompleteTime = source.ProcessingCompletedTime;
            projectedEntity.ServeTime = source.ServeTime;
            projectedEntity.ProcessingStatus = source.ProcessingStatus.ToApiProcessingStatus();
            projectedEntity.CookingTime = source.GetCookingTime();
            projectedEntity.Kitchen = CreateFrom(source.Kitchen);
            projectedEntity.Size = CreateFrom(source.ProductSize);
            projectedEntity.Deleted = source.Deleted;
            projectedEntity.ServeGroupNumber = source.ServeGroupNumber;
            projectedEntity.Comment = CreateFrom(source.Comment);

            return projectedEntity;
        }

        /// <summary>
        /// Typed kitchen compound item, mapped the same as the compound branch of the dispatcher.
        /// </summary>
        internal IKitchenOrderCompoundItem CreateFrom(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderCompoundItem source)
        {
            if (source == null)
                return null;

            Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (IKitchenOrderCompoundItem)result;

            var projectedEntity = new KitchenOrderCompoundItem(source.Id);
            cache.Add(projectedEntity.Id, projectedEntity);
            projectedEntity.Template = CreateFrom(source.ModifierSchema);
            // Components go through the kitchen component overload, which carries only product,
            // amount and modifiers.
            projectedEntity.PrimaryComponent = CreateFrom(source.PrimaryComponent);
            projectedEntity.SecondaryComponent = CreateFrom(source.SecondaryComponent);
            projectedEntity.CommonModifiers = source.CommonModifiers.Select(item => CreateFrom(item)).ToList();
            projectedEntity.Course = (OrderItemCourse)source.Course;
            projectedEntity.IsCookingStarted = source.IsCookingStarted;
            projectedEntity.PrintTime = source.PrintTime;
            projectedEntity.EstimatedCookingBeginTime = source.EstimatedCookingBeginTime;
            projectedEntity.Processing1BeginTime = source.Processing1BeginTime;
            projectedEntity.Processing2BeginTime = source.Processing2BeginTime;
            projectedEntity.Processing3BeginTime = source.Processing3BeginTime;
            projectedEntity.Processing4BeginTime = source.Processing4BeginTime;
            projectedEntity.ProcessingCompleteTime = source.ProcessingCompletedTime;
            projectedEntity.ServeTime = source.ServeTime;
            projectedEntity.ProcessingStatus = source.ProcessingStatus.ToApiProcessingStatus();
            projectedEntity.CookingTime = source.GetCookingTime();
            projectedEntity.Kitchen = CreateFrom(source.Kitchen);
            projectedEntity.Size = CreateFrom(source.ProductSize);
            projectedEntity.Deleted = source.Deleted;
            projectedEntity.ServeGroupNumber = source.ServeGroupNumber;
            projectedEntity.Comment = CreateFrom(source.Comment);

            return projectedEntity;
        }

        /// <summary>
        /// Cached kitchen component with its product, amount and modifiers.
        /// </summary>
        internal IKitchenOrderCompoundItemComponent CreateFrom(IKitchenCompoundItemComponent source)
        {
            if (source == null)
                return null;

            Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (IKitchenOrderCompoundItemComponent)result;

            var projectedEntity = new KitchenOrderCompoundItemComponent(source.Id);
            cache.Add(projectedEntity.Id, projectedEntity);
            projectedEntity.Product = CreateFrom(source.Dish);
            projectedEntity.Amount = source.Amount;
            projectedEntity.Modifiers = source.Modifiers.Select(item => CreateFrom(item)).ToList();

            return projectedEntity;
        }

        /// <summary>
        /// Kitchen comments are built fresh, and deleted ones are kept with Deleted set.
        /// </summary>
        internal IKitchenOrderItemProductComment CreateFrom(IKitchenOrderProductItemComment source)
        {
            if (source == null)
                return null;

            return new KitchenOrderItemProductComment
                       {
                           Comment = source.Comment,
                           Deleted = source.Deleted
                       };
        }

        /// <summary>
        /// Cached kitchen modifier with its own kitchen, processing times and status.
        /// </summary>
        internal IKitchenOrderItemModifier CreateFrom(IKitchenOrderModifierItem source)
        {
            if (source == null)
                return null;

            Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (IKitchenOrderItemModifier)result;

            var projectedEntity = new KitchenOrderItemModifier(source.Id);
            cache.Add(projectedEntity.Id, projectedEntity);
            projectedEntity.Amount = source.Amount;
            projectedEntity.AmountIndependentOfParentAmount = source.AmountIndependentOfParentAmount;
            projectedEntity.Product = CreateFrom(source.Dish);
            projectedEntity.Kitchen = CreateFrom(source.Kitchen);
            projectedEntity.Deleted = source.Deleted;
            projectedEntity.EstimatedCookingBeginTime = source.EstimatedCookingBeginTime;
            projectedEntity.Processing1BeginTime = source.Processing1BeginTime;
            projectedEntity.Processing2BeginTime = source.Processing2BeginTime;
            projectedEntity.Processing3BeginTime = source.Processing3BeginTime;
            projectedEntity.Processing4BeginTime = source.Processing4BeginTime;
            projectedEntity.ProcessingCompleteTime = source.ProcessingCompletedTime;
            projectedEntity.ServeTime = source.ServeTime;
            projectedEntity.ProcessingStatus = source.ProcessingStatus.ToApiProcessingStatus();
            // A cooking time is reported only for a modifier cooked separately; otherwise
            // CookingTime is null.
            projectedEntity.CookingTime = source.IsSeparate ? source.GetCookingTime() : null;
            projectedEntity.IsSeparate = source.IsSeparate;

            return projectedEntity;
        }

        /// <summary>
        /// Parts of a preliminary order are value objects built fresh on each call. Only the dish
        /// is resolved through the cached product overload.
        /// </summary>
        internal IPreliminaryOrderModifierItem CreateFrom(Brarovo.CashServer.Services.Data.PreliminaryOrders.PreliminaryOrderModifierItem source)
        {
            if (source == null)
                return null;

            return new Data.PreliminaryOrders.PreliminaryOrderModifierItem
                       {
                           Dish = CreateFrom(source.Dish),
                           Amount = source.Amount,
                           IsChildModifier = source.IsChildModifier,
                       };
        }

        /// <summary>
        /// A preliminary product line with its dish, size and modifiers; each modifier is projected
        /// fresh.
        /// </summary>
        internal IPreliminaryOrderProductItem CreateFrom(Brarovo.CashServer.Services.Data.PreliminaryOrders.PreliminaryOrderProductItem source)
        {
            if (source == null)
                return null;

            return new Data.PreliminaryOrders.PreliminaryOrderProductItem
                       {
                           Dish = CreateFrom(source.Dish),
                           Amount = source.Amount,
                           ProductSize = CreateFrom(source.ProductSize),
                           Modifiers = source.Modifiers.Select(item => CreateFrom(item)).ToList()
                       };
        }

        /// <summary>
        /// The preliminary order itself is cached by Id. Its product lines are rebuilt when the
        /// order is first projected.
        /// </summary>
        internal IPreliminaryOrder CreateFrom(Brarovo.CashServer.Services.Data.PreliminaryOrders.IPreliminaryOrder source)
        {
            if (source == null)
                return null;

            Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (IPreliminaryOrder)result;

            var projectedEntity = new Data.PreliminaryOrders.PreliminaryOrder(source.Id);
            cache.Add(projectedEntity.Id, projectedEntity);
            projectedEntity.CreateTime = source.CreateTime;
            projectedEntity.Number = source.Number;
            projectedEntity.OriginName = source.OriginName;
            projectedEntity.Products = source.Products.Select(item => CreateFrom(item)).ToList();

            return projectedEntity;
        }

        /// <summary>
        /// A single batch of a stock: its cooking time and amount.
        /// </summary>
        internal IProductBatch CreateFrom(Brarovo.CashServer.Services.Data.ProductStocks.ProductBatch source)
        {
            if (source == null)
                return null;

            return new Data.ProductStocks.ProductBatch
                       {
                           CookingTime = source.CookingTime,
                           Amount = source.Amount,
                       };
        }

        /// <summary>
        /// CookDebt is the stock's total undistributed amount, from GetTotalUndistributedAmount.
        /// </summary>
        internal IProductStock CreateFrom(Brarovo.CashServer.Services.Data.ProductStocks.ProductStock source)
        {
            if (source == null)
                return null;

            return new Data.ProductStocks.ProductStock
                       {
                           Product = CreateFrom(source.Product),
                           Batches = source.Batches.Select(item => CreateFrom(item)).ToList(),
                           CookDebt = source.GetTotalUndistributedAmount(),
                       };
        }

        /// <summary>
        /// The list is cached under the container's Id. The stocks inside are read from its
        /// ProductStocks.Stocks and each is built fresh.
        /// </summary>
        internal IProductStocksList CreateFrom(IProductStocksContainer source)
        {
            if (source == null)
                return null;

            Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (IProductStocksList)result;

            var projectedEntity = new Data.ProductStocks.ProductStocksList(source.Id);
            cache.Add(projectedEntity.Id, projectedEntity);
            projectedEntity.Stocks = source.ProductStocks.Stocks.Select(item => CreateFrom(item)).ToList();
            return projectedEntity;
        }

        /// <summary>
        /// Cached cancel cause with its name.
        /// </summary>
        internal IDeliveryCancelCause CreateFrom(Brarovo.CashServer.Services.Data.IDeliveryCancelCause source)
        {
            if (source == null)
                return null;

            Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (IDeliveryCancelCause)result;

            var projectedEntity = new DeliveryCancelCause(source.Id);
            cache.Add(projectedEntity.Id, projectedEntity);
            projectedEntity.Name = source.Name;
            return projectedEntity;
        }

        /// <summary>
        /// Projects a reservation with its order, client and tables.
        /// </summary>
        internal IxteMexApiV5::IxteMex.Api.V5.Data.Brd.IReserve CreateFrom(IReserveEntity source)
        {
            if (source == null)
                return null;

            Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (IxteMexApiV5::IxteMex.Api.V5.Data.Brd.IReserve)result;

            var projectedEntity = new Data.Brd.Reserve(source.Id);
            cache.Add(projectedEntity.Id, projectedEntity);
            // A null from TryGetOrder gives a null Order. When an order is present, it goes
            // through the order overloads and uses this projector's caches.
            projectedEntity.Order = CreateFrom(source.TryGetOrder());
            projectedEntity.Client = CreateFrom(source.GetCustomer());
            // GuestsComingTime comes from GuestComing, and EstimatedStartTime from the reserve's
            // DateTime.
            projectedEntity.GuestsComingTime = source.GuestComing;
            projectedEntity.EstimatedStartTime = source.DateTime;
            projectedEntity.Comment = source.Comment;
            // The reserve status is mapped to the API enum by extension.
            projectedEntity.Status = source.Status.ToApiReserveStatus();
            // Reserved tables go through the cached table overload, so they match the tables seen
            // in sections and orders.
            projectedEntity.Tables = source.ReservedTables.Select(item => CreateFrom(item)).ToList();
            projectedEntity.GuestsCount = source.GuestsCount;
            projectedEntity.Duration = source.Duration;
            projectedEntity.ShouldRemind = source.ShouldRemind;
            return projectedEntity;
        }

        /// <summary>
        /// Cached region with its name.
        /// </summary>
        internal IRegion CreateFrom(Brarovo.CashServer.Services.Data.IRegion source)
        {
            if (source == null)
                return null;

            Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (IRegion)result;

            var projectedEntity = new Data.Brd.Region(source.Id);
            cache.Add(projectedEntity.Id, projectedEntity);
            projectedEntity.Name = source.Name;
            return projectedEntity;
        }

        /// <summary>
        /// Cached city. IsActive is the negation of Deleted, so deleted cities are still projected.
        /// </summary>
        internal ICity CreateFrom(Brarovo.CashServer.Services.Data.ICity source)
        {
            if (source == null)
                return null;

            Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (ICity)result;

            var projectedEntity = new Data.Brd.City(source.Id);
            cache.Add(projectedEntity.Id, projectedEntity);
            projectedEntity.Name = source.Name;
            projectedEntity.IsActive = !source.Deleted;
            return projectedEntity;
        }

        /// <summary>
        /// Cached street. IsActive negates IsDeleted, and Revision carries LocalRevision.
        /// </summary>
        internal IStreet CreateFrom(IStreetEntity source)
        {
            if (source == null)
                return null;

            Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (IStreet)result;

            var projectedEntity = new Data.Brd.Street(source.Id);
            cache.Add(projectedEntity.Id, projectedEntity);
            projectedEntity.Name = source.Name;
            projectedEntity.IsActive = !source.IsDeleted;
            // The city is the cached one, so streets of one city share a single City object.
            projectedEntity.City = CreateFrom(source.City);
            projectedEntity.Revision = source.LocalRevision;
            return projectedEntity;
        }

        /// <summary>
        /// Addresses are rebuilt on each call. Region and street, the latter found through
        /// GetStreet, are the cached instances.
        /// </summary>
        internal IAddress CreateFrom(Brarovo.CashServer.Services.Data.Address source)
        {
            if (source == null)
                return null;

            return new Data.Brd.Address
                       {
                           Region = CreateFrom(source.Region),
                           Street = CreateFrom(source.GetStreet()),
                           House = source.House,
                           Building = source.Building,
                           Flat = source.Flat,
                           Entrance = source.Entrance,
                           Floor = source.Floor,
                           Doorphone = source.Doorphone,
                           Index = source.Index,
                           ExternalCartographyId = source.ExternalCartographyId,
                           AdditionalInfo = source.AdditionalInfo
                       };
        }

        /// <summary>
        /// A phone value object whose Value takes the source Number.
        /// </summary>
        internal IPhone CreateFrom(Brarovo.CashServer.Services.Data.Phone source)
        {
            if (source == null)
                return null;

            return new Data.Brd.Phone
                       {
                           Value = source.Number,
                           IsMain = source.IsMain
                       };
        }

        /// <summary>
        /// An email value object with its comment and main flag.
        /// </summary>
        internal IEmail CreateFrom(Brarovo.CashServer.Services.Data.Email source)
        {
            if (source == null)
                return null;

            return new Data.Brd.Email
                       {
                           Value = source.Value,
                           Comment = source.Comment,
                           IsMain = source.IsMain
                       };
        }

        /// <summary>
        /// Projects a customer. Addresses, phones and emails are rebuilt as value objects, while
        /// the marketing source and linked counteragent go through cached overloads.
        /// </summary>
        internal IClient CreateFrom(ICustomerEntity source)
        {
            if (source == null)
                return null;

            Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (IClient)result;

            var projectedEntity = new Client(source.Id);
            cache.Add(projectedEntity.Id, projectedEntity);
            projectedEntity.Name = source.Name;
            projectedEntity.Surname = source.Surname;
            projectedEntity.Nick = source.Nick;
            projectedEntity.Comment = source.Comment;
            projectedEntity.CardNumber = source.CardNumber;
            projectedEntity.InBlacklist = source.InBlackList;
            projectedEntity.BlacklistReason = source.BlackListReason;
            projectedEntity.Addresses = source.Addresses.Select(item => CreateFrom(item)).ToList();
            // MainAddressIndex is the position of the first address with IsMain, in source order.
            // Select keeps that order, so the index matches the projected Addresses list. No main
            // address gives -1 and therefore null. For addresses home and then work (main), the
            // index is 1.
            projectedEntity.MainAddressIndex = source.Addresses.IndexOf(a => a.IsMain) == -1 ? null : source.Addresses.IndexOf(a => a.IsMain);
            projectedEntity.Phones = source.Phones.Select(item => CreateFrom(item)).ToList();
            projectedEntity.Emails = source.Emails.Select(item => CreateFrom(item)).ToList();
            projectedEntity.MarketingSource = CreateFrom(source.MarketingSource);
            projectedEntity.BraratroNetId = source.BraratroBizId;
            projectedEntity.BraratroBizId = source.BraratroBizId;
            projectedEntity.DateCreated = source.DateCreated;
            projectedEntity.LinkedCounteragent = CreateFrom(source.LinkedCounteragent);
            // Revision carries the customer's LocalRevision.
            projectedEntity.Revision = source.LocalRevision;
            projectedEntity.ReceivesNotifications = source.ReceivesOrderStatusNotifications;
            projectedEntity.BirthDate = source.BirthDate;
            projectedEntity.LastOrderDate = source.LastOrderDate;
            // Gender is mapped to the API enum by extension.
            projectedEntity.Gender = source.Gender.ToApiGender();
            return projectedEntity;
        }

        /// <summary>
        /// Cached marketing source with its name, shared by clients and deliveries.
        /// </summary>
        internal IMarketingSource CreateFrom(Brarovo.CashServer.Services.Data.IMarketingSource source)
        {
            if (source == null)
                return null;

            Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (IMarketingSource)result;

            var projectedEntity = new Data.Brd.MarketingSource(source.Id);
            cache.Add(projectedEntity.Id, projectedEntity);
            projectedEntity.Name = source.Name;
            return projectedEntity;
        }

        /// <summary>
        /// Cached survey item. Its type is mapped to the API enum by extension, and the question
        /// text is copied.
        /// </summary>
        internal ISurveyItem CreateFrom(Brarovo.CashServer.Services.Data.Survey.ISurveyItem source)
        {
            if (source == null)
                return null;

            Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (ISurveyItem)result;

            var projectedEntity = new Data.Brd.SurveyItem(source.Id);
            cache.Add(projectedEntity.Id, projectedEntity);
            projectedEntity.Type = source.Type.ToApiSurveyType();
            projectedEntity.Question = source.Question;
            return projectedEntity;
        }

        /// <summary>
        /// Cached payment type.
        /// </summary>
        internal IPaymentType CreateFrom(Brarovo.CashServer.Services.Data.IPaymentType source)
        {
            if (source == null)
                return null;

            Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (IPaymentType)result;

            var projectedEntity = new PaymentType(source.Id);
            cache.Add(projectedEntity.Id, projectedEntity);
            projectedEntity.Name = source.Name;
            projectedEntity.IsCombinable = source.Combinable;
            projectedEntity.IsCash = source.IsCash();
            // Whether the type is enabled is asked of the payment service, with false as the
            // second argument, at first projection. The cached object keeps that answer.
            projectedEntity.IsEnabled = Services.Payment.IsEnabled(source, false);
            projectedEntity.IsHidden = source.HideInFront;
            projectedEntity.CanDisplayChange = source.CanDisplayChange;
            // The type's discount goes through the discount-type overload, so it shares the cached
            // DiscountType.
            projectedEntity.DiscountType = CreateFrom(source.Discount);
            projectedEntity.CanBeExternalProcessed = source.CanBeExternalProcessed();

            return projectedEntity;
        }

        /// <summary>
        /// Cached payment of an order, with its limits, status and flags.
        /// </summary>
        internal IPaymentItem CreateFrom(Brarovo.CashServer.Services.Data.IPaymentItem source)
        {
            if (source == null)
                return null;

            Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (IPaymentItem)result;

            var projectedEntity = new PaymentItem(source.Id);
            cache.Add(projectedEntity.Id, projectedEntity);
            projectedEntity.Sum = source.Sum;
            projectedEntity.MinSum = source.MinSum;
            projectedEntity.MaxSum = source.MaxSum;
            // The payment status is mapped to the API enum by extension.
            projectedEntity.Status = source.Status.ToApiPaymentStatus();
            // Additional data is what the external payment system of the base type keeps for this payment (as V6 and V7 read it).
            projectedEntity.AdditionalData = (source.Type.BaseType as Brarovo.CashServer.Services.Data.INonCashPaymentType)?.TryGetExternalPaymentType()?.GetAdditionalData(source);
            // CustomData is set only when the payment is an external payment item; for any other
            // payment the as-cast gives null.
            projectedEntity.CustomData = (source as Brarovo.CashServer.Services.Data.IExternalPaymentItem)?.CustomData;
            // The payment type is the cached instance, shared by all payments of that type.
            projectedEntity.Type = CreateFrom(source.Type);
            projectedEntity.IsPreliminary = source.IsPreliminary;
            projectedEntity.IsExternal = source.IsExternal;
            projectedEntity.IsProcessedExternally = source.IsProcessedExternally;
            projectedEntity.IsPrepay = source.Prepay;
            return projectedEntity;
        }
    }
}
