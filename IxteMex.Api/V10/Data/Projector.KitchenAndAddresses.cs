/*
 * Converts cash-server domain objects for kitchen orders, preliminary orders, product stocks,
 * reservations, delivery addresses and counteragents into the API's V10 data objects. Every method
 * returns null for a null source. Objects that carry an Id go through the shared cache: a hit
 * returns the earlier instance, while a miss builds the object from the Id, registers it, and only
 * then fills its properties, often by calling other overloads. Objects without that step are built
 * fresh on each call, so equal inputs give distinct instances. Nested members are converted by
 * recursive calls to the matching CreateFrom overload.
 */
using System;
using System.Linq;
using AdvancedRpcLib.Extra.Serialization;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using Brarovo.CashServer.Services.Data.ProductStocks;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Data.Printing;
using IxteMex.Api.V10.Extensions;
using IKitchenOrder = IxteMex.Api.Data.Kitchen.IKitchenOrder;
using IPredefinedCancelCause = IxteMex.Api.Data.IPredefinedCancelCause;
using ITransaction = IxteMex.Api.Data.Payments.ITransaction;
using PaymentTransactionState = IxteMex.Api.Data.Payments.PaymentTransactionState;
using PaymentTransactionStateTransition = IxteMex.Api.Data.Payments.PaymentTransactionStateTransition;
#pragma warning disable 618

namespace IxteMex.Api.V10.Data
{
    using IxteMex.Api.V10.Data.Brd;
    using IxteMex.Api.V10.Data.Kitchen;
    using IxteMex.Api.V10.Data.PreliminaryOrders;
    using IxteMex.Api.V10.Data.ProductStocks;

    internal sealed partial class Projector
    {
        #region Kitchen
        internal IxteMex.Api.Data.Kitchen.IKitchenOrderCompoundItemComponent CreateFrom(IKitchenCompoundItemComponent source, IProductSize size)
        {
            if (source == null)
            {
                return null;
            }
            // The cache is keyed by the source Id and shared across overloads. If this component
            // was already projected, the same instance is returned, so every reference to one
            // component within a projection points at one object.
            if (cache.TryGetValue(source.Id, out var entity))
            {
                return (IxteMex.Api.Data.Kitchen.IKitchenOrderCompoundItemComponent) entity;
            }
            var v = new KitchenOrderCompoundItemComponent(source.Id);
            // Registration happens before any property is filled. If the nested calls below lead
            // back to this same Id, they get this partly built object from the cache rather than
            // recursing again.
            cache.Add(v.Id, v);
            v.Product = CreateFrom(source.Dish);
            v.Amount = source.Amount;
            // A lambda is needed here because the modifier overload also takes the size. The
            // component's size is passed to each modifier, so their food values are computed for
            // the same size.
            v.Modifiers = source.Modifiers.Select(item => CreateFrom(item, size)).ToList();
            v.ZeroAmountModifiersData = source.ZeroAmountModifiersData.Select(CreateFrom).ToList();
            // Food value is resolved for the given size, and the result is converted to the API
            // form. The modifier overload makes the same call but passes true instead of false as
            // the second argument.
            v.FoodValue = source.Dish.TryGetFoodValue(size, false).ToApiFoodValue();
            return v;
        }
        
        internal IxteMex.Api.Data.Kitchen.IKitchenOrderCookingItemComment CreateFrom(IKitchenOrderProductItemComment source)
        {
            // Comments have no Id and skip the cache. Each call yields a new object holding only
            // the text and the deleted flag.
            return source == null
                ? null
                : new KitchenOrderCookingItemComment
                  {
                      Comment = source.Comment, 
                      Deleted = source.Deleted
                  };
        }
        
        internal IxteMex.Api.Data.Kitchen.IKitchenOrderModifierItem CreateFrom(IKitchenOrderModifierItem source, IProductSize size)
        {
            if (source == null)
            {
                return null;
            }
            // Modifiers are cached by Id like components. A modifier reached through several
            // parents is projected once and shared.
            if (cache.TryGetValue(source.Id, out var entity))
            {
                return (IxteMex.Api.Data.Kitchen.IKitchenOrderModifierItem) entity;
            }
            var v = new KitchenOrderModifierItem(source.Id);
            cache.Add(v.Id, v);
            v.Amount = source.Amount;
            v.AmountIndependentOfParentAmount = source.AmountIndependentOfParentAmount;
            v.IsHidden = source.IsHidden;
            v.Product = CreateFrom(source.Dish);
            v.Kitchen = CreateFrom(source.Kitchen);
            v.Deleted = source.Deleted;
            v.EstimatedCookingBeginTime = source.EstimatedCookingBeginTime;
            v.Processing1BeginTime = source.Processing1BeginTime;
            v.Processing2BeginTime = source.Processing2BeginTime;
            v.Processing3BeginTime = source.Processing3BeginTime;
            v.Processing4BeginTime = source.Processing4BeginTime;
            // The source property ProcessingCompletedTime maps onto the API property
            // ProcessingCompleteTime. The names differ by one letter, so take care when editing
            // either side.
            v.ProcessingCompleteTime = source.ProcessingCompletedTime;
            v.ServeTime = source.ServeTime;
            v.ProcessingStatus = source.ProcessingStatus.ToApi();
            // Cooking time is computed only for modifiers cooked separately. For any other
            // modifier it stays null, and GetCookingTime is not called at all.
            v.CookingTime = source.IsSeparate ? source.GetCookingTime() : null;
            v.IsSeparate = source.IsSeparate;
            // The source's BaseOrderItemId is exposed to the API under the name
            // BaseOrderModifierId.
            v.BaseOrderModifierId = source.BaseOrderItemId;
            // Unlike the compound component mapping, this passes true as the second argument to
            // TryGetFoodValue.
            v.FoodValue = source.Dish.TryGetFoodValue(size, true).ToApiFoodValue();
            return v;
        }

        internal IxteMex.Api.Data.Kitchen.IKitchenOrderZeroAmountModifierData CreateFrom(IZeroAmountModifierData source)
        {
            // Zero-amount modifier data is not cached. Only its product goes through a further
            // conversion.
            return source == null
                ? null
                : new KitchenOrderZeroAmountModifierData
                  {
                      AmountIndependentOfParentAmount = source.AmountIndependentOfParentAmount, 
                      Product = CreateFrom(source.Product)
                  };
        }

        internal IxteMex.Api.Data.Kitchen.ITimePeakInterval CreateFrom(Brarovo.CashServer.Services.ITimePeakInterval source)
        {
            // Begin, End and DaysOfWeek are copied unchanged. No check is made here that Begin
            // precedes End.
            return source == null
                ? null
                : new TimePeakInterval
                  {
                      Begin = source.Begin,
                      End = source.End,
                      DaysOfWeek = source.DaysOfWeek
                  };
        }

        internal IxteMex.Api.Data.Kitchen.IRestaurantKitchenSettings CreateFrom(IRestaurantKitchenSettings source)
        {
            // Settings are rebuilt on every call with no caching. The two enum-like settings are
            // converted through their own extension methods, and the rest are copied as they are.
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
                      BeforeTimePeakModeChangeInterval = source.BeforeTimePeakModeChangeInterval
                  };
        }
        #endregion

        #region PreliminaryOrders
        internal IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrderModifierItem CreateFrom(Brarovo.CashServer.Services.Data.PreliminaryOrders.PreliminaryOrderModifierItem source)
        {
            // Preliminary order modifiers have no Id and are built fresh each time.
            // IsChildModifier is copied as is, with no nesting rebuilt here.
            return source == null
                ? null
                : new PreliminaryOrderModifierItem
                  {
                      Dish = CreateFrom(source.Dish),
                      Amount = source.Amount,
                      IsChildModifier = source.IsChildModifier
                  };
        }
        
        /// <summary>
        /// Product items are also uncached. Modifiers are converted one by one through the modifier
        /// overload above, keeping their order.
        /// </summary>
        internal IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrderProductItem CreateFrom(Brarovo.CashServer.Services.Data.PreliminaryOrders.PreliminaryOrderProductItem source)
        {
            return source == null
                ? null
                : new PreliminaryOrderProductItem
                  {
                      Dish = CreateFrom(source.Dish),
                      Amount = source.Amount,
                      ProductSize = CreateFrom(source.ProductSize),
                      Modifiers = source.Modifiers.Select(CreateFrom).ToList()
                  };
        }
        
        internal IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder CreateFrom(Brarovo.CashServer.Services.Data.PreliminaryOrders.IPreliminaryOrder source)
        {
            if (source == null)
            {
                return null;
            }
            // Preliminary orders are cached by Id, so one order reached through several paths is
            // projected once.
            if (cache.TryGetValue(source.Id, out var entity))
            {
                return (IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder) entity;
            }
            var v = new PreliminaryOrder(source.Id);
            cache.Add(v.Id, v);
            v.CreateTime = source.CreateTime;
            v.Number = source.Number;
            v.OriginName = source.OriginName;
            // Products are converted after the order is registered in the cache. The resulting
            // list keeps the source order.
            v.Products = source.Products.Select(CreateFrom).ToList();
            return v;
        }

        internal IxteMex.Api.Data.ProductStocks.IProductBatch CreateFrom(Brarovo.CashServer.Services.Data.ProductStocks.ProductBatch source)
        {
            // A batch copies only its cooking time and amount. No Id is involved, so there is no
            // caching.
            return source == null
                ? null
                : new ProductBatch
                {
                    CookingTime = source.CookingTime, 
                    Amount = source.Amount
                };
        }
        
        internal IxteMex.Api.Data.ProductStocks.IProductStock CreateFrom(Brarovo.CashServer.Services.Data.ProductStocks.ProductStock source)
        {
            return source == null
                ? null
                : new ProductStock
                  {
                      Product = CreateFrom(source.Product),
                      Batches = source.Batches.Select(CreateFrom).ToList(),
                      CookDebt = source.GetTotalUndistributedAmount()
                  };
        }
        
        internal IxteMex.Api.Data.ProductStocks.IProductStocksList CreateFrom(Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer source)
        {
            if (source == null)
            {
                return null;
            }
            // The stocks container is cached by its own Id. The stocks themselves are read one
            // level deeper, through its ProductStocks property.
            if (cache.TryGetValue(source.Id, out var entity))
            {
                return (IxteMex.Api.Data.ProductStocks.IProductStocksList) entity;
            }
            var v = new ProductStocksList(source.Id);
            cache.Add(v.Id, v);
            // Each stock is rebuilt fresh, including its batches. Only the product inside it may
            // come from the cache, depending on that overload.
            v.Stocks = source.ProductStocks.Stocks.Select(CreateFrom).ToList();
            return v;
        }
        #endregion
        
        #region Brd
        internal IxteMex.Api.Data.Brd.IDeliveryCancelCause CreateFrom(Brarovo.CashServer.Services.Data.IDeliveryCancelCause source)
        {
            if (source == null)
            {
                return null;
            }
            // Cancel causes are cached by Id. Reservations and deliveries that share a cause then
            // share one API object.
            if (cache.TryGetValue(source.Id, out var entity))
            {
                return (IxteMex.Api.Data.Brd.IDeliveryCancelCause) entity;
            }
            var v = new DeliveryCancelCause(source.Id);
            cache.Add(v.Id, v);
            v.Name = source.Name;
            return v;
        }
        
        /// <summary>
        /// The client is not read from the reservation. It comes from the separate customer
        /// argument, so a caller passing null gets a reserve with a null Client.
        /// </summary>
        internal IxteMex.Api.Data.Brd.IReserve CreateFrom(IReserveEntity source, ICustomerEntity customer)
        {
            if (source == null)
            {
                return null;
            }
            if (cache.TryGetValue(source.Id, out var entity))
            {
                return (IxteMex.Api.Data.Brd.IReserve) entity;
            }
            var v = new Reserve(source.Id);
            cache.Add(v.Id, v);
            // The reservation's order is looked up through TryGetOrder and converted by another
            // overload. Whatever that lookup yields is passed on directly.
            v.Order = CreateFrom(source.TryGetOrder());
            v.Client = CreateFrom(customer);
            v.GuestsComingTime = source.GuestComing;
            v.EstimatedStartTime = source.DateTime;
            v.Comment = source.Comment;
            v.Status = source.Status.ToApiReserveStatus();
            // The cancel reason goes through ConvertCancelCause rather than the cached
            // cancel-cause overload above.
            v.CancelReason = source.CancelCause.ConvertCancelCause();
            // A null ReservedTables collection is replaced by an empty array. Tables is therefore
            // an empty list rather than null, and each table goes through its own CreateFrom
            // overload.
            v.Tables = (source.ReservedTables?.ToArray() ?? Array.Empty<Brarovo.CashServer.Services.Data.ITable>())
                       .Select(CreateFrom).ToList();
            v.GuestsCount = source.GuestsCount;
            v.Duration = source.Duration;
            v.ShouldRemind = source.ShouldRemind;
            v.IsBanquet = source.IsBanquet;
            v.ExternalId = source.ExternalId;
            v.LastChangedTerminalId = source.LastChangedTerminalId;
            v.ActivityType = source.ActivityType;
            // The API Revision is taken from the source's LocalRevision.
            v.Revision = source.LocalRevision;
            return v;
        }
        
        internal IxteMex.Api.Data.Brd.IRegion CreateFrom(Brarovo.CashServer.Services.Data.IRegion source)
        {
            if (source == null)
            {
                return null;
            }
            // Regions are cached by Id, so addresses in one region refer to the same IRegion
            // instance.
            if (cache.TryGetValue(source.Id, out var entity))
            {
                return (IxteMex.Api.Data.Brd.IRegion) entity;
            }
            var v = new Region(source.Id);
            cache.Add(v.Id, v);
            v.Name = source.Name;
            return v;
        }
        
        internal IxteMex.Api.Data.Brd.ICity CreateFrom(Brarovo.CashServer.Services.Data.ICity source)
        {
            if (source == null)
            {
                return null;
            }
            if (cache.TryGetValue(source.Id, out var entity))
            {
                return (IxteMex.Api.Data.Brd.ICity) entity;
            }
            var v = new City(source.Id);
            cache.Add(v.Id, v);
            v.Name = source.Name;
            // The API exposes activity, not deletion, so the flag is inverted. A deleted city
            // gives IsActive false.
            v.IsActive = !source.Deleted;
            return v;
        }
        
        internal IxteMex.Api.Data.Brd.IStreet CreateFrom(IStreetEntity source)
        {
            if (source == null)
            {
                return null;
            }
            if (cache.TryGetValue(source.Id, out var entity))
            {
                return (IxteMex.Api.Data.Brd.IStreet) entity;
            }
            var v = new Street(source.Id);
            cache.Add(v.Id, v);
            v.Name = source.Name;
            // The same inversion applies to streets, but the source flag here is named IsDeleted
            // rather than Deleted.
            v.IsActive = !source.IsDeleted;
            // The city goes through the cached city overload. All streets of one city within a
            // projection therefore share a single ICity object.
            v.City = CreateFrom(source.City);
            v.ExternalId = source.ExternalId;
            v.Revision = source.LocalRevision;
            return v;
        }
        
        internal IxteMex.Api.Data.Brd.IAddress CreateFrom(Brarovo.CashServer.Services.Data.Address source)
        {
            // An address has no Id and is rebuilt on every call. Its region and street still come
            // from the cache, so two address objects can share those instances.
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
                      Distance = source.Distance
                  };
        }
        
        internal IxteMex.Api.Data.Brd.IExternalCourierService CreateFrom(Brarovo.CashServer.Services.Data.IExternalCourierService source)
        {
            // The service has an Id but is still built fresh each time. Two projections of one
            // service give two distinct objects with equal Id.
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
                      AdditionalInfo = source.AdditionalInfo
                  };
        }
        
        internal IxteMex.Api.Data.Brd.IExternalCourier CreateFrom(Brarovo.CashServer.Services.Data.Deliveries.ExternalCourier source)
        {
            return source == null
                ? null
                : new ExternalCourier
                  {
                      Name = source.Name, 
                      Phone = source.Phone, 
                      Comment = source.Comment
                  };
        }
        
        internal IxteMex.Api.Data.Brd.IExternalCourierServiceData CreateFrom(Brarovo.CashServer.Services.Data.IExternalCourierServiceData source)
        {
            // Both parts are converted independently. A null service or courier gives a null
            // member while the wrapper object itself is still created.
            return source == null
                ? null
                : new ExternalCourierServiceData
                  {
                      Service = CreateFrom(source.Service), 
                      Courier = CreateFrom(source.Courier)
                  };
        }
        
        internal IxteMex.Api.Data.Brd.IPhone CreateFrom(Brarovo.CashServer.Services.Data.Phone source)
        {
            // The phone's Number is exposed to the API as Value.
            return source == null
                ? null
                : new Phone
                  {
                      Value = source.Number, 
                      IsMain = source.IsMain
                  };
        }
        
        internal IxteMex.Api.Data.Brd.IEmail CreateFrom(Brarovo.CashServer.Services.Data.Email source)
        {
            return source == null
                ? null
                : new Email
                  {
                      Value = source.Value, 
                      Comment = source.Comment, 
                      IsMain = source.IsMain
                  };
        }
        #endregion
        
        #region Counteragent
        internal IxteMex.Api.Data.Brd.ICounteragent CreateFrom(Brarovo.CashServer.Services.Data.Counteragent source)
        {
            // Every counteragent field is a direct copy with no conversion or caching. The fully
            // qualified type name picks the V10 Brd Counteragent class.
            return source == null
                ? null
                : new IxteMex.Api.V10.Data.Brd.Counteragent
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
                      FinanciallyResponsiblePerson = source.FinanciallyResponsiblePerson
                  };
        }
        #endregion
    }
}
