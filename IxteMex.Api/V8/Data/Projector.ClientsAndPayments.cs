/*
 * Converts cash-server domain objects into the V8 API objects: preliminary orders, product stocks,
 * reserves, addresses, clients, payments, donation types and tax categories. Every CreateFrom
 * overload returns null for null input. Conversions of entities with an Id first look in the
 * shared cache. On a miss they register the new object in the cache before filling its properties,
 * so a nested conversion that reaches the same Id again gets that same instance instead of
 * building another. Value-like objects such as addresses, phones, emails, batches and couriers
 * skip the cache and are built anew on each call.
 */
extern alias IxteMexApiV8;
using Entity = IxteMex.Api.Data.Entity;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using Brarovo.CashServer.Services.Data.ProductStocks;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Api.Data;
using IxteMexApiV8::IxteMex.Api.Data.Brd;
using IxteMexApiV8::IxteMex.Api.Data.ProductStocks;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMex.Api.V8.Extensions;
using IAddress = IxteMexApiV8::IxteMex.Api.Data.Brd.IAddress;
using ICity = IxteMexApiV8::IxteMex.Api.Data.Brd.ICity;
using IDeliveryCancelCause = IxteMexApiV8::IxteMex.Api.Data.Brd.IDeliveryCancelCause;
using IExternalCourierService = IxteMexApiV8::IxteMex.Api.Data.Brd.IExternalCourierService;
using IExternalCourierServiceData = IxteMexApiV8::IxteMex.Api.Data.Brd.IExternalCourierServiceData;
using IMarketingSource = IxteMexApiV8::IxteMex.Api.Data.Brd.IMarketingSource;
using IRegion = IxteMexApiV8::IxteMex.Api.Data.Brd.IRegion;
using IReserve = IxteMexApiV8::IxteMex.Api.Data.Brd.IReserve;
using IStreet = IxteMexApiV8::IxteMex.Api.Data.Brd.IStreet;

namespace IxteMex.Api.V8.Data {
    internal sealed partial class Projector {
        /// <summary>
        /// A preliminary product item has no Id, so it is not cached and each call yields a new
        /// object. Its dish and size go through their own overloads. The explicit type arguments on
        /// Select fix the element type of the modifier list to the API modifier interface.
        /// </summary>
        internal IxteMexApiV8::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrderProductItem CreateFrom(PreliminaryOrderProductItem source) {
            if (source == null) {
                return null;
            }
            return new PreliminaryOrders.PreliminaryOrderProductItem {
                Dish = CreateFrom(source.Dish),
                Amount = source.Amount,
                ProductSize = CreateFrom(source.ProductSize),
                Modifiers = source.Modifiers.Select<PreliminaryOrderModifierItem, IxteMexApiV8::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrderModifierItem>(item => CreateFrom(item)).ToList()
            };
        }
        internal IxteMexApiV8::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder CreateFrom(IPreliminaryOrder source) {
            if (source == null) {
                return null;
            }
            // On a hit the cached object is returned as is and the source is not read again. The
            // cast relies on each Id in the shared cache belonging to one kind of entity.
            if (cache.TryGetValue(source.Id, out Entity entity)) {
                return (IxteMexApiV8::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder)entity;
            }
            PreliminaryOrders.PreliminaryOrder result = new PreliminaryOrders.PreliminaryOrder(source.Id);
            // The order is registered before its products are converted, so anything reached
            // during that conversion that points back to this Id finds the half-built instance in
            // the cache.
            cache.Add(result.Id, result);
            result.CreateTime = source.CreateTime;
            result.Number = source.Number;
            result.OriginName = source.OriginName;
            result.Products = source.Products.Select(item => CreateFrom(item)).ToList();
            return result;
        }
        /// <summary>
        /// A batch carries no Id and is not cached. Only its cooking time and amount are copied.
        /// </summary>
        internal IProductBatch CreateFrom(ProductBatch source) {
            if (source == null) {
                return null;
            }
            return new V8.Data.ProductStocks.ProductBatch {
                CookingTime = source.CookingTime,
                Amount = source.Amount
            };
        }
        /// <summary>
        /// CookDebt is not a stored field of the stock. It is computed from the source by
        /// GetTotalUndistributedAmount at conversion time.
        /// </summary>
        internal IProductStock CreateFrom(ProductStock source) {
            if (source == null) {
                return null;
            }
            return new V8.Data.ProductStocks.ProductStock {
                Product = CreateFrom(source.Product),
                Batches = source.Batches.Select(item => CreateFrom(item)).ToList(),
                CookDebt = source.GetTotalUndistributedAmount()
            };
        }
        /// <summary>
        /// The list takes the container's Id as its identity, while the stock entries themselves
        /// are read through source.ProductStocks.Stocks. Each entry is converted uncached.
        /// </summary>
        internal IProductStocksList CreateFrom(IProductStocksContainer source) {
            if (source == null) {
                return null;
            }
            if (cache.TryGetValue(source.Id, out Entity entity)) {
                return (IProductStocksList)entity;
            }
            V8.Data.ProductStocks.ProductStocksList list = new V8.Data.ProductStocks.ProductStocksList(source.Id);
            cache.Add(list.Id, list);
            list.Stocks =
                source.ProductStocks.Stocks.Select(item => CreateFrom(item)).ToList();
            return list;
        }
        /// <summary>
        /// A cancel cause is cached by Id and carries only its name.
        /// </summary>
        internal IDeliveryCancelCause CreateFrom(Brarovo.CashServer.Services.Data.IDeliveryCancelCause source) {
            if (source == null) {
                return null;
            }
            if (cache.TryGetValue(source.Id, out Entity entity)) {
                return (IDeliveryCancelCause)entity;
            }
            V8.Data.Brd.DeliveryCancelCause instance = new V8.Data.Brd.DeliveryCancelCause(source.Id);
            cache.Add(instance.Id, instance);
            instance.Name = source.Name;
            return instance;
        }
        /// <summary>
        /// The client comes from the separately passed customer rather than from the reserve. On a
        /// cache hit the customer argument is ignored, and the reserve keeps the client from its
        /// first conversion.
        /// </summary>
        internal IReserve CreateFrom(IReserveEntity source, ICustomerEntity customer) {
            if (source == null) {
                return null;
            }
            if (cache.TryGetValue(source.Id, out Entity entity)) {
                return (IReserve)entity;
            }
            V8.Data.Brd.Reserve result = new V8.Data.Brd.Reserve(source.Id);
            cache.Add(result.Id, result);
            // The order is fetched with TryGetOrder and handed to the order conversion, which
            // turns a null source into null.
            result.Order = CreateFrom(source.TryGetOrder());
            result.Client = CreateFrom(customer);
            result.GuestsComingTime = source.GuestComing;
            result.EstimatedStartTime = source.DateTime;
            result.Comment = source.Comment;
            result.Status = source.Status.ToApiReserveStatus();
            result.CancelReason = source.CancelCause.ConvertCancelCause();
            // A null ReservedTables becomes an empty list, so the API reserve never has null
            // Tables. Each table goes through its own conversion.
            result.Tables = (source.ReservedTables?.ToArray()
                             ?? System.Array.Empty<ITable>()).Select(item => CreateFrom(item)).ToList();
            result.GuestsCount = source.GuestsCount;
            result.Duration = source.Duration;
            result.ShouldRemind = source.ShouldRemind;
            result.IsBanquet = source.IsBanquet;
            result.ExternalId = source.ExternalId;
            result.LastChangedTerminalId = source.LastChangedTerminalId;
            result.ActivityType = source.ActivityType;
            // Reserves take their revision from SyncRevision. Streets and clients in this file use
            // LocalRevision instead.
            result.Revision = source.SyncRevision;
            return result;
        }
        /// <summary>
        /// A region is cached by Id and carries only its name.
        /// </summary>
        internal IRegion CreateFrom(Brarovo.CashServer.Services.Data.IRegion source) {
            if (source == null) {
                return null;
            }
            if (cache.TryGetValue(source.Id, out Entity entity)) {
                return (IRegion)entity;
            }
            Brd.Region region = new Brd.Region(source.Id);
            cache.Add(region.Id, region);
            region.Name = source.Name;
            return region;
        }
        internal ICity CreateFrom(Brarovo.CashServer.Services.Data.ICity source) {
            if (source == null) {
                return null;
            }
            if (cache.TryGetValue(source.Id, out Entity entity)) {
                return (ICity)entity;
            }
            Brd.City instance = new Brd.City(source.Id);
            cache.Add(instance.Id, instance);
            instance.Name = source.Name;
            // The activity flag is the inverse of the source's Deleted flag. A deleted city gives
            // IsActive false.
            instance.IsActive = !source.Deleted;
            return instance;
        }
        /// <summary>
        /// A street's city goes through the cached city conversion. All streets of one city
        /// therefore share a single City object within this projector.
        /// </summary>
        internal IStreet CreateFrom(IStreetEntity source) {
            if (source == null) {
                return null;
            }
            if (cache.TryGetValue(source.Id, out Entity entity)) {
                return (IStreet)entity;
            }
            Brd.Street result = new Brd.Street(source.Id);
            cache.Add(result.Id, result);
            result.Name = source.Name;
            // As with cities, IsActive is the negation of IsDeleted.
            result.IsActive = !source.IsDeleted;
            result.City = CreateFrom(source.City);
            result.ExternalId = source.ExternalId;
            result.Revision = source.LocalRevision;
            return result;
        }
        /// <summary>
        /// An address has no Id and is built anew on each call. Its region and street still go
        /// through the cached conversions, so two addresses on the same street refer to one Street
        /// object.
        /// </summary>
        internal IAddress CreateFrom(Address source) {
            if (source == null) {
                return null;
            }
            return new Brd.Address {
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
        /// The courier service has an Id but is not cached. Each call creates a new object whose Id
        /// is simply copied as a property.
        /// </summary>
        internal IExternalCourierService CreateFrom(Brarovo.CashServer.Services.Data.IExternalCourierService source) {
            if (source == null) {
                return null;
            }
            return new Brd.ExternalCourierService {
                Id = source.Id,
                Name = source.Name
            };
        }
        /// <summary>
        /// A courier is a plain value copy of name, phone and comment.
        /// </summary>
        internal IxteMexApiV8::IxteMex.Api.Data.Brd.IExternalCourier CreateFrom(ExternalCourier source) {
            if (source == null) {
                return null;
            }
            return new Brd.ExternalCourier {
                Name = source.Name,
                Phone = source.Phone,
                Comment = source.Comment
            };
        }
        /// <summary>
        /// Combines the service and courier conversions. The result is non-null even when both
        /// parts convert to null.
        /// </summary>
        internal IExternalCourierServiceData CreateFrom(Brarovo.CashServer.Services.Data.IExternalCourierServiceData source) {
            if (source == null) {
                return null;
            }
            return new Brd.ExternalCourierServiceData {
                Service = CreateFrom(source.Service),
                Courier = CreateFrom(source.Courier)
            };
        }
        /// <summary>
        /// The source's Number becomes the API Value. The main-number flag is copied unchanged.
        /// </summary>
        internal IPhone CreateFrom(Phone source) {
            if (source == null) {
                return null;
            }
            return new Brd.Phone {
                Value = source.Number,
                IsMain = source.IsMain
            };
        }
        /// <summary>
        /// Copies value, comment and main flag. Emails are not cached.
        /// </summary>
        internal IEmail CreateFrom(Email source) {
            if (source == null) {
                return null;
            }
            return new Brd.Email {
                Value = source.Value,
                Comment = source.Comment,
                IsMain = source.IsMain
            };
        }
        /// <summary>
        /// A flat field-by-field copy with no nested conversions and no caching.
        /// </summary>
        internal ICounteragent CreateFrom(Counteragent source) {
            if (source == null) {
                return null;
            }
            return new Brd.Counteragent {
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
        /// A client is cached by Id and registered before its nested parts are converted.
        /// Addresses, phones and emails are converted into new lists in source order.
        /// </summary>
        internal IClient CreateFrom(ICustomerEntity source) {
            if (source == null) {
                return null;
            }
            if (cache.TryGetValue(source.Id, out Entity entity)) {
                return (IClient)entity;
            }
            Brd.Client client = new Brd.Client(source.Id);
            cache.Add(client.Id, client);
            client.Name = source.Name;
            client.Surname = source.Surname;
            client.Nick = source.Nick;
            client.Comment = source.Comment;
            client.CardNumber = source.CardNumber;
            client.InBlacklist = source.InBlackList;
            client.BlacklistReason = source.BlackListReason;
            client.Addresses = source.Addresses.Select(item => CreateFrom(item)).ToList();
            // MainAddressIndex is a position in the Addresses list built just above, which keeps
            // the source order. For example, with IsMain flags false and true the index is 1. When
            // IndexOf gives -1 because no address is marked main, the index becomes null.
            // Comparing with true means an IsMain that is not true counts as not main.
            client.MainAddressIndex = source.Addresses.IndexOf(a => a.IsMain == true) == -1 ?
                null : source.Addresses.IndexOf(a => a.IsMain == true);
            client.Phones = source.Phones.Select(item => CreateFrom(item)).ToList();
            client.Emails = source.Emails.Select(item => CreateFrom(item)).ToList();
            // The marketing source goes through the cached conversion, so clients that share one
            // reuse the same instance.
            client.MarketingSource = CreateFrom(source.MarketingSource);
            client.BraratroBizId = source.BraratroBizId;
            client.DateCreated = source.DateCreated;
            // The linked counteragent and the Counteragent property are converted separately. Each
            // becomes its own new object even if both come from the same source.
            client.LinkedCounteragent = CreateFrom(source.LinkedCounteragent);
            client.Revision = source.LocalRevision;
            client.BirthDate = source.BirthDate;
            client.LastOrderDate = source.LastOrderDate;
            // The domain gender is mapped to the API enumeration by ToApiGender.
            client.Gender = source.Gender.ToApiGender();
            client.PersonalDataConsent = source.PersonalDataConsent;
            client.ReceivesOrderStatusNotifications = source.ReceivesOrderStatusNotifications;
            client.ReceivesLoyaltySystemNotifications = source.ReceivesLoyaltySystemNotifications;
            client.ReceivesPromotionalNotifications = source.ReceivesPromotionalNotifications;
            client.ConsentDateTo = source.ConsentDateTo;
            client.ConsentDateFrom = source.ConsentDateFrom;
            client.ProcessingDateFrom = source.ProcessingDateFrom;
            client.ProcessingDateTo = source.ProcessingDateTo;
            client.Counteragent = CreateFrom(source.Counteragent);
            return client;
        }
        /// <summary>
        /// A marketing source is cached by Id and carries only its name.
        /// </summary>
        internal IMarketingSource CreateFrom(Brarovo.CashServer.Services.Data.IMarketingSource source) {
            if (source == null) {
                return null;
            }
            if (cache.TryGetValue(source.Id, out Entity entity)) {
                return (IMarketingSource)entity;
            }
            Brd.MarketingSource instance = new Brd.MarketingSource(source.Id);
            cache.Add(instance.Id, instance);
            instance.Name = source.Name;
            return instance;
        }
        /// <summary>
        /// A survey item keeps its question, and its type is mapped by ToApiSurveyType.
        /// </summary>
        internal ISurveyItem CreateFrom(Brarovo.CashServer.Services.Data.Survey.ISurveyItem source) {
            if (source == null) {
                return null;
            }
            if (cache.TryGetValue(source.Id, out Entity entity)) {
                return (ISurveyItem)entity;
            }
            Brd.SurveyItem instance = new Brd.SurveyItem(source.Id);
            cache.Add(instance.Id, instance);
            instance.Type = source.Type.ToApiSurveyType();
            instance.Question = source.Question;
            return instance;
        }
        /// <summary>
        /// A payment type is cached by Id, so payment items and donation types that share a type
        /// all point to one instance.
        /// </summary>
        internal IxteMexApiV8::IxteMex.Api.Data.Payments.IPaymentType CreateFrom(IPaymentType source) {
            if (source == null) {
                return null;
            }
            if (cache.TryGetValue(source.Id, out Entity entity)) {
                return (IxteMexApiV8::IxteMex.Api.Data.Payments.IPaymentType)entity;
            }
            Payments.PaymentType instance = new Payments.PaymentType(source.Id);
            cache.Add(instance.Id, instance);
            instance.Name = source.Name;
            instance.IsCombinable = source.Combinable;
            instance.PrintCheque = source.PrintCheque;
            instance.ProcessAsDiscount = source.ProcessAsDiscount;
            instance.FiscalizeAsDiscount = source.FiscalizeAsDiscount;
            instance.Kind = source.GetPaymentTypeKind();
            // IsEnabled is not read from the type. It is asked of the payment service, passing
            // false as the second argument.
            instance.IsEnabled = Services.Payment.IsEnabled(source, false);
            instance.IsHidden = source.HideInFront;
            instance.CanDisplayChange = source.CanDisplayChange;
            // The linked discount goes through its own conversion, which is not in this file.
            instance.DiscountType = CreateFrom(source.Discount);
            instance.CanBeExternalProcessed = source.CanBeExternalProcessed();
            // The cash-drawer flag comes from the type's BaseType, not from the type itself.
            instance.OpenCashDrawerOnPay = source.BaseType.OpenCashDrawerOnPay;
            return instance;
        }
        /// <summary>
        /// sourceOrder is used only to resolve the point of sale. On a cache hit it is ignored, and
        /// the item keeps the point of sale from its first conversion.
        /// </summary>
        internal IxteMexApiV8::IxteMex.Api.Data.Payments.IPaymentItem CreateFrom(IPaymentItem source, IBaseOrder sourceOrder) {
            if (source == null) {
                return null;
            }
            if (cache.TryGetValue(source.Id, out Entity entity)) {
                return (IxteMexApiV8::IxteMex.Api.Data.Payments.IPaymentItem)entity;
            }
            Payments.PaymentItem result = new Payments.PaymentItem(source.Id);
            cache.Add(result.Id, result);
            result.Sum = source.Sum;
            result.MinSum = source.MinSum;
            result.MaxSum = source.MaxSum;
            result.Status = source.Status.ToApiPaymentStatus();
            // AdditionalData is produced by the item's payment type from the item itself, before
            // the type is converted.
            result.AdditionalData = source.Type.GetAdditionalData(source);
            result.Type = CreateFrom(source.Type);
            // A payment without donation info passes null on and gets a null DonationType.
            result.DonationType = CreateFrom(source.DonationInfo?.DonationType);
            result.IsPreliminary = source.IsPreliminary;
            result.IsExternal = source.IsExternal;
            result.IsFiscalizedExternally = source.IsFiscalizedExternally;
            result.IsProcessedExternally = source.IsProcessedExternally;
            result.IsProcessedAsDiscount = source.IsProcessedAsDiscount;
            result.IsFiscalizedAsDiscount = source.IsFiscalizedAsDiscount;
            result.IsPrepay = source.Prepay;
            result.PointOfSale = CreateFrom(source.GetPointOfSale(sourceOrder));
            result.OrganizationDetailsInfo = source.OrganizationDetailsInfo.ConvertToApi();
            result.GuestId = source.GuestId;
            return result;
        }

        /// <summary>
        /// A donation type is cached by Id before its payment types are converted. Any conversion
        /// that reaches the same donation type again during that step reuses this instance.
        /// </summary>
        internal IxteMexApiV8::IxteMex.Api.Data.Payments.IDonationType CreateFrom(IDonationType source) {
            if (source == null) {
                return null;
            }
            if (cache.TryGetValue(source.Id, out Entity entity)) {
                return (IxteMexApiV8::IxteMex.Api.Data.Payments.IDonationType)entity;
            }
            Payments.DonationType instance = new Payments.DonationType(source.Id);
            cache.Add(instance.Id, instance);
            instance.Name = source.Name;
            instance.OrderServiceTypes = source.OrderServiceTypes.ToApiOrderServiceTypes();
            // Only the associated payment types (requested with true) that allow donations are
            // kept. Each goes through the cached payment-type conversion.
            instance.PaymentTypes = source
                .GetAssociatedPaymentTypes(true)
                .Where(paymentType => paymentType.IsDonationAllowed)
                .Select(item => CreateFrom(item))
                .ToList();
            return instance;
        }
        /// <summary>
        /// A tax category is cached by Id and copies its name, VAT percent and calculated flag.
        /// </summary>
        internal IxteMexApiV8::IxteMex.Api.Data.Taxes.ITaxCategory CreateFrom(ITaxCategory source) {
            if (source == null) {
                return null;
            }
            if (cache.TryGetValue(source.Id, out Entity entity)) {
                return (IxteMexApiV8::IxteMex.Api.Data.Taxes.ITaxCategory)entity;
            }
            Taxes.TaxCategory instance = new Taxes.TaxCategory(source.Id);
            cache.Add(instance.Id, instance);
            instance.Name = source.Name;
            instance.VatPercent = source.VatPercent;
            instance.IsCalculated = source.IsCalculated;
            return instance;
        }
    }
}
