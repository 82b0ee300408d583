/*
 * Converts cash-server data objects into V9 API objects for kitchen orders, preliminary orders,
 * product stocks, reservations, addresses, external couriers and accounting details. Every
 * overload returns null for null input. Overloads for objects with an Id first look in the shared
 * cache under that Id. On a miss they build the API object with the same Id and add it to the
 * cache before filling its properties, so nested conversions that reach the same Id get the same
 * instance back. The other overloads build a fresh object on every call. The interfaces returned
 * come from the extern-aliased assembly, and the concrete classes come from the unaliased V9
 * namespaces.
 */
extern alias IxteMexApiV9;
using System;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using Brarovo.CashServer.Services.Data.ProductStocks;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Data;
using IxteMexApiV9::IxteMex.Api.Data;
using IxteMexApiV9::IxteMex.Api.Data.Brd;
using IxteMexApiV9::IxteMex.Api.Data.Kitchen;
using IxteMexApiV9::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV9::IxteMex.Api.Data.PreliminaryOrders;
using IxteMexApiV9::IxteMex.Api.Data.ProductStocks;
using IxteMex.Api.V9.Extensions;
using IxteMex.Api.V9.Data;
using IxteMex.Api.V9.Data.Brd;
using IxteMex.Api.V9.Data.Kitchen;
using IxteMex.Api.V9.Data.PreliminaryOrders;
using IxteMex.Api.V9.Data.ProductStocks;
using Street = IxteMex.Api.V9.Data.Brd.Street;
using IExternalCourierService = IxteMexApiV9::IxteMex.Api.Data.Brd.IExternalCourierService;
using ExternalCourierService = IxteMex.Api.V9.Data.Brd.ExternalCourierService;
using IKitchenOrderModifierItem = IxteMexApiV9::IxteMex.Api.Data.Kitchen.IKitchenOrderModifierItem;
using ITimePeakInterval = IxteMexApiV9::IxteMex.Api.Data.Kitchen.ITimePeakInterval;
using IRestaurantKitchenSettings = IxteMexApiV9::IxteMex.Api.Data.Kitchen.IRestaurantKitchenSettings;
using IPreliminaryOrder = IxteMexApiV9::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder;
using IDeliveryCancelCause = IxteMexApiV9::IxteMex.Api.Data.Brd.IDeliveryCancelCause;
using IReserve = IxteMexApiV9::IxteMex.Api.Data.Brd.IReserve;
using IRegion = IxteMexApiV9::IxteMex.Api.Data.Brd.IRegion;
using ICity = IxteMexApiV9::IxteMex.Api.Data.Brd.ICity;
using IStreet = IxteMexApiV9::IxteMex.Api.Data.Brd.IStreet;
using IExternalCourierServiceData = IxteMexApiV9::IxteMex.Api.Data.Brd.IExternalCourierServiceData;
using ITable = IxteMexApiV9::IxteMex.Api.Data.Organization.Sections.ITable;

namespace IxteMex.Api.V9.Data
{
    internal sealed partial class Projector
    {
        #region Standard CRD

        /// <summary>
        /// Builds the API view of one component of a compound kitchen item. The size argument goes
        /// to every modifier and to the food value. On a cache hit the stored component is returned
        /// as is, so its modifiers and food value keep the size from the first call for that Id.
        /// </summary>
        internal IKitchenOrderCompoundItemComponent CreateFrom(IKitchenCompoundItemComponent source, IProductSize size)
        {
            if (source == null)
                return null;

            // The cast expects whatever is stored under this Id to be a compound item component;
            // an object of another kind under the same Id would make it throw.
            if (cache.TryGetValue(source.Id, out var entity))
                return (IKitchenOrderCompoundItemComponent) entity;

            var nativeEntity = source;
            var rearCardEntity = new KitchenOrderCompoundItemComponent(nativeEntity.Id);
            // The object is added to the cache before any nested CreateFrom call, so a nested path
            // that leads back to this Id ends at this instance instead of building a second one.
            cache.Add(rearCardEntity.Id, rearCardEntity);

            rearCardEntity.Product = CreateFrom(nativeEntity.Dish);
            rearCardEntity.Amount = nativeEntity.Amount;
            // Each modifier goes through the kitchen modifier overload with the same size, so the
            // modifiers' food values match the size of their parent component.
            rearCardEntity.Modifiers = nativeEntity.Modifiers.Select(item => CreateFrom(item, size)).ToList();
            // The method group binds to the IZeroAmountModifierData overload; it is not cached, so
            // each element is a new object.
            rearCardEntity.ZeroAmountModifiersData = nativeEntity.ZeroAmountModifiersData.Select(CreateFrom).ToList();
            // The food value is looked up on the dish for the given size, then converted by
            // ToApiFoodValue.
            rearCardEntity.FoodValue = nativeEntity.Dish.TryGetFoodValue(size).ToApiFoodValue();

            return rearCardEntity;
        }

        /// <summary>
        /// Copies the comment text and deleted flag into a new object on every call, with no cache
        /// lookup.
        /// </summary>
        internal IKitchenOrderCookingItemComment CreateFrom(IKitchenOrderProductItemComment source)
        {
            if (source == null)
                return null;

            return new KitchenOrderCookingItemComment
            {
                Comment = source.Comment,
                Deleted = source.Deleted,
            };
        }

        /// <summary>
        /// Builds the API view of a kitchen modifier line. It is cached by Id like the component
        /// overload, and the size is used only for the food value.
        /// </summary>
        internal IKitchenOrderModifierItem CreateFrom(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderModifierItem source, IProductSize size)
        {
            if (source == null)
                return null;

            if (cache.TryGetValue(source.Id, out var entity))
                return (IKitchenOrderModifierItem) entity;

            var nativeEntity = source;
            var rearCardEntity = new KitchenOrderModifierItem(nativeEntity.Id);
            cache.Add(rearCardEntity.Id, rearCardEntity);

            rearCardEntity.Amount = nativeEntity.Amount;
            rearCardEntity.AmountIndependentOfParentAmount = nativeEntity.AmountIndependentOfParentAmount;
            rearCardEntity.IsHidden = nativeEntity.IsHidden;
            // The dish and the kitchen go through their own overloads, so several modifiers that
            // point to the same dish or kitchen share one API instance through the cache.
            rearCardEntity.Product = CreateFrom(nativeEntity.Dish);
            rearCardEntity.Kitchen = CreateFrom(nativeEntity.Kitchen);
            rearCardEntity.Deleted = nativeEntity.Deleted;
            rearCardEntity.EstimatedCookingBeginTime = nativeEntity.EstimatedCookingBeginTime;
            rearCardEntity.Processing1BeginTime = nativeEntity.Processing1BeginTime;
            rearCardEntity.Processing2BeginTime = nativeEntity.Processing2BeginTime;
            rearCardEntity.Processing3BeginTime = nativeEntity.Processing3BeginTime;
            rearCardEntity.Processing4BeginTime = nativeEntity.Processing4BeginTime;
            // The source property ProcessingCompletedTime is stored under the API name
            // ProcessingCompleteTime.
            rearCardEntity.ProcessingCompleteTime = nativeEntity.ProcessingCompletedTime;
            rearCardEntity.ServeTime = nativeEntity.ServeTime;
            rearCardEntity.ProcessingStatus = nativeEntity.ProcessingStatus.ToApi();
            // A cooking time is worked out only for separate modifiers; for others the API value
            // stays null, even if the source could give one.
            rearCardEntity.CookingTime = nativeEntity.IsSeparate ? nativeEntity.GetCookingTime() : null;
            rearCardEntity.IsSeparate = nativeEntity.IsSeparate;
            // The base order item Id is stored as BaseOrderModifierId.
            rearCardEntity.BaseOrderModifierId = nativeEntity.BaseOrderItemId;
            // Unlike the component overload, this food value lookup passes true as an extra
            // argument.
            rearCardEntity.FoodValue = source.Dish.TryGetFoodValue(size, true).ToApiFoodValue();

            return rearCardEntity;
        }

        /// <summary>
        /// Not cached: each call wraps the product conversion and the amount-independence flag in a
        /// new object.
        /// </summary>
        internal IKitchenOrderZeroAmountModifierData CreateFrom(IZeroAmountModifierData source)
        {
            if (source == null)
                return null;

            return new KitchenOrderZeroAmountModifierData
            {
                AmountIndependentOfParentAmount = source.AmountIndependentOfParentAmount,
                Product = CreateFrom(source.Product),
            };
        }

        /// <summary>
        /// Copies the begin, end and days-of-week of one peak interval; not cached.
        /// </summary>
        internal ITimePeakInterval CreateFrom(Brarovo.CashServer.Services.ITimePeakInterval source)
        {
            if (source == null)
                return null;

            return new TimePeakInterval
            {
                Begin = source.Begin,
                End = source.End,
                DaysOfWeek = source.DaysOfWeek,
            };
        }

        /// <summary>
        /// Copies the restaurant-wide kitchen settings into a new object on every call. The two
        /// mode values go through enum converters, and the peak intervals go through the interval
        /// overload.
        /// </summary>
        internal IRestaurantKitchenSettings CreateFrom(Brarovo.CashServer.Services.Data.IRestaurantKitchenSettings source)
        {
            if (source == null)
                return null;

            return new RestaurantKitchenSettings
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
        /// Preliminary order modifiers are not cached; the dish goes through its own overload and
        /// may be a shared cached instance.
        /// </summary>
        internal IPreliminaryOrderModifierItem CreateFrom(Brarovo.CashServer.Services.Data.PreliminaryOrders.PreliminaryOrderModifierItem source)
        {
            if (source == null)
                return null;

            return new V9.Data.PreliminaryOrders.PreliminaryOrderModifierItem
            {
                Dish = CreateFrom(source.Dish),
                Amount = source.Amount,
                IsChildModifier = source.IsChildModifier,
            };
        }

        /// <summary>
        /// Builds one preliminary order line. Its modifiers go through the modifier overload above,
        /// and the product size goes through its own overload.
        /// </summary>
        internal IPreliminaryOrderProductItem CreateFrom(Brarovo.CashServer.Services.Data.PreliminaryOrders.PreliminaryOrderProductItem source)
        {
            if (source == null)
                return null;

            return new V9.Data.PreliminaryOrders.PreliminaryOrderProductItem
            {
                Dish = CreateFrom(source.Dish),
                Amount = source.Amount,
                ProductSize = CreateFrom(source.ProductSize),
                Modifiers = source.Modifiers.Select(CreateFrom).ToList(),
            };
        }

        /// <summary>
        /// Preliminary orders are cached by Id, so repeated conversions of the same order return
        /// one instance whose product list was built on the first call.
        /// </summary>
        internal IPreliminaryOrder CreateFrom(Brarovo.CashServer.Services.Data.PreliminaryOrders.IPreliminaryOrder source)
        {
            if (source == null)
                return null;

            if (cache.TryGetValue(source.Id, out var entity))
                return (IPreliminaryOrder) entity;

            var nativeEntity = source;
            var rearCardEntity = new PreliminaryOrder(nativeEntity.Id);
            cache.Add(rearCardEntity.Id, rearCardEntity);

            rearCardEntity.CreateTime = nativeEntity.CreateTime;
            rearCardEntity.Number = nativeEntity.Number;
            rearCardEntity.OriginName = nativeEntity.OriginName;
            // The products become new, uncached item objects, but their dishes may come from the
            // cache.
            rearCardEntity.Products = nativeEntity.Products.Select(CreateFrom).ToList();
            return rearCardEntity;
        }

        /// <summary>
        /// Copies a batch's cooking time and amount; not cached.
        /// </summary>
        internal IProductBatch CreateFrom(Brarovo.CashServer.Services.Data.ProductStocks.ProductBatch source)
        {
            if (source == null)
                return null;

            return new V9.Data.ProductStocks.ProductBatch
            {
                CookingTime = source.CookingTime,
                Amount = source.Amount,
            };
        }

        /// <summary>
        /// Builds one product's stock entry. The product goes through its own overload, and the
        /// batches are converted one by one.
        /// </summary>
        internal IProductStock CreateFrom(Brarovo.CashServer.Services.Data.ProductStocks.ProductStock source)
        {
            if (source == null)
                return null;

            return new V9.Data.ProductStocks.ProductStock
            {
                Product = CreateFrom(source.Product),
                Batches = source.Batches.Select(CreateFrom).ToList(),
                CookDebt = source.GetTotalUndistributedAmount(),
            };
        }

        /// <summary>
        /// Converts a stocks container into a list that is cached under the container's Id, not
        /// under any stock's Id.
        /// </summary>
        internal IProductStocksList CreateFrom(IProductStocksContainer source)
        {
            if (source == null)
                return null;

            if (cache.TryGetValue(source.Id, out var entity))
                return (IProductStocksList) entity;

            var nativeEntity = source;
            var rearCardEntity = new ProductStocksList(nativeEntity.Id);
            cache.Add(rearCardEntity.Id, rearCardEntity);

            // The stocks are read through the container's ProductStocks property, and each one
            // goes through the stock overload.
            rearCardEntity.Stocks = nativeEntity.ProductStocks.Stocks.Select(CreateFrom).ToList();
            return rearCardEntity;
        }


        #endregion

        #region CRD Professional

        /// <summary>
        /// Cancel causes are cached by Id and carry only their name.
        /// </summary>
        internal IDeliveryCancelCause CreateFrom(Brarovo.CashServer.Services.Data.IDeliveryCancelCause source)
        {
            if (source == null)
                return null;

            if (cache.TryGetValue(source.Id, out var entity))
                return (IDeliveryCancelCause) entity;

            var nativeEntity = source;
            var rearCardEntity = new DeliveryCancelCause(nativeEntity.Id);
            cache.Add(rearCardEntity.Id, rearCardEntity);

            rearCardEntity.Name = nativeEntity.Name;
            return rearCardEntity;
        }

        /// <summary>
        /// The customer is passed in separately instead of being read from the reserve. On a cache
        /// hit the stored reserve is returned, so a different customer given in a later call is
        /// ignored.
        /// </summary>
        internal IReserve CreateFrom(Brarovo.CashServer.Services.Data.IReserveEntity source, ICustomerEntity customer)
        {
            if (source == null)
                return null;

            if (cache.TryGetValue(source.Id, out var entity))
                return (IReserve) entity;

            var nativeEntity = source;
            var rearCardEntity = new Reserve(nativeEntity.Id);
            cache.Add(rearCardEntity.Id, rearCardEntity);

            // The reserve's order, if TryGetOrder finds one, goes through the order overload and
            // is cached.
            rearCardEntity.Order = CreateFrom(nativeEntity.TryGetOrder());
            rearCardEntity.Client = CreateFrom(customer);
            rearCardEntity.GuestsComingTime = nativeEntity.GuestComing;
            rearCardEntity.EstimatedStartTime = nativeEntity.DateTime;
            rearCardEntity.Comment = nativeEntity.Comment;
            // Status and cancel cause each go through an extension conversion.
            rearCardEntity.Status = nativeEntity.Status.ToApiReserveStatus();
            rearCardEntity.CancelReason = nativeEntity.CancelCause.ConvertCancelCause();
            // The table collection is copied with ToArray before mapping. When it is null the
            // result is an empty list, not null.
            rearCardEntity.Tables = nativeEntity.ReservedTables?.ToArray().Select(CreateFrom).ToList() ?? Array.Empty<ITable>().ToList();
            rearCardEntity.GuestsCount = nativeEntity.GuestsCount;
            rearCardEntity.Duration = nativeEntity.Duration;
            rearCardEntity.ShouldRemind = nativeEntity.ShouldRemind;
            rearCardEntity.IsBanquet = nativeEntity.IsBanquet;
            rearCardEntity.ExternalId = nativeEntity.ExternalId;
            rearCardEntity.LastChangedTerminalId = nativeEntity.LastChangedTerminalId;
            rearCardEntity.ActivityType = nativeEntity.ActivityType;
            // The API revision is the source's local revision value.
            rearCardEntity.Revision = nativeEntity.LocalRevision;

            return rearCardEntity;
        }

        /// <summary>
        /// Regions are cached by Id and carry only their name.
        /// </summary>
        internal IRegion CreateFrom(Brarovo.CashServer.Services.Data.IRegion source)
        {
            if (source == null)
                return null;

            if (cache.TryGetValue(source.Id, out var entity))
                return (IRegion) entity;

            var nativeEntity = source;
            var rearCardEntity = new Region(nativeEntity.Id);
            cache.Add(rearCardEntity.Id, rearCardEntity);

            rearCardEntity.Name = nativeEntity.Name;
            return rearCardEntity;
        }

        /// <summary>
        /// Cities are cached by Id, so every street in the same city shares one city object.
        /// </summary>
        internal ICity CreateFrom(Brarovo.CashServer.Services.Data.ICity source)
        {
            if (source == null)
                return null;

            if (cache.TryGetValue(source.Id, out var entity))
                return (ICity) entity;

            var nativeEntity = source;
            var rearCardEntity = new City(nativeEntity.Id);
            cache.Add(rearCardEntity.Id, rearCardEntity);

            rearCardEntity.Name = nativeEntity.Name;
            // IsActive is the inverse of the source's Deleted flag: a deleted city shows as
            // inactive.
            rearCardEntity.IsActive = !nativeEntity.Deleted;
            return rearCardEntity;
        }

        /// <summary>
        /// Streets are cached by Id. The street's activity flag is the inverse of IsDeleted, and
        /// its city is converted through the city overload.
        /// </summary>
        internal IStreet CreateFrom(Brarovo.CashServer.Services.Data.IStreetEntity source)
        {
            if (source == null)
                return null;

            if (cache.TryGetValue(source.Id, out var entity))
                return (IStreet) entity;

            var nativeEntity = source;
            var rearCardEntity = new Street(nativeEntity.Id);
            cache.Add(rearCardEntity.Id, rearCardEntity);

            rearCardEntity.Name = nativeEntity.Name;
            rearCardEntity.IsActive = !nativeEntity.IsDeleted;
            // The nested city is looked up through the cache, so it may be an instance built
            // earlier for another street.
            rearCardEntity.City = CreateFrom(nativeEntity.City);
            rearCardEntity.ExternalId = nativeEntity.ExternalId;
            rearCardEntity.Revision = nativeEntity.LocalRevision;

            return rearCardEntity;
        }

        /// <summary>
        /// Addresses are not cached and each call gives a new object. The region and street inside
        /// are cached, though, so two addresses on one street share a street object.
        /// </summary>
        internal IAddress CreateFrom(Brarovo.CashServer.Services.Data.Address source)
        {
            if (source == null)
                return null;

            return new V9.Data.Brd.Address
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

        #endregion

        #region Accounting

        /// <summary>
        /// Builds a new external courier service on every call. The Id is copied, but the object is
        /// not looked up in or added to the cache, so two calls with the same service give separate
        /// instances.
        /// </summary>
        internal IExternalCourierService CreateFrom(Brarovo.CashServer.Services.Data.IExternalCourierService source)
        {
            if (source is null)
                return null;

            return new ExternalCourierService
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
        /// Returns null when the source equals the default value of its type; otherwise the name,
        /// phone and comment are copied.
        /// </summary>
        internal IxteMexApiV9::IxteMex.Api.Data.Brd.IExternalCourier CreateFrom(Brarovo.CashServer.Services.Data.Deliveries.ExternalCourier source)
        {
            if (source == default)
                return null;

            return new V9.Data.Brd.ExternalCourier
            {
                Name = source.Name,
                Phone = source.Phone,
                Comment = source.Comment,
            };
        }

        /// <summary>
        /// Combines the converted service and courier. Either one may be null while the outer
        /// object is still created.
        /// </summary>
        internal IExternalCourierServiceData CreateFrom(Brarovo.CashServer.Services.Data.IExternalCourierServiceData source)
        {
            if (source is null)
                return null;

            return new ExternalCourierServiceData
            {
                Service = CreateFrom(source.Service),
                Courier = CreateFrom(source.Courier),
            };
        }

        /// <summary>
        /// The source Number property is stored in the API Value property, together with the
        /// main-phone flag.
        /// </summary>
        internal IPhone CreateFrom(Brarovo.CashServer.Services.Data.Phone source)
        {
            if (source is null)
                return null;

            return new V9.Data.Brd.Phone
            {
                Value = source.Number,
                IsMain = source.IsMain
            };
        }

        /// <summary>
        /// Copies the address text, comment and main flag into a new email object; not cached.
        /// </summary>
        internal IEmail CreateFrom(Brarovo.CashServer.Services.Data.Email source)
        {
            if (source is null)
                return null;

            return new V9.Data.Brd.Email
            {
                Value = source.Value,
                Comment = source.Comment,
                IsMain = source.IsMain,
            };
        }

        /// <summary>
        /// Copies the counteragent's codes and address parts one to one. Address is assigned
        /// directly and does not go through the address overload above.
        /// </summary>
        internal ICounteragent CreateFrom(Brarovo.CashServer.Services.Data.Counteragent source)
        {
            if (source is null)
                return null;

            return new V9.Data.Brd.Counteragent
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
        #endregion
    }
}
