/*
 * Converts cash-server domain objects (kitchen modifier items, preliminary orders, product stocks,
 * reservations, streets, addresses, clients, payment types and others) into the API's V9Preview2
 * data objects. Every CreateFrom overload here returns null for null input and builds nested
 * values by calling other overloads. Objects with an Id go through the shared cache keyed by that
 * Id, so any later request for the same Id returns the first instance built. Each cached object is
 * added right after construction and before its fields are filled, so a reference chain that comes
 * back to the same Id gets the partly built object instead of recursing again. Value-like objects
 * such as addresses, phones, emails, batches and courier data are created fresh on each call.
 */
using System;
using System.Linq;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using IxteMex.Api.Data;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.PreliminaryOrders;
using IxteMex.Api.Data.ProductStocks;
using IxteMex.Api.V9Preview2.Extensions;
using Counteragent = Brarovo.CashServer.Services.Data.Counteragent;
using ExternalCourier = Brarovo.CashServer.Services.Data.Deliveries.ExternalCourier;
using KitchenOrderModifierItem = IxteMex.Api.V9Preview2.Data.Kitchen.KitchenOrderModifierItem;
using KitchenOrderZeroAmountModifierData = IxteMex.Api.V9Preview2.Data.Kitchen.KitchenOrderZeroAmountModifierData;
using PreliminaryOrder = IxteMex.Api.V9Preview2.Data.PreliminaryOrders.PreliminaryOrder;
using PreliminaryOrderModifierItem = IxteMex.Api.V9Preview2.Data.PreliminaryOrders.PreliminaryOrderModifierItem;
using PreliminaryOrderProductItem = IxteMex.Api.V9Preview2.Data.PreliminaryOrders.PreliminaryOrderProductItem;
using ProductStocksList = IxteMex.Api.V9Preview2.Data.ProductStocks.ProductStocksList;
using Reserve = IxteMex.Api.V9Preview2.Data.Brd.Reserve;
using DeliveryCancelCause = IxteMex.Api.V9Preview2.Data.Brd.DeliveryCancelCause;
using Region = IxteMex.Api.V9Preview2.Data.Brd.Region;
using City = IxteMex.Api.V9Preview2.Data.Brd.City;
using Street = IxteMex.Api.V9Preview2.Data.Brd.Street;
using ExternalCourierService = IxteMex.Api.V9Preview2.Data.Brd.ExternalCourierService;
using ExternalCourierServiceData = IxteMex.Api.V9Preview2.Data.Brd.ExternalCourierServiceData;
using Phone = IxteMex.Api.V9Preview2.Data.Brd.Phone;
using Email = IxteMex.Api.V9Preview2.Data.Brd.Email;
using ApiCounteragent = IxteMex.Api.V9Preview2.Data.Brd.Counteragent;
using Client = IxteMex.Api.V9Preview2.Data.Brd.Client;
using MarketingSource = IxteMex.Api.V9Preview2.Data.Brd.MarketingSource;

namespace IxteMex.Api.V9Preview2.Data {
    internal sealed partial class Projector {
        #region CookingTimes

        //Kitchen
        internal IKitchenOrderModifierItem CreateFrom(CashServer.Services.Data.Kitchen.IKitchenOrderModifierItem source, CashServer.Services.Data.IProductSize size) {
            // Null input maps to null, so callers can pass optional links straight through.
            if (source == null)
                return null;
            // The cast requires that any cached entity with this Id is a KitchenOrderModifierItem,
            // so Ids must not collide across the types that share the cache.
            if (cache.TryGetValue(source.Id, out Entity e))
                return (KitchenOrderModifierItem)e;
            var result = new KitchenOrderModifierItem(source.Id);
            // Registering before the fields are set lets nested CreateFrom calls that reach this
            // Id again return this instance. It also keeps Add from meeting a duplicate key,
            // because the lookup above has just missed.
            cache.Add(result.Id, result);
            result.Amount = source.Amount;
            result.AmountIndependentOfParentAmount = source.AmountIndependentOfParentAmount;
            result.IsHidden = source.IsHidden;
            result.Product = CreateFrom(source.Dish);
            result.Kitchen = CreateFrom(source.Kitchen);
            result.Deleted = source.Deleted;
            result.EstimatedCookingBeginTime = source.EstimatedCookingBeginTime;
            result.Processing1BeginTime = source.Processing1BeginTime;
            result.Processing2BeginTime = source.Processing2BeginTime;
            result.Processing3BeginTime = source.Processing3BeginTime;
            result.Processing4BeginTime = source.Processing4BeginTime;
            result.ProcessingCompleteTime = source.ProcessingCompletedTime;
            result.ServeTime = source.ServeTime;
            result.ProcessingStatus = source.ProcessingStatus.ToApi();
            // Only separate modifiers get a computed cooking time; any other modifier reports
            // null.
            result.CookingTime = source.IsSeparate ? source.GetCookingTime() : null;
            result.IsSeparate = source.IsSeparate;
            result.BaseOrderModifierId = source.BaseOrderItemId;
            // Food value is computed for the size the caller passes. Because a cache hit returns
            // early, projecting the same modifier Id again with a different size still yields the
            // food value from the first call.
            result.FoodValue = source.Dish.TryGetFoodValue(size, true).ToApiFoodValue();
            return result;
        }

        /// <summary>
        /// Not cached: each call builds a new data object even for the same source.
        /// </summary>
        internal IKitchenOrderZeroAmountModifierData CreateFrom(Brarovo.CashServer.Services.Data.Kitchen.IZeroAmountModifierData source) {
            if (source == null)
                return null;
            var result = new KitchenOrderZeroAmountModifierData {
                AmountIndependentOfParentAmount = source.AmountIndependentOfParentAmount,
                Product = CreateFrom(source.Product)
            };
            return result;
        }


        #endregion

        #region PreliminaryOrder

        /// <summary>
        /// Not cached, so equal source items project to distinct API objects.
        /// </summary>
        internal IPreliminaryOrderModifierItem CreateFrom(CashServer.Services.Data.PreliminaryOrders.PreliminaryOrderModifierItem source) {
            if (source == null)
                return null;
            var result = new PreliminaryOrderModifierItem {
                Dish = CreateFrom(source.Dish),
                Amount = source.Amount,
                IsChildModifier = source.IsChildModifier
            };
            return result;
        }

        /// <summary>
        /// Modifiers are projected through the modifier-item overload and copied into a new list
        /// immediately with ToList, so later changes to the source collection are not reflected.
        /// </summary>
        internal IPreliminaryOrderProductItem CreateFrom(CashServer.Services.Data.PreliminaryOrders.PreliminaryOrderProductItem source) {
            if (source == null)
                return null;
            var result = new PreliminaryOrderProductItem {
                Dish = CreateFrom(source.Dish),
                Amount = source.Amount,
                ProductSize = CreateFrom(source.ProductSize),
                Modifiers = source.Modifiers.Select(item => CreateFrom(item)).ToList()
            };
            return result;
        }

        /// <summary>
        /// Cached by order Id, so one preliminary order referenced from several places maps to a
        /// single API object.
        /// </summary>
        internal IPreliminaryOrder CreateFrom(CashServer.Services.Data.PreliminaryOrders.IPreliminaryOrder source) {
            if (source == null)
                return null;
            if (cache.TryGetValue(source.Id, out Entity e))
                return (PreliminaryOrder)e;
            var result = new PreliminaryOrder(source.Id);
            // Added before Products is filled, so product projection that returns to this order
            // finds the cached instance.
            cache.Add(result.Id, result);
            result.CreateTime = source.CreateTime;
            result.Number = source.Number;
            result.OriginName = source.OriginName;
            result.Products = source.Products.Select(item => CreateFrom(item)).ToList();
            return result;
        }

        #endregion

        #region ProductStocks

        /// <summary>
        /// A plain value copy with no cache, because batches have no Id here.
        /// </summary>
        internal IProductBatch CreateFrom(CashServer.Services.Data.ProductStocks.ProductBatch source) {
            if (source == null)
                return null;
            var result = new IxteMex.Api.V9Preview2.Data.ProductStocks.ProductBatch {
                CookingTime = source.CookingTime,
                Amount = source.Amount
            };
            return result;
        }

        internal IProductStock CreateFrom(CashServer.Services.Data.ProductStocks.ProductStock source) {
            if (source == null)
                return null;
            // CookDebt is derived from the source's total undistributed amount, not copied from a
            // stored field.
            var result = new IxteMex.Api.V9Preview2.Data.ProductStocks.ProductStock {
                Product = CreateFrom(source.Product),
                Batches = source.Batches.Select(item => CreateFrom(item)).ToList(),
                CookDebt = source.GetTotalUndistributedAmount()
            };
            return result;
        }

        /// <summary>
        /// The list is cached under the container's Id, while its stocks are read from the
        /// container's ProductStocks.Stocks collection.
        /// </summary>
        internal IProductStocksList CreateFrom(CashServer.Services.Data.ProductStocks.IProductStocksContainer source) {
            if (source == null)
                return null;
            if (cache.TryGetValue(source.Id, out Entity e))
                return (ProductStocksList)e;
            var result = new IxteMex.Api.V9Preview2.Data.ProductStocks.ProductStocksList(source.Id);
            cache.Add(result.Id, result);
            result.Stocks = source.ProductStocks.Stocks.Select(item => CreateFrom(item)).ToList();
            return result;
        }

        #endregion

        /// <summary>
        /// Only the name is carried over; repeated requests for one Id share the cached instance.
        /// </summary>
        internal IDeliveryCancelCause CreateFrom(CashServer.Services.Data.IDeliveryCancelCause source) {
            if (source == null)
                return null;
            if (cache.TryGetValue(source.Id, out Entity e))
                return (DeliveryCancelCause)e;
            var result = new DeliveryCancelCause(source.Id);
            cache.Add(result.Id, result);
            result.Name = source.Name;
            return result;
        }

        /// <summary>
        /// The customer is supplied by the caller rather than read from the reserve, and it is
        /// projected through the cached client overload.
        /// </summary>
        internal IReserve CreateFrom(CashServer.Services.Data.IReserveEntity source, CashServer.Services.Data.ICustomerEntity customer) {
            if (source == null)
                return null;
            // A cache hit returns the earlier reserve unchanged, even if a different customer
            // argument is passed this time.
            if (cache.TryGetValue(source.Id, out Entity a))
                return (Reserve)a;
            var result = new Reserve(source.Id);
            cache.Add(result.Id, result);
            // The linked order comes from TryGetOrder and is handed to the order overload as is.
            result.Order = CreateFrom(source.TryGetOrder());
            result.Client = CreateFrom(customer);
            result.GuestsComingTime = source.GuestComing;
            result.EstimatedStartTime = source.DateTime;
            result.Comment = source.Comment;
            result.Status = source.Status.ToApiReserveStatus();
            result.CancelReason = source.CancelCause.ConvertCancelCause();
            // A null ReservedTables collection becomes an empty array, so Tables is always a list.
            // For example, a reserve with no tables yields Tables with zero entries rather than
            // null.
            result.Tables = (source.ReservedTables?.ToArray() ?? Array.Empty<CashServer.Services.Data.ITable>()).Select(item => CreateFrom(item)).ToList();
            result.GuestsCount = source.GuestsCount;
            result.Duration = source.Duration;
            result.ShouldRemind = source.ShouldRemind;
            result.IsBanquet = source.IsBanquet;
            result.ExternalId = source.ExternalId;
            result.LastChangedTerminalId = source.LastChangedTerminalId;
            result.ActivityType = source.ActivityType;
            // Revision here comes from SyncRevision, whereas streets and clients use
            // LocalRevision.
            result.Revision = source.SyncRevision;

            return result;
        }

        /// <summary>
        /// Regions are cached by Id and expose only their name.
        /// </summary>
        internal IRegion CreateFrom(CashServer.Services.Data.IRegion source) {
            if (source == null) {
                return null;
            }
            if (this.cache.TryGetValue(source.Id, out Entity entity)) {
                return (Region)entity;
            }
            var result = new Region(source.Id);
            this.cache.Add(result.Id, result);
            result.Name = source.Name;
            return result;
        }

        /// <summary>
        /// IsActive is the inverse of the source's Deleted flag, so a deleted city is reported as
        /// inactive.
        /// </summary>
        internal ICity CreateFrom(CashServer.Services.Data.ICity source) {
            if (source == null) {
                return null;
            }
            if (this.cache.TryGetValue(source.Id, out Entity entity)) {
                return (City)entity;
            }
            var result = new City(source.Id);
            this.cache.Add(result.Id, result);
            result.Name = source.Name;
            result.IsActive = !source.Deleted;
            return result;
        }

        /// <summary>
        /// The street's city goes through the city overload, so streets in one city share one
        /// cached City object.
        /// </summary>
        internal IStreet CreateFrom(CashServer.Services.Data.IStreetEntity source) {
            if (source == null) {
                return null;
            }
            if (this.cache.TryGetValue(source.Id, out Entity entity)) {
                return (Street)entity;
            }
            var result = new Street(source.Id);
            this.cache.Add(result.Id, result);
            result.Name = source.Name;
            // IsActive inverts IsDeleted, matching the convention used for cities.
            result.IsActive = !source.IsDeleted;
            result.City = CreateFrom(source.City);
            result.ExternalId = source.ExternalId;
            result.Revision = source.LocalRevision;

            return result;
        }

        /// <summary>
        /// Addresses have no Id and are never cached. The street is resolved through GetStreet and
        /// the region through the cached region overload.
        /// </summary>
        internal IAddress CreateFrom(CashServer.Services.Data.Address source) {
            if (source == null) {
                return null;
            }
            return new IxteMex.Api.V9Preview2.Data.Brd.Address {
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
                AdditionalInfo = source.AdditionalInfo
            };
        }

        /// <summary>
        /// Service data is copied into a new object on each call.
        /// </summary>
        internal IExternalCourierService CreateFrom(CashServer.Services.Data.IExternalCourierService source) {
            if (source == null) {
                return null;
            }
            return new ExternalCourierService {
                Id = source.Id,
                Name = source.Name
            };
        }

        /// <summary>
        /// Takes the cash-server courier type named in the using alias and copies its name, phone
        /// and comment.
        /// </summary>
        internal IExternalCourier CreateFrom(ExternalCourier source) {
            if (source == null) {
                return null;
            }
            return new IxteMex.Api.V9Preview2.Data.Brd.ExternalCourier {
                Name = source.Name,
                Phone = source.Phone,
                Comment = source.Comment
            };
        }

        /// <summary>
        /// Combines the service and courier projections; either may be null when its source part is
        /// null.
        /// </summary>
        internal IExternalCourierServiceData CreateFrom(CashServer.Services.Data.IExternalCourierServiceData source) {
            if (source == null) {
                return null;
            }
            return new ExternalCourierServiceData {
                Service = CreateFrom(source.Service),
                Courier = CreateFrom(source.Courier)
            };
        }

        /// <summary>
        /// The source's Number becomes the API's Value.
        /// </summary>
        internal IPhone CreateFrom(CashServer.Services.Data.Phone source) {
            if (source == null) {
                return null;
            }
            return new Phone {
                Value = source.Number,
                IsMain = source.IsMain
            };
        }

        /// <summary>
        /// Value, comment and main flag are copied one to one.
        /// </summary>
        internal IEmail CreateFrom(CashServer.Services.Data.Email source) {
            if (source == null) {
                return null;
            }
            return new Email {
                Value = source.Value,
                Comment = source.Comment,
                IsMain = source.IsMain
            };
        }

        /// <summary>
        /// Counteragents are not cached, so each call, even for the same source, returns a new
        /// object.
        /// </summary>
        internal ICounteragent CreateFrom(Counteragent source) {
            if (source == null) {
                return null;
            }
            return new ApiCounteragent {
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
                PublicOrganizationTenderCode = source.PublicOrganizationTenderCode
            };
        }

        /// <summary>
        /// Clients are cached by Id, so the same customer reached through reserves and other links
        /// maps to one Client object.
        /// </summary>
        internal IClient CreateFrom(CashServer.Services.Data.ICustomerEntity source) {
            if (source == null) {
                return null;
            }
            if (this.cache.TryGetValue(source.Id, out Entity entity)) {
                return (Client)entity;
            }
            var result = new Client(source.Id);
            this.cache.Add(result.Id, result);
            result.Name = source.Name;
            result.Surname = source.Surname;
            result.Nick = source.Nick;
            result.Comment = source.Comment;
            result.CardNumber = source.CardNumber;
            result.InBlacklist = source.InBlackList;
            result.BlacklistReason = source.BlackListReason;
            // Addresses and MainAddressIndex are both computed from source.Addresses, so the index
            // points into the projected list as long as that collection keeps its order.
            result.Addresses = source.Addresses.Select(item => CreateFrom(item)).ToList();
            // If no address is marked main, IndexOf gives -1 and the index becomes null; otherwise
            // it is that position. For example, addresses [home, work] with only work marked main
            // give index 1.
            result.MainAddressIndex = source.Addresses.IndexOf(a => a.IsMain) == -1 ? (int?)null : source.Addresses.IndexOf(a => a.IsMain);
            result.Phones = source.Phones.Select(item => CreateFrom(item)).ToList();
            result.Emails = source.Emails.Select(item => CreateFrom(item)).ToList();
            result.MarketingSource = CreateFrom(source.MarketingSource);
            result.BraratroBizId = source.BraratroBizId;
            result.DateCreated = source.DateCreated;
            // LinkedCounteragent and Counteragent below both use the uncached counteragent
            // overload, so each gets its own instance.
            result.LinkedCounteragent = CreateFrom(source.LinkedCounteragent);
            result.Revision = source.LocalRevision;
            result.BirthDate = source.BirthDate;
            result.LastOrderDate = source.LastOrderDate;
            // Gender is converted to the API's enum through the ToApiGender extension.
            result.Gender = source.Gender.ToApiGender();
            result.PersonalDataConsent = source.PersonalDataConsent;
            result.ReceivesOrderStatusNotifications = source.ReceivesOrderStatusNotifications;
            result.ReceivesLoyaltySystemNotifications = source.ReceivesLoyaltySystemNotifications;
            result.ReceivesPromotionalNotifications = source.ReceivesPromotionalNotifications;
            result.ConsentDateTo = source.ConsentDateTo;
            result.ConsentDateFrom = source.ConsentDateFrom;
            result.ProcessingDateFrom = source.ProcessingDateFrom;
            result.ProcessingDateTo = source.ProcessingDateTo;
            result.Counteragent = CreateFrom(source.Counteragent);

            return result;
        }

        /// <summary>
        /// Marketing sources are cached by Id and expose only their name.
        /// </summary>
        internal IMarketingSource CreateFrom(CashServer.Services.Data.IMarketingSource source) {
            if (source == null) {
                return null;
            }
            if (this.cache.TryGetValue(source.Id, out Entity entity)) {
                return (MarketingSource)entity;
            }
            var result = new MarketingSource(source.Id);
            this.cache.Add(result.Id, result);
            result.Name = source.Name;
            return result;
        }

        /// <summary>
        /// Survey items are cached by Id. Their type is mapped to the API enum and the question
        /// text is copied.
        /// </summary>
        internal ISurveyItem CreateFrom(CashServer.Services.Data.Survey.ISurveyItem source) {
            if (source == null) {
                return null;
            }
            if (this.cache.TryGetValue(source.Id, out Entity entity)) {
                return (IxteMex.Api.V9Preview2.Data.Brd.SurveyItem)entity;
            }
            var result = new IxteMex.Api.V9Preview2.Data.Brd.SurveyItem(source.Id);
            this.cache.Add(result.Id, result);
            result.Type = source.Type.ToApiSurveyType();
            result.Question = source.Question;
            return result;
        }

        /// <summary>
        /// Payment types are cached by Id, so every reference to one type shares a single projected
        /// object.
        /// </summary>
        internal IxteMex.Api.Data.Payments.IPaymentType CreateFrom(CashServer.Services.Data.IPaymentType source) {
            if (source == null) {
                return null;
            }
            if (this.cache.TryGetValue(source.Id, out Entity e)) {
                return (IxteMex.Api.V9Preview2.Data.Payments.PaymentType)e;
            }
            var result = new IxteMex.Api.V9Preview2.Data.Payments.PaymentType(source.Id);
            this.cache.Add(result.Id, result);
            result.Name = source.Name;
            result.IsCombinable = source.Combinable;
            result.PrintCheque = source.PrintCheque;
            result.ProcessAsDiscount = source.ProcessAsDiscount;
            result.FiscalizeAsDiscount = source.FiscalizeAsDiscount;
            result.Kind = source.GetPaymentTypeKind();
            // Whether the type is enabled is not stored on the source. It is asked from the
            // payment service when the type is first projected, and later cache hits keep that
            // answer.
            result.IsEnabled = Services.Payment.IsEnabled(source, false);
            result.IsHidden = source.HideInFront;
            result.CanDisplayChange = source.CanDisplayChange;
            // The linked discount is projected through another overload and can be null when the
            // payment type has no discount.
            result.DiscountType = CreateFrom(source.Discount);
            result.CanBeExternalProcessed = source.CanBeExternalProcessed();
            // Reads the flag from BaseType, so the source's BaseType must be set.
            result.OpenCashDrawerOnPay = source.BaseType.OpenCashDrawerOnPay;
            return result;
        }
    }
}
