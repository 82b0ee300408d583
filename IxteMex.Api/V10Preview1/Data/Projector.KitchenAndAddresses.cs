/*
 * Converts cash-server service objects into the V10Preview1 API data model: kitchen order items
 * and kitchen settings, preliminary orders, product stocks, reservations, addresses, couriers and
 * contact records. Each CreateFrom overload maps null input to null, so optional references pass
 * through without checks at the call site. Overloads for objects with an Id first look in the
 * shared cache keyed by that Id, and add the new instance before filling its nested properties.
 * Repeated references, and cycles reached through recursion, therefore resolve to one shared
 * projected object. Nested values are built by calling other CreateFrom overloads, chosen by the
 * static type of the argument.
 */
extern alias IxteMexApiV10Preview1;
using JetBrains.Annotations;
namespace IxteMex.Api.V10Preview1.Data
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    using System;
    using System.Linq;

    using Brarovo.CashServer.Services.Extensions;
    using IxteMex.Api.V10Preview1.Extensions;

    using KitchenData = IxteMex.Api.V10Preview1.Data.Kitchen;

    internal sealed partial class Projector
    {
        #region Kitchen data

        /// <summary>
        /// Projects a compound item component with its dish, amount, modifiers, zero-amount
        /// modifier data and food value. The size parameter is used for this component's food value
        /// and is passed unchanged to every modifier, so all nutrition figures in the tree are
        /// computed for the same product size.
        /// </summary>
        [CanBeNull]
        internal IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen.IKitchenOrderCompoundItemComponent CreateFrom([CanBeNull] Brarovo.CashServer.Services.Data.Kitchen.IKitchenCompoundItemComponent source, Brarovo.CashServer.Services.Data.IProductSize size)
        {
            if (source == null) return null;

            Api.Data.Entity cacheValue;
            // A cache hit returns the instance built earlier for this Id, with no rebuild. The
            // cast assumes that whatever was stored under this Id implements this interface; if an
            // object of another kind was cached under the same Id, the cast throws
            // InvalidCastException.
            if (cache.TryGetValue(source.Id, out cacheValue)) return (IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen.IKitchenOrderCompoundItemComponent)cacheValue;

            var s = source;
            var result = new KitchenData.KitchenOrderCompoundItemComponent(s.Id);
            // The object is registered before its nested properties are filled. If projecting the
            // dish or modifiers leads back to this Id, the recursive call gets this partly built
            // instance and does not recurse without end. Because TryGetValue was checked first,
            // Add does not meet a duplicate key here.
            cache.Add(result.Id, result);

            result.Product = CreateFrom(s.Dish);
            result.Amount = s.Amount;
            // The lambda is needed to pass size through to the modifier overload. A plain method
            // group could not supply the second argument.
            result.Modifiers = s.Modifiers.Select(item => CreateFrom(item, size)).ToList();
            // The method group binds to the IZeroAmountModifierData overload. Each entry is built
            // fresh, and a null entry becomes a null list element.
            result.ZeroAmountModifiersData = s.ZeroAmountModifiersData.Select(CreateFrom).ToList();

            // Food value is read from the source dish, not from the projected Product. The second
            // argument is false here and true in the modifier overload, so the two kinds of item
            // ask TryGetFoodValue for different results with the same size.
            result.FoodValue = source.Dish.TryGetFoodValue(size, false).ToApiFoodValue();

            return result;
        }

        /// <summary>
        /// Comments have no Id and are not cached, so each call returns a new object even for the
        /// same source comment.
        /// </summary>
        [CanBeNull]
        internal IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen.IKitchenOrderCookingItemComment CreateFrom([CanBeNull] Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderProductItemComment source)
        {
            if (source == null) return null;

            var result = new KitchenData.KitchenOrderCookingItemComment
                {
                    Comment = source.Comment,
                    Deleted = source.Deleted
                };
            return result;
        }

        /// <summary>
        /// Projects a kitchen modifier line, cached by Id like the compound component. It copies
        /// all processing timestamps and maps status, dish and kitchen through their own
        /// converters.
        /// </summary>
        [CanBeNull]
        internal IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen.IKitchenOrderModifierItem CreateFrom([CanBeNull] Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderModifierItem source, Brarovo.CashServer.Services.Data.IProductSize size)
        {
            if (source == null) return null;

            Api.Data.Entity cacheValue;
            if (cache.TryGetValue(source.Id, out cacheValue)) return (IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen.IKitchenOrderModifierItem)cacheValue;

            var s = source;
            var result = new KitchenData.KitchenOrderModifierItem(s.Id);
            cache.Add(result.Id, result);

            result.Amount = s.Amount;
            result.AmountIndependentOfParentAmount = s.AmountIndependentOfParentAmount;
            result.IsHidden = s.IsHidden;
            result.Product = CreateFrom(s.Dish);
            // The kitchen goes through its own CreateFrom overload, so a null source kitchen gives
            // a null Kitchen here.
            result.Kitchen = CreateFrom(s.Kitchen);
            result.Deleted = s.Deleted;
            result.EstimatedCookingBeginTime = s.EstimatedCookingBeginTime;
            result.Processing1BeginTime = s.Processing1BeginTime;
            result.Processing2BeginTime = s.Processing2BeginTime;
            result.Processing3BeginTime = s.Processing3BeginTime;
            result.Processing4BeginTime = s.Processing4BeginTime;
            // The source property ProcessingCompletedTime feeds the API property
            // ProcessingCompleteTime; the two names differ by one letter.
            result.ProcessingCompleteTime = s.ProcessingCompletedTime;
            result.ServeTime = s.ServeTime;
            result.ProcessingStatus = s.ProcessingStatus.ToApi();
            // Cooking time is computed only for separate modifiers. For any other modifier
            // GetCookingTime is not called and CookingTime stays null.
            result.CookingTime = s.IsSeparate ? s.GetCookingTime() : null;
            result.IsSeparate = s.IsSeparate;
            // The source BaseOrderItemId is exposed under the API name BaseOrderModifierId.
            result.BaseOrderModifierId = s.BaseOrderItemId;
            result.FoodValue = source.Dish.TryGetFoodValue(size, true).ToApiFoodValue();

            return result;
        }

        /// <summary>
        /// The parameter has no CanBeNull mark, but the method still returns null for null input,
        /// the same as the other overloads. Results are not cached.
        /// </summary>
        [CanBeNull]
        internal IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen.IKitchenOrderZeroAmountModifierData CreateFrom(Brarovo.CashServer.Services.Data.Kitchen.IZeroAmountModifierData source)
        {
            if (source == null) return null;

            var result = new KitchenData.KitchenOrderZeroAmountModifierData
            {
                AmountIndependentOfParentAmount = source.AmountIndependentOfParentAmount,
                Product = CreateFrom(source.Product),
            };
            return result;
        }

        /// <summary>
        /// Copies the begin, end and days-of-week fields one to one, with no check that Begin comes
        /// before End.
        /// </summary>
        [CanBeNull]
        internal IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen.ITimePeakInterval CreateFrom([CanBeNull] Brarovo.CashServer.Services.ITimePeakInterval source)
        {
            if (source == null) return null;

            var timePeakInterval = new KitchenData.TimePeakInterval
            {
                Begin = source.Begin,
                End = source.End,
                DaysOfWeek = source.DaysOfWeek
            };
            return timePeakInterval;
        }

        /// <summary>
        /// Copies the restaurant-wide kitchen settings. The two enum-like fields go through
        /// extension converters, and the time-peak intervals are projected one by one. Settings are
        /// not cached, so each call returns a new object.
        /// </summary>
        [CanBeNull]
        internal IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen.IRestaurantKitchenSettings CreateFrom([CanBeNull] Brarovo.CashServer.Services.Data.IRestaurantKitchenSettings source)
        {
            if (source == null) return null;

            var result = new KitchenData.RestaurantKitchenSettings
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
                    BeforeTimePeakModeChangeInterval = source.BeforeTimePeakModeChangeInterval
                };
            return result;
        }

        #endregion

        #region Orders

        /// <summary>
        /// Modifiers of a preliminary order have no Id and are not cached; only the enclosing
        /// preliminary order is cached.
        /// </summary>
        [CanBeNull]
        internal IxteMexApiV10Preview1::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrderModifierItem CreateFrom([CanBeNull] Brarovo.CashServer.Services.Data.PreliminaryOrders.PreliminaryOrderModifierItem source)
        {
            if (source == null) return null;

            var result = new PreliminaryOrders.PreliminaryOrderModifierItem
                {
                    Dish = CreateFrom(source.Dish),
                    Amount = source.Amount,
                    IsChildModifier = source.IsChildModifier,
                };
            return result;
        }

        [CanBeNull]
        internal IxteMexApiV10Preview1::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrderProductItem CreateFrom([CanBeNull] Brarovo.CashServer.Services.Data.PreliminaryOrders.PreliminaryOrderProductItem source)
        {
            if (source == null) return null;

            var result = new PreliminaryOrders.PreliminaryOrderProductItem
                {
                    Dish = CreateFrom(source.Dish),
                    Amount = source.Amount,
                    ProductSize = CreateFrom(source.ProductSize),
                    Modifiers = source.Modifiers.Select(CreateFrom).ToList(),
                };
            return result;
        }

        /// <summary>
        /// The preliminary order is cached by Id. Its product items are built fresh each time the
        /// order is first projected.
        /// </summary>
        [CanBeNull]
        internal IxteMexApiV10Preview1::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder CreateFrom([CanBeNull] Brarovo.CashServer.Services.Data.PreliminaryOrders.IPreliminaryOrder source)
        {
            if (source == null) return null;

            Api.Data.Entity cacheValue;
            if (cache.TryGetValue(source.Id, out cacheValue)) return (IxteMexApiV10Preview1::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder)cacheValue;

            var s = source;
            var result = new PreliminaryOrders.PreliminaryOrder(s.Id);
            cache.Add(result.Id, result);

            result.CreateTime = s.CreateTime;
            result.Number = s.Number;
            result.OriginName = s.OriginName;
            // The method group binds to the PreliminaryOrderProductItem overload, which in turn
            // projects each product's dish, size and modifiers.
            result.Products = s.Products.Select(CreateFrom).ToList();

            return result;
        }

        #endregion

        #region Product stocks

        /// <summary>
        /// A batch is a plain value pair of cooking time and amount, copied as is.
        /// </summary>
        [CanBeNull]
        internal IxteMexApiV10Preview1::IxteMex.Api.Data.ProductStocks.IProductBatch CreateFrom([CanBeNull] Brarovo.CashServer.Services.Data.ProductStocks.ProductBatch source)
        {
            if (source == null) return null;

            var result = new ProductStocks.ProductBatch
            {
                CookingTime = source.CookingTime,
                Amount = source.Amount
            };
            return result;
        }

        /// <summary>
        /// Builds one product's stock entry from its product, its batches and a derived debt
        /// figure.
        /// </summary>
        [CanBeNull]
        internal IxteMexApiV10Preview1::IxteMex.Api.Data.ProductStocks.IProductStock CreateFrom([CanBeNull] Brarovo.CashServer.Services.Data.ProductStocks.ProductStock source)
        {
            if (source == null) return null;

            var result = new ProductStocks.ProductStock
            {
                Product = CreateFrom(source.Product),
                Batches = source.Batches.Select(CreateFrom).ToList(),
                CookDebt = source.GetTotalUndistributedAmount()
            };
            return result;
        }

        /// <summary>
        /// The stocks list is cached under the container's Id. The stocks themselves come from the
        /// container's nested ProductStocks.Stocks collection.
        /// </summary>
        [CanBeNull]
        internal IxteMexApiV10Preview1::IxteMex.Api.Data.ProductStocks.IProductStocksList CreateFrom([CanBeNull] Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer source)
        {
            if (source == null) return null;

            Api.Data.Entity cacheValue;
            if (cache.TryGetValue(source.Id, out cacheValue)) return (IxteMexApiV10Preview1::IxteMex.Api.Data.ProductStocks.IProductStocksList)cacheValue;

            var s = source;
            var result = new ProductStocks.ProductStocksList(s.Id);
            cache.Add(result.Id, result);

            // Each stock goes through the ProductStock overload, which is not cached, so a second
            // container with the same stocks gets its own stock objects.
            result.Stocks = s.ProductStocks.Stocks.Select(CreateFrom).ToList();

            return result;
        }

        #endregion

        #region Brd

        /// <summary>
        /// Cancel causes are cached by Id, so every projected delivery that refers to the same
        /// cause shares one instance.
        /// </summary>
        [CanBeNull]
        internal IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IDeliveryCancelCause CreateFrom([CanBeNull] Brarovo.CashServer.Services.Data.IDeliveryCancelCause source)
        {
            if (source == null) return null;

            Api.Data.Entity cacheValue;
            if (cache.TryGetValue(source.Id, out cacheValue)) return (IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IDeliveryCancelCause)cacheValue;

            var s = source;
            var result = new Brd.DeliveryCancelCause(s.Id);
            cache.Add(result.Id, result);

            result.Name = s.Name;

            return result;
        }

        /// <summary>
        /// Projects a reservation. The customer is passed in by the caller and not read from the
        /// reserve, so the same reserve cached earlier keeps whichever client it was first
        /// projected with.
        /// </summary>
        [CanBeNull]
        internal IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IReserve CreateFrom([CanBeNull] Brarovo.CashServer.Services.Data.IReserveEntity source, [CanBeNull] Brarovo.CashServer.Services.Data.ICustomerEntity customer)
        {
            if (source == null) return null;

            Api.Data.Entity cacheValue;
            if (cache.TryGetValue(source.Id, out cacheValue)) return (IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IReserve)cacheValue;

            var s = source;
            var result = new Brd.Reserve(s.Id);
            cache.Add(result.Id, result);

            // TryGetOrder may give no order; the null-safe order overload then leaves Order null,
            // not failing.
            result.Order = CreateFrom(s.TryGetOrder());
            result.Client = CreateFrom(customer);
            result.GuestsComingTime = s.GuestComing;
            result.EstimatedStartTime = s.DateTime;
            result.Comment = s.Comment;
            result.Status = s.Status.ToApiReserveStatus();
            // The cancel reason goes through the ConvertCancelCause extension and not through the
            // cached IDeliveryCancelCause overload above.
            result.CancelReason = s.CancelCause.ConvertCancelCause();
            // A null ReservedTables becomes an empty list, so Tables is never null. ToArray takes
            // a snapshot before projection, and each table goes through the ITable overload.
            result.Tables = (s.ReservedTables?.ToArray() ?? Array.Empty<Brarovo.CashServer.Services.Data.ITable>()).Select(CreateFrom).ToList();
            result.GuestsCount = s.GuestsCount;
            result.Duration = s.Duration;
            result.ShouldRemind = s.ShouldRemind;
            result.IsBanquet = s.IsBanquet;
            result.ExternalId = s.ExternalId;
            result.LastChangedTerminalId = s.LastChangedTerminalId;
            result.ActivityType = s.ActivityType;
            // Revision comes from the source's LocalRevision, the same mapping used for streets.
            result.Revision = s.LocalRevision;

            return result;
        }
        
        [CanBeNull]
        internal IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IRegion CreateFrom([CanBeNull] Brarovo.CashServer.Services.Data.IRegion source)
        {
            if (source == null) return null;

            Api.Data.Entity cacheValue;
            if (cache.TryGetValue(source.Id, out cacheValue)) return (IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IRegion)cacheValue;

            var s = source;
            var result = new Brd.Region(s.Id);
            cache.Add(result.Id, result);

            result.Name = s.Name;

            return result;
        }

        /// <summary>
        /// Cities are cached by Id; IsActive is the negation of the source Deleted flag, so a
        /// deleted city projects as inactive.
        /// </summary>
        [CanBeNull]
        internal IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.ICity CreateFrom([CanBeNull] Brarovo.CashServer.Services.Data.ICity source)
        {
            if (source == null) return null;

            Api.Data.Entity cacheValue;
            if (cache.TryGetValue(source.Id, out cacheValue)) return (IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.ICity)cacheValue;

            var s = source;
            var result = new Brd.City(s.Id);
            cache.Add(result.Id, result);

            result.Name = s.Name;
            result.IsActive = !s.Deleted;

            return result;
        }

        /// <summary>
        /// Streets are cached by Id and carry their city; IsActive is the negation of IsDeleted.
        /// </summary>
        [CanBeNull]
        internal IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IStreet CreateFrom([CanBeNull] Brarovo.CashServer.Services.Data.IStreetEntity source)
        {
            if (source == null) return null;

            Api.Data.Entity cacheValue;
            if (cache.TryGetValue(source.Id, out cacheValue)) return (IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IStreet)cacheValue;

            var s = source;
            var result = new Brd.Street(s.Id);
            cache.Add(result.Id, result);

            result.Name = s.Name;
            result.IsActive = !s.IsDeleted;
            // The city goes through the cached city overload, so all streets of one city share a
            // single ICity object while the cache holds it.
            result.City = CreateFrom(s.City);
            result.ExternalId = s.ExternalId;
            result.Revision = s.LocalRevision;

            return result;
        }

        /// <summary>
        /// Addresses have no Id and are built fresh on each call. Region and street are projected
        /// through their cached overloads, so they may be shared with other addresses.
        /// </summary>
        [CanBeNull]
        internal IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IAddress CreateFrom([CanBeNull] Brarovo.CashServer.Services.Data.Address source)
        {
            if (source == null)
            {
                return null;
            }

            var result = new Brd.Address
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
            return result;
        }

        /// <summary>
        /// The service carries an Id but is not cached, so each call returns a new object, unlike
        /// cities or regions.
        /// </summary>
        [CanBeNull]
        internal IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IExternalCourierService CreateFrom([CanBeNull] Brarovo.CashServer.Services.Data.IExternalCourierService source)
        {
            if (source == null) return null;

            var result = new Brd.ExternalCourierService
            {
                Id = source.Id,
                Name = source.Name,
                DeliveryOfferId = source.DeliveryOfferId,
                ProviderId = source.ProviderId,
                IsActive = source.IsActive,
                Image = source.Image,
                AdditionalInfo = source.AdditionalInfo
            };
            return result;
        }

        [CanBeNull]
        internal IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IExternalCourier CreateFrom([CanBeNull] Brarovo.CashServer.Services.Data.Deliveries.ExternalCourier source)
        {
            if (source == null) return null;

            var result = new Brd.ExternalCourier
            {
                Name = source.Name,
                Phone = source.Phone,
                Comment = source.Comment
            };
            return result;
        }

        /// <summary>
        /// Pairs the service and courier projections; either part can be null on its own when the
        /// source part is null.
        /// </summary>
        [CanBeNull]
        internal IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IExternalCourierServiceData CreateFrom([CanBeNull] Brarovo.CashServer.Services.Data.IExternalCourierServiceData source)
        {
            if (source == null) return null;

            var result = new Brd.ExternalCourierServiceData
            {
                Service = CreateFrom(source.Service),
                Courier = CreateFrom(source.Courier)
            };
            return result;
        }

        /// <summary>
        /// The source Number is exposed as Value; the main-number flag is copied.
        /// </summary>
        [CanBeNull]
        internal IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IPhone CreateFrom([CanBeNull] Brarovo.CashServer.Services.Data.Phone source)
        {
            if (source == null) return null;

            var result = new Brd.Phone
            {
                Value = source.Number,
                IsMain = source.IsMain
            };
            return result;
        }

        [CanBeNull]
        internal IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IEmail CreateFrom([CanBeNull] Brarovo.CashServer.Services.Data.Email source)
        {
            if (source == null) return null;

            var result = new Brd.Email
            {
                Value = source.Value,
                Comment = source.Comment,
                IsMain = source.IsMain
            };
            return result;
        }

        /// <summary>
        /// Copies the counteragent's legal and address fields flat, with no nested projection and
        /// no caching.
        /// </summary>
        [CanBeNull]
        internal IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.ICounteragent CreateFrom([CanBeNull] Brarovo.CashServer.Services.Data.Counteragent source)
        {
            if (source == null) return null;

            var result = new Brd.Counteragent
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
            return result;
        }

        #endregion
    }
}
