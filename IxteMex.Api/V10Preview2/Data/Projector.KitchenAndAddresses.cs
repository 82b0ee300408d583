/*
 * Converts cash-server kitchen, preliminary-order, product-stock, reservation, address and contact
 * data into API V10 interface objects built from V10Preview2 classes. Each method returns null for
 * null input. Methods for types with an Id check the shared cache by the source Id first and
 * return the stored object if one is there. Otherwise they create the object and add it to the
 * cache before filling it, so a nested conversion that reaches the same Id reuses that instance.
 * Value-like types are rebuilt on every call. Nested parts go through the other CreateFrom
 * overloads of this partial class.
 */
extern alias IxteMexApiV10;
using System.Linq;
using Brarovo.CashServer.Services.Extensions;
using IxteMexApiV10::IxteMex.Api.Data.Brd;
using IxteMexApiV10::IxteMex.Api.Data.Kitchen;
using IxteMexApiV10::IxteMex.Api.Data.Organization;
using IxteMexApiV10::IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.V10Preview2.Data.Brd;
using IxteMex.Api.V10Preview2.Data.Kitchen;
using IxteMex.Api.V10Preview2.Data.Organization.Sections;
using IxteMex.Api.V10Preview2.Extensions;

using Entity = IxteMex.Api.Data.Entity;
using IDishSize = Brarovo.CashServer.Services.Data.IProductSize;
using IPreliminaryOrder = IxteMexApiV10::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder;
using IPreliminaryOrderModifierItem = IxteMexApiV10::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrderModifierItem;
using IPreliminaryOrderProductItem = IxteMexApiV10::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrderProductItem;
using IRegion = IxteMexApiV10::IxteMex.Api.Data.Brd.IRegion;
using ProductStocksList = IxteMex.Api.V10Preview2.Data.ProductStocks.ProductStocksList;
using TimePeakInterval = IxteMex.Api.V10Preview2.Data.Kitchen.TimePeakInterval;
using PreliminaryOrder = IxteMex.Api.V10Preview2.Data.PreliminaryOrders.PreliminaryOrder;
using PreliminaryOrderModifierItem = IxteMex.Api.V10Preview2.Data.PreliminaryOrders.PreliminaryOrderModifierItem;
using PreliminaryOrderProductItem = IxteMex.Api.V10Preview2.Data.PreliminaryOrders.PreliminaryOrderProductItem;
using Region = IxteMex.Api.V10Preview2.Data.Brd.Region;

#pragma warning disable 1591 // Missing XML comment for publicly visible type or member

namespace IxteMex.Api.V10Preview2.Data
{
    using IxteMexApiV10::IxteMex.Api;
    internal sealed partial class Projector
    {
        /// <summary>
        /// Builds a kitchen compound-item component. The size is passed down to every modifier so
        /// their food values match this component's dish size.
        /// </summary>
        internal IKitchenOrderCompoundItemComponent CreateFrom(Brarovo.CashServer.Services.Data.Kitchen.IKitchenCompoundItemComponent source, IDishSize size)
        {
            if (source == null)
                return null;

            // The cached entity is cast to the requested interface; if another type was stored
            // under the same Id, the cast throws InvalidCastException.
            Entity entity;
            if (cache.TryGetValue(source.Id, out entity))
                return (IKitchenOrderCompoundItemComponent)entity;

            var original = source;
            var result = new KitchenOrderCompoundItemComponent(original.Id);
            // Registered before the product and modifiers are converted, so any nested conversion
            // that reaches this Id gets this unfinished instance instead of starting another
            // conversion.
            cache.Add(result.Id, result);
            result.Product = CreateFrom(original.Dish);
            result.Amount = original.Amount;
            // Each modifier goes through the sized modifier overload below with the component's
            // size. A null source list would make Select throw ArgumentNullException.
            result.Modifiers = original.Modifiers
                .Select(item => CreateFrom(item, size))
                .ToList();
            // Zero-amount modifier data takes no size, so the one-argument overload is passed as a
            // method group.
            result.ZeroAmountModifiersData = original.ZeroAmountModifiersData
                .Select(CreateFrom)
                .ToList();
            // A component reads its food value with coerceProductSize false, while a modifier below reads
            // it with coerceProductSize true, so the same dish can give different values in the two
            // roles.
            result.FoodValue = original.Dish.TryGetFoodValue(size, coerceProductSize: false).ToApiFoodValue();
            return result;
        }

        /// <summary>
        /// Copies the comment text and its deleted flag into a new object on every call, with no
        /// caching.
        /// </summary>
        internal IKitchenOrderCookingItemComment CreateFrom(
            Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderProductItemComment source)
        {
            return source == null
                ? null
                : new KitchenOrderCookingItemComment
                {
                    Comment = source.Comment,
                    Deleted = source.Deleted,
                };
        }

        /// <summary>
        /// Builds a kitchen modifier item with the same cache-first pattern as the compound
        /// component. It reads its dish's food value for the size handed down by the caller.
        /// </summary>
        internal IKitchenOrderModifierItem CreateFrom(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderModifierItem source, IDishSize size)
        {
            if (source == null)
                return null;

            Entity entity;
            if (cache.TryGetValue(source.Id, out entity))
                return (IKitchenOrderModifierItem)entity;

            var original = source;
            var result = new KitchenOrderModifierItem(original.Id);
            // Added before Product and Kitchen are converted, so a reference chain leading back to
            // this modifier Id resolves to this instance.
            cache.Add(result.Id, result);
            result.Amount = original.Amount;
            result.AmountIndependentOfParentAmount = original.AmountIndependentOfParentAmount;
            result.IsHidden = original.IsHidden;
            result.Product = CreateFrom(original.Dish);
            result.Kitchen = CreateFrom(original.Kitchen);
            result.Deleted = original.Deleted;
            result.EstimatedCookingBeginTime = original.EstimatedCookingBeginTime;
            result.Processing1BeginTime = original.Processing1BeginTime;
            result.Processing2BeginTime = original.Processing2BeginTime;
            result.Processing3BeginTime = original.Processing3BeginTime;
            result.Processing4BeginTime = original.Processing4BeginTime;
            // The source property is ProcessingCompletedTime while the API property is
            // ProcessingCompleteTime; the value is copied unchanged.
            result.ProcessingCompleteTime = original.ProcessingCompletedTime;
            result.ServeTime = original.ServeTime;
            // Status, like the other enum-like values in this file, is mapped through a ToApi
            // extension rather than a cast.
            result.ProcessingStatus = original.ProcessingStatus.ToApi();
            // GetCookingTime is only called for separate modifiers; for a non-separate one
            // CookingTime stays null. For example, IsSeparate false gives null even if the dish
            // has a cooking time.
            result.CookingTime = original.IsSeparate ? original.GetCookingTime() : null;
            result.IsSeparate = original.IsSeparate;
            // The source's BaseOrderItemId becomes BaseOrderModifierId in the API object.
            result.BaseOrderModifierId = original.BaseOrderItemId;
            result.FoodValue = original.Dish.TryGetFoodValue(size, coerceProductSize: true).ToApiFoodValue();
            return result;
        }

        /// <summary>
        /// No cache: each call creates a new data object, and only the product reference goes
        /// through its own overload.
        /// </summary>
        internal IKitchenOrderZeroAmountModifierData CreateFrom(Brarovo.CashServer.Services.Data.Kitchen.IZeroAmountModifierData source)
        {
            return source == null
                ? null
                : new KitchenOrderZeroAmountModifierData
                {
                    AmountIndependentOfParentAmount = source.AmountIndependentOfParentAmount,
                    Product = CreateFrom(source.Product),
                };
        }

        /// <summary>
        /// Copies Begin, End and DaysOfWeek as they are. No check relates Begin to End here.
        /// </summary>
        internal ITimePeakInterval CreateFrom(Brarovo.CashServer.Services.ITimePeakInterval source)
        {
            return source == null
                ? null
                : new TimePeakInterval
                {
                    Begin = source.Begin,
                    End = source.End,
                    DaysOfWeek = source.DaysOfWeek,
                };
        }

        /// <summary>
        /// A new settings object on each call. The two mode values are mapped through extensions,
        /// and every time-peak interval is converted by the overload above. A null entry in that
        /// list becomes a null entry in the result.
        /// </summary>
        internal IRestaurantKitchenSettings CreateFrom(Brarovo.CashServer.Services.Data.IRestaurantKitchenSettings source)
        {
            return source == null
                ? null
                : new RestaurantKitchenSettings
                {
                    ServeDishesAsFastAsPossible = source.ServeDishesAsFastAsPossible,
                    CourseDishesCookingMode = source.CourseDishesCookingMode.ToApiCourseDishesCookingMode(),
                    AutoServeCompletedDishes = source.AutoServeCompletedDishes,
                    Course2PrintToCookingDelay = source.Course2PrintToCookingDelay,
                    Course3PrintToCookingDelay = source.Course3PrintToCookingDelay,
                    Course4PrintToCookingDelay = source.Course4PrintToCookingDelay,
                    HighCourseDelayInterval = source.HighCourseDelayInterval,
                    DishesOverdueInterval = source.DishesOverdueInterval,
                    NotifyWaitersOnCookingComplete = source.NotifyWaitersOnCookingComplete,
                    PackedStatusOnCookingEnabled = source.PackedStatusOnCookingEnabled,
                    DishesSelectionMode = source.DishesSelectionMode.ToApiDishesSelectionMode(),
                    GroupKitchenProdutsByCookingPlace = source.GroupKitchenProdutsByCookingPlace,
                    ShowFullKitchenProductComment = source.ShowFullKitchenProductComment,
                    AllowChangeStatusSpecificDishByClickingName = source.AllowChangeStatusSpecificDishByClickingName,
                    OrderKitchenModifiersByFastCode = source.OrderKitchenModifiersByFastCode,
                    TimePeakIntervals = source.TimePeakIntervals.Select(CreateFrom).ToList(),
                    BeforeTimePeakModeChangeInterval = source.BeforeTimePeakModeChangeInterval,
                };
        }

        /// <summary>
        /// Not cached. The dish goes through its overload, while Amount and IsChildModifier are
        /// copied.
        /// </summary>
        internal IPreliminaryOrderModifierItem CreateFrom(Brarovo.CashServer.Services.Data.PreliminaryOrders.PreliminaryOrderModifierItem source)
        {
            return source == null
                ? null
                : new PreliminaryOrderModifierItem
                {
                    Dish = CreateFrom(source.Dish),
                    Amount = source.Amount,
                    IsChildModifier = source.IsChildModifier,
                };
        }

        /// <summary>
        /// Not cached. Dish and ProductSize go through their overloads, and each modifier is
        /// converted by the overload above into a new list.
        /// </summary>
        internal IPreliminaryOrderProductItem CreateFrom(Brarovo.CashServer.Services.Data.PreliminaryOrders.PreliminaryOrderProductItem source)
        {
            return source == null
                ? null
                : new PreliminaryOrderProductItem
                {
                    Dish = CreateFrom(source.Dish),
                    Amount = source.Amount,
                    ProductSize = CreateFrom(source.ProductSize),
                    Modifiers = source.Modifiers.Select(CreateFrom).ToList(),
                };
        }

        /// <summary>
        /// Preliminary orders are cached by Id. The order is registered before its products are
        /// converted.
        /// </summary>
        internal IPreliminaryOrder CreateFrom(Brarovo.CashServer.Services.Data.PreliminaryOrders.IPreliminaryOrder source)
        {
            if (source == null)
                return null;

            Entity entity;
            if (cache.TryGetValue(source.Id, out entity))
                return (IPreliminaryOrder)entity;

            var original = source;
            var result = new PreliminaryOrder(original.Id);
            cache.Add(result.Id, result);
            result.CreateTime = original.CreateTime;
            result.Number = original.Number;
            result.OriginName = original.OriginName;
            // Products are converted after registration, so the order is already in the cache
            // while its products are built.
            result.Products = original.Products.Select(CreateFrom).ToList();
            return result;
        }

        /// <summary>
        /// A batch is a plain pair of cooking time and amount, rebuilt on each call.
        /// </summary>
        internal IxteMexApiV10::IxteMex.Api.Data.ProductStocks.IProductBatch CreateFrom(Brarovo.CashServer.Services.Data.ProductStocks.ProductBatch source)
        {
            return source == null
                ? null
                : new IxteMex.Api.V10Preview2.Data.ProductStocks.ProductBatch
                {
                    CookingTime = source.CookingTime,
                    Amount = source.Amount,
                };
        }

        /// <summary>
        /// CookDebt is not a stored field. It comes from GetTotalUndistributedAmount on the source
        /// stock when this object is built, so later changes to the source are not reflected.
        /// </summary>
        internal IxteMexApiV10::IxteMex.Api.Data.ProductStocks.IProductStock CreateFrom(Brarovo.CashServer.Services.Data.ProductStocks.ProductStock source)
        {
            return source == null
                ? null
                : new IxteMex.Api.V10Preview2.Data.ProductStocks.ProductStock
                {
                    Product = CreateFrom(source.Product),
                    Batches = source.Batches.Select(CreateFrom).ToList(),
                    CookDebt = source.GetTotalUndistributedAmount()
                };
        }

        /// <summary>
        /// Cached by the container's Id. The stocks come from the container's ProductStocks.Stocks
        /// collection, not from the container itself.
        /// </summary>
        internal IxteMexApiV10::IxteMex.Api.Data.ProductStocks.IProductStocksList CreateFrom(
            Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer source)
        {
            if (source == null)
                return null;

            Entity entity;
            if (cache.TryGetValue(source.Id, out entity))
                return (IxteMexApiV10::IxteMex.Api.Data.ProductStocks.IProductStocksList)entity;

            var original = source;
            var result = new ProductStocksList(original.Id);
            cache.Add(result.Id, result);
            // Each stock goes through the overload above, which converts its product and batches.
            result.Stocks = original.ProductStocks.Stocks.Select(CreateFrom).ToList();
            return result;
        }

        /// <summary>
        /// Cached by Id, and only the name is copied.
        /// </summary>
        internal IDeliveryCancelCause CreateFrom(Brarovo.CashServer.Services.Data.IDeliveryCancelCause source)
        {
            if (source == null)
                return null;

            Entity entity;
            if (cache.TryGetValue(source.Id, out entity))
                return (IDeliveryCancelCause)entity;

            var original = source;
            var result = new DeliveryCancelCause(original.Id);
            cache.Add(result.Id, result);
            result.Name = original.Name;
            return result;
        }

        /// <summary>
        /// The customer is passed separately and is not read from the reserve. Because the cache
        /// lookup uses only the reserve Id, a later call with the same reserve and another customer
        /// returns the object holding the first call's Client.
        /// </summary>
        internal IReserve CreateFrom(Brarovo.CashServer.Services.Data.IReserveEntity source, Brarovo.CashServer.Services.Data.ICustomerEntity customer)
        {
            if (source == null)
                return null;

            Entity entity;
            if (cache.TryGetValue(source.Id, out entity))
                return (IReserve)entity;

            var original = source;
            var result = new IxteMex.Api.V10Preview2.Data.Brd.Reserve(original.Id);
            cache.Add(result.Id, result);
            // The order comes from TryGetOrder and is converted through the order overload.
            result.Order = CreateFrom(original.TryGetOrder());
            result.Client = CreateFrom(customer);
            result.GuestsComingTime = original.GuestComing;
            result.EstimatedStartTime = original.DateTime;
            result.Comment = original.Comment;
            result.Status = original.Status.ToApiReserveStatus();
            // The cancel cause goes through the ConvertCancelCause extension, not through the
            // cached delivery cancel cause overload.
            result.CancelReason = original.CancelCause.ConvertCancelCause();
            // A null table list becomes an empty list rather than null. ToArray takes the tables
            // as they are at this moment before each is converted.
            result.Tables = (original.ReservedTables?.ToArray() ?? System.Array.Empty<Brarovo.CashServer.Services.Data.ITable>())
                .Select(CreateFrom)
                .ToList();
            result.GuestsCount = original.GuestsCount;
            result.Duration = original.Duration;
            result.ShouldRemind = original.ShouldRemind;
            result.IsBanquet = original.IsBanquet;
            result.ExternalId = original.ExternalId;
            result.LastChangedTerminalId = original.LastChangedTerminalId;
            result.ActivityType = original.ActivityType;
            // LocalRevision is exposed as Revision; Reserve and Street are the two types here that
            // copy it.
            result.Revision = original.LocalRevision;
            return result;
        }

        /// <summary>
        /// Cached by Id, and only the name is copied.
        /// </summary>
        internal IRegion CreateFrom(Brarovo.CashServer.Services.Data.IRegion source)
        {
            if (source == null)
                return null;

            Entity entity;
            if (cache.TryGetValue(source.Id, out entity))
                return (IRegion)entity;

            var original = source;
            var result = new Region(original.Id);
            cache.Add(result.Id, result);
            result.Name = original.Name;
            return result;
        }

        /// <summary>
        /// Cached by Id. IsActive is the inverse of the source's Deleted flag, so a deleted city
        /// gives IsActive false.
        /// </summary>
        internal ICity CreateFrom(Brarovo.CashServer.Services.Data.ICity source)
        {
            if (source == null)
                return null;

            Entity entity;
            if (cache.TryGetValue(source.Id, out entity))
                return (ICity)entity;

            var original = source;
            var result = new City(original.Id);
            cache.Add(result.Id, result);
            result.Name = original.Name;
            // Inverting here means the API never shows the deleted flag directly. A source with
            // Deleted true gives IsActive false.
            result.IsActive = !original.Deleted;
            return result;
        }

        /// <summary>
        /// Cached by Id. IsActive is the inverse of IsDeleted.
        /// </summary>
        internal IStreet CreateFrom(Brarovo.CashServer.Services.Data.IStreetEntity source)
        {
            if (source == null)
                return null;

            Entity entity;
            if (cache.TryGetValue(source.Id, out entity))
                return (IStreet)entity;

            var original = source;
            var result = new Street(original.Id);
            cache.Add(result.Id, result);
            result.Name = original.Name;
            result.IsActive = !original.IsDeleted;
            // The city goes through the cached city overload, so streets of one city converted
            // through this cache share a single City instance.
            result.City = CreateFrom(original.City);
            result.ExternalId = original.ExternalId;
            result.Revision = original.LocalRevision;
            return result;
        }

        /// <summary>
        /// Addresses have no Id and are rebuilt on each call. Region and Street go through the
        /// cached overloads, and the street is taken from GetStreet rather than a property.
        /// </summary>
        internal IAddress CreateFrom(Brarovo.CashServer.Services.Data.Address source)
        {
            return source == null
                ? null
                : new Address
                {
                    Line1 = source.Line1,
                    Line2 = source.Line2,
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
                    AdditionalInfo = source.AdditionalInfo,
                    Title = source.Title,
                    Subtitle = source.Subtitle,
                    Distance = source.Distance,
                };
        }

        /// <summary>
        /// It has an Id but is not cached, so each call gives a new object even for the same
        /// service.
        /// </summary>
        internal IExternalCourierService CreateFrom(Brarovo.CashServer.Services.Data.IExternalCourierService source)
        {
            return source == null
                ? null
                : new ExternalCourierService
                {
                    Id = source.Id,
                    Name = source.Name,
                    DeliveryOfferId = source.DeliveryOfferId,
                    ProviderId = source.ProviderId,
                    IsActive = source.IsActive,
                    Image = source.Image,
                    AdditionalInfo = source.AdditionalInfo,
                };
        }

        /// <summary>
        /// Copies name, phone and comment into a new object with no caching.
        /// </summary>
        internal IExternalCourier CreateFrom(Brarovo.CashServer.Services.Data.Deliveries.ExternalCourier source)
        {
            return source == null
                ? null
                : new ExternalCourier
                {
                    Name = source.Name,
                    Phone = source.Phone,
                    Comment = source.Comment,
                };
        }

        /// <summary>
        /// Joins the converted service and courier into one object. Each part can be null on its
        /// own if the source part is null.
        /// </summary>
        internal IExternalCourierServiceData CreateFrom(Brarovo.CashServer.Services.Data.IExternalCourierServiceData source)
        {
            return source == null
                ? null
                : new ExternalCourierServiceData {Service = CreateFrom(source.Service), Courier = CreateFrom(source.Courier), };
        }

        /// <summary>
        /// The source Number becomes Value. IsMain is copied, and no check here limits how many
        /// phones are main.
        /// </summary>
        internal IPhone CreateFrom(Brarovo.CashServer.Services.Data.Phone source)
        {
            return source == null
                ? null
                : new Phone
                {
                    Value = source.Number,
                    IsMain = source.IsMain,
                };
        }

        /// <summary>
        /// Copies value, comment and main flag, with no check on how many addresses are main.
        /// </summary>
        internal IEmail CreateFrom(Brarovo.CashServer.Services.Data.Email source)
        {
            return source == null
                ? null
                : new Email
                {
                    Value = source.Value,
                    Comment = source.Comment,
                    IsMain = source.IsMain,
                };
        }

        /// <summary>
        /// A flat copy of the counteragent's fields into a new object. Address is assigned
        /// directly, not converted by the address overload, so it keeps the source's own form.
        /// </summary>
        internal ICounteragent CreateFrom(Brarovo.CashServer.Services.Data.Counteragent source)
        {
            return source == null
                ? null
                : new Counteragent
                {
                    Name = source.Name,
                    Code = source.Code,
                    AccountingReasonCode = source.AccountingReasonCode,
                    Address = source.Address,
                    RecipientCode = source.RecipientCode,
                    FullAddressPostCode = source.FullAddressPostCode,
                    FullAddressCountry = source.FullAddressCountry,
                    FullAddressRegion = source.FullAddressRegion,
                    FullAddressCity = source.FullAddressCity,
                    FullAddressStreet = source.FullAddressStreet,
                    FullAddressHouse = source.FullAddressHouse,
                    PublicOrganizationProjectCode = source.PublicOrganizationProjectCode,
                    PublicOrganizationTenderCode = source.PublicOrganizationTenderCode,
                    FinanciallyResponsiblePerson = source.FinanciallyResponsiblePerson,
                };
        }
    }
}
