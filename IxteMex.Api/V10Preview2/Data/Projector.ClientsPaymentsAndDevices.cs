/*
 * Turns internal cash-server entities (customers, payment types and items, donation types,
 * currencies, tax categories, printers, cash registers, cafe sessions and similar reference data)
 * into the API version 10 data objects. Almost every CreateFrom overload follows one pattern:
 * return null for null input, return the object already stored in the shared cache under the
 * source Id, otherwise create the API object, add it to the cache and only then copy fields and
 * project related entities through other overloads. Adding to the cache before the nested calls
 * means an entity reached again during its own projection resolves to the same, partly filled
 * instance instead of recursing. The two mapping overloads for fiscal register payment types and
 * tax items skip the cache and build a fresh object on every call.
 */
extern alias IxteMexApiV10;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V10Preview2.Data
{
    using IxteMexApiV10::IxteMex.Api;
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    using Brarovo.Framework.Common;

    using Api.Data;
    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.Orders;
    using Brarovo.CashServer.Services.Data.Survey;

    using Extensions;

    internal sealed partial class Projector
    {
        /// <summary>
        /// Projects a customer into an API client, including its addresses, phones, emails,
        /// marketing source and both counteragent links. Every nested entity goes through its own
        /// cached overload, so two clients that share a marketing source get the same API object.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Упрощение метода приведет к ухудшению наглядности.")]
        internal IxteMexApiV10::IxteMex.Api.Data.Brd.IClient CreateFrom(ICustomerEntity source)
        {
            if (source == null) { return null; }
            Entity result;
            // A hit returns the earlier projection unchanged, even if the source entity has
            // changed since then. The cast needs the object cached under this Id to implement
            // IClient.
            if (this.cache.TryGetValue(source.Id, out result))
            {
                return (IxteMexApiV10::IxteMex.Api.Data.Brd.IClient)result;
            }
            var internalClient = source;
            var client = new Brd.Client(internalClient.Id);
            // Registered before the address, phone, email and counteragent projections, so a
            // nested path that leads back to this customer Id returns this client rather than
            // starting a second projection.
            this.cache.Add(client.Id, client);
            client.Name = internalClient.Name;
            client.Surname = internalClient.Surname;
            client.Nick = internalClient.Nick;
            client.Comment = internalClient.Comment;
            client.CardNumber = internalClient.CardNumber;
            client.InBlacklist = internalClient.InBlackList;
            client.BlacklistReason = internalClient.BlackListReason;
            // Select keeps source order, so list positions here match positions in
            // internalClient.Addresses. MainAddressIndex depends on that.
            client.Addresses = internalClient.Addresses.Select(this.CreateFrom).ToList();
            // IndexOf returns -1 when no address has IsMain set, which becomes null. Otherwise the
            // position of the first main address is used. For example, with addresses [home (not
            // main), office (main)] the index is 1, and with no main address it is null. The
            // lookup runs a second time when a match exists.
            client.MainAddressIndex = internalClient.Addresses.IndexOf(a => a.IsMain) == -1 ? null : internalClient.Addresses.IndexOf(a => a.IsMain);
            client.Phones = internalClient.Phones.Select(this.CreateFrom).ToList();
            client.Emails = internalClient.Emails.Select(this.CreateFrom).ToList();
            client.MarketingSource = this.CreateFrom(internalClient.MarketingSource);
            client.BraratroBizId = internalClient.BraratroBizId;
            client.DateCreated = internalClient.DateCreated;
            client.LinkedCounteragent = this.CreateFrom(internalClient.LinkedCounteragent);
            // The API Revision comes from the entity's LocalRevision.
            client.Revision = internalClient.LocalRevision;
            client.BirthDate = internalClient.BirthDate;
            client.LastOrderDate = internalClient.LastOrderDate;
            // The internal gender value is converted to the API enumeration by an extension
            // method, not copied.
            client.Gender = internalClient.Gender.ToApiGender();
            client.PersonalDataConsent = internalClient.PersonalDataConsent;
            client.ReceivesOrderStatusNotifications = internalClient.ReceivesOrderStatusNotifications;
            client.ReceivesLoyaltySystemNotifications = internalClient.ReceivesLoyaltySystemNotifications;
            client.ReceivesPromotionalNotifications = internalClient.ReceivesPromotionalNotifications;
            client.ConsentDateTo = internalClient.ConsentDateTo;
            client.ConsentDateFrom = internalClient.ConsentDateFrom;
            client.ProcessingDateFrom = internalClient.ProcessingDateFrom;
            client.ProcessingDateTo = internalClient.ProcessingDateTo;
            client.Counteragent = this.CreateFrom(internalClient.Counteragent);
            return client;
        }

        /// <summary>
        /// Projects a marketing source. Only its Name is copied, so repeated calls with the same Id
        /// return the cached object from the first call.
        /// </summary>
        internal IxteMexApiV10::IxteMex.Api.Data.Brd.IMarketingSource CreateFrom(IMarketingSource source)
        {
            if (source == null) { return null; }
            Entity result;
            if (this.cache.TryGetValue(source.Id, out result))
            {
                return (IxteMexApiV10::IxteMex.Api.Data.Brd.IMarketingSource)result;
            }
            var internalMarketingSource = source;
            var marketingSource = new Brd.MarketingSource(internalMarketingSource.Id);
            this.cache.Add(marketingSource.Id, marketingSource);
            marketingSource.Name = internalMarketingSource.Name;
            return marketingSource;
        }

        /// <summary>
        /// Projects a survey item. The survey type is converted to the API enumeration, and the
        /// question text is copied as is.
        /// </summary>
        internal IxteMexApiV10::IxteMex.Api.Data.Brd.ISurveyItem CreateFrom(ISurveyItem source)
        {
            if (source == null) { return null; }
            Entity result;
            if (this.cache.TryGetValue(source.Id, out result))
            {
                return (IxteMexApiV10::IxteMex.Api.Data.Brd.ISurveyItem)result;
            }
            var internalSurveyItem = source;
            var surveyItem = new Brd.SurveyItem(internalSurveyItem.Id);
            this.cache.Add(surveyItem.Id, surveyItem);
            surveyItem.Type = internalSurveyItem.Type.ToApiSurveyType();
            surveyItem.Question = internalSurveyItem.Question;
            return surveyItem;
        }

        /// <summary>
        /// Projects a payment type. It combines the entity's flags with derived values: the kind,
        /// the enabled state worked out by the payment service, and whether external processing is
        /// possible.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Упрощение метода приведет к ухудшению наглядности.")]
        internal IxteMexApiV10::IxteMex.Api.Data.Payments.IPaymentType CreateFrom(IPaymentType source)
        {
            if (source == null) { return null; }
            Entity result;
            if (this.cache.TryGetValue(source.Id, out result))
            {
                return (IxteMexApiV10::IxteMex.Api.Data.Payments.IPaymentType)result;
            }
            var internalPaymentType = source;
            var paymentType = new Payments.PaymentType(internalPaymentType.Id);
            // Cached before the discount and category projections, so a category or discount that
            // leads back to this payment type gets this instance.
            this.cache.Add(paymentType.Id, paymentType);
            paymentType.Name = internalPaymentType.Name;
            paymentType.IsCombinable = internalPaymentType.Combinable;
            paymentType.PrintCheque = internalPaymentType.PrintCheque;
            paymentType.ProcessAsDiscount = internalPaymentType.ProcessAsDiscount;
            paymentType.FiscalizeAsDiscount = internalPaymentType.FiscalizeAsDiscount;
            // Kind is not stored on the entity. It is computed by an extension method from the
            // payment type.
            paymentType.Kind = internalPaymentType.GetPaymentTypeKind();
            // IsEnabled comes from the payment service's check, called with false as its second
            // argument, not from a stored flag.
            paymentType.IsEnabled = Services.Payment.IsEnabled(internalPaymentType, false);
            paymentType.IsHidden = internalPaymentType.HideInFront;
            paymentType.CanDisplayChange = internalPaymentType.CanDisplayChange;
            paymentType.DiscountType = this.CreateFrom(internalPaymentType.Discount);
            paymentType.CanBeExternalProcessed = internalPaymentType.CanBeExternalProcessed();
            // OpenCashDrawerOnPay is read from BaseType, so that property must be non-null for the
            // projection to finish.
            paymentType.OpenCashDrawerOnPay = internalPaymentType.BaseType.OpenCashDrawerOnPay;
            // The null-conditional call leaves CompatibleCategories null, not an empty list, when
            // the source has no category collection. Each category goes through the cached tax
            // category overload.
            paymentType.CompatibleCategories = internalPaymentType.CompatibleCategories?.Select(this.CreateFrom).ToList();
            return paymentType;
        }

        /// <summary>
        /// Projects a payment item of an order. The order is needed only to work out the item's
        /// point of sale.
        /// </summary>
        [SuppressMessage("Microsoft.Readability", "CA1500:VariableNamesShouldNotMatchFieldNames", Justification = "This is for readability")]
        [SuppressMessage("ReSharper", "PossibleNullReferenceException")]
        internal IxteMexApiV10::IxteMex.Api.Data.Payments.IPaymentItem CreateFrom(IPaymentItem source, IBaseOrder sourceOrder)
        {
            if (source == null) { return null; }
            Entity result;
            // The cache is keyed by item Id only, so a later call with a different order still
            // returns the object whose PointOfSale was worked out with the first order.
            if (this.cache.TryGetValue(source.Id, out result))
            {
                return (IxteMexApiV10::IxteMex.Api.Data.Payments.IPaymentItem)result;
            }
            var internalPaymentItem = source;
            var paymentItem = new Payments.PaymentItem(internalPaymentItem.Id);
            this.cache.Add(paymentItem.Id, paymentItem);
            paymentItem.Sum = internalPaymentItem.Sum;
            paymentItem.MinSum = internalPaymentItem.MinSum;
            paymentItem.MaxSum = internalPaymentItem.MaxSum;
            paymentItem.Status = internalPaymentItem.Status.ToApiPaymentStatus();
            // Additional data is produced by the item's own payment type from this item, so Type
            // must be non-null here.
            paymentItem.AdditionalData = internalPaymentItem.Type.GetAdditionalData(internalPaymentItem);
            // CurrencyInfo is converted without a null check, so the source item must carry
            // currency info.
            paymentItem.CurrencyInfo = internalPaymentItem.CurrencyInfo.ConvertToApi();
            // Goes through the cached payment type overload, so all items of one type share a
            // single API payment type.
            paymentItem.Type = this.CreateFrom(internalPaymentItem.Type);
            // If DonationInfo is null, the null-conditional yields null, the donation overload
            // returns null, and DonationType stays null.
            paymentItem.DonationType = this.CreateFrom(internalPaymentItem.DonationInfo?.DonationType);
            paymentItem.IsPreliminary = internalPaymentItem.IsPreliminary;
            paymentItem.IsExternal = internalPaymentItem.IsExternal;
            paymentItem.IsFiscalizedExternally = internalPaymentItem.IsFiscalizedExternally;
            paymentItem.IsFiscalizedLocally = internalPaymentItem.IsFiscalizedLocally;
            paymentItem.IsProcessedExternally = internalPaymentItem.IsProcessedExternally;
            paymentItem.IsProcessedAsDiscount = internalPaymentItem.IsProcessedAsDiscount;
            paymentItem.IsFiscalizedAsDiscount = internalPaymentItem.IsFiscalizedAsDiscount;
            paymentItem.IsPrepay = internalPaymentItem.Prepay;
            // The point of sale is resolved from the item in the context of sourceOrder and then
            // projected through its own overload.
            paymentItem.PointOfSale = this.CreateFrom(internalPaymentItem.GetPointOfSale(sourceOrder));
            // OrganizationDetailsInfo is converted without a null-conditional, unlike
            // BankTransactionDetails below, which becomes null when the item has no bank
            // transaction details.
            paymentItem.OrganizationDetailsInfo = internalPaymentItem.OrganizationDetailsInfo.ConvertToApi();
            paymentItem.BankTransactionDetails = internalPaymentItem.BankTransactionDetails?.ConvertToApi();
            paymentItem.GuestId = internalPaymentItem.GuestId;
            return paymentItem;
        }

        /// <summary>
        /// Projects a donation type together with the payment types that may be used for it.
        /// </summary>
        internal IxteMexApiV10::IxteMex.Api.Data.Payments.IDonationType CreateFrom(IDonationType source)
        {
            if (source == null) { return null; }
            Entity result;
            if (this.cache.TryGetValue(source.Id, out result))
            {
                return (IxteMexApiV10::IxteMex.Api.Data.Payments.IDonationType)result;
            }
            var internalDonationType = source;
            var donationType = new Payments.DonationType(internalDonationType.Id);
            this.cache.Add(donationType.Id, donationType);
            donationType.Name = internalDonationType.Name;
            // The internal order service types are converted to their API form by an extension
            // method.
            donationType.OrderServiceTypes = internalDonationType.OrderServiceTypes.ToApiOrderServiceTypes();
            // Associated payment types are requested with true and then filtered to those with
            // IsDonationAllowed. For example, if three types come back and one disallows
            // donations, the list holds two. Each survivor is projected through the cached payment
            // type overload.
            donationType.PaymentTypes = internalDonationType.GetAssociatedPaymentTypes(true).Where(paymentType => paymentType.IsDonationAllowed).Select(this.CreateFrom).ToList();
            return donationType;
        }

        /// <summary>
        /// Projects an additional currency by copying its ISO name, two short names and the
        /// ShowCurrency flag.
        /// </summary>
        internal IxteMexApiV10::IxteMex.Api.Data.Payments.IAdditionalCurrency CreateFrom(IAdditionalCurrency source)
        {
            if (source == null) { return null; }
            Entity result;
            if (this.cache.TryGetValue(source.Id, out result))
            {
                return (IxteMexApiV10::IxteMex.Api.Data.Payments.IAdditionalCurrency)result;
            }
            var internalAdditionalCurrency = source;
            var additionalCurrency = new Payments.AdditionalCurrency(internalAdditionalCurrency.Id);
            this.cache.Add(additionalCurrency.Id, additionalCurrency);
            additionalCurrency.IsoName = internalAdditionalCurrency.IsoName;
            additionalCurrency.ShortNameForGui = internalAdditionalCurrency.ShortNameForGui;
            additionalCurrency.ShortName = internalAdditionalCurrency.ShortName;
            additionalCurrency.ShowCurrency = internalAdditionalCurrency.ShowCurrency;
            return additionalCurrency;
        }

        /// <summary>
        /// Projects a tax category: name, VAT percent and the IsCalculated flag.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Упрощение метода приведет к ухудшению наглядности.")]
        internal IxteMexApiV10::IxteMex.Api.Data.Taxes.ITaxCategory CreateFrom(ITaxCategory source)
        {
            if (source == null) { return null; }
            Entity result;
            if (this.cache.TryGetValue(source.Id, out result))
            {
                return (IxteMexApiV10::IxteMex.Api.Data.Taxes.ITaxCategory)result;
            }
            var internalTaxCategory = source;
            var taxCategory = new Taxes.TaxCategory(internalTaxCategory.Id);
            this.cache.Add(taxCategory.Id, taxCategory);
            taxCategory.Name = internalTaxCategory.Name;
            taxCategory.VatPercent = internalTaxCategory.VatPercent;
            taxCategory.IsCalculated = internalTaxCategory.IsCalculated;
            return taxCategory;
        }

        /// <summary>
        /// Projects printer information from the API print namespace into a printer queue
        /// reference. It shares the same cache as the entity projections, keyed by the printer's
        /// Id, and copies only CheckIsConfigured.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity",
            Justification = "Упрощение метода приведет к ухудшению наглядности.")]
        [SuppressMessage("StyleCheck", "StyleCheck.MaintainabilityRules.DuplicateCodeAnalyzer",
            Justification = "Повторения от аналогичного класса Projector из api версии 8")]
        internal IxteMexApiV10::IxteMex.Api.Data.Print.IPrinterQueueRef CreateFrom(IxteMex.Api.Print.PrinterInfo source)
        {
            if (source == null) { return null; }
            Entity result;
            if (cache.TryGetValue(source.Id, out result))
            {
                return (IxteMexApiV10::IxteMex.Api.Data.Print.IPrinterQueueRef) result;
            }

            var internalPrinterQueueRef = source;
            var printerQueueRef = new Print.PrinterQueueRef(internalPrinterQueueRef.Id);
            cache.Add(printerQueueRef.Id, printerQueueRef);
            printerQueueRef.CheckIsConfigured = internalPrinterQueueRef.CheckIsConfigured;
            return printerQueueRef;
        }

        /// <summary>
        /// Projects a cash register into API cash register info, flattening some references into
        /// flags or ids and projecting its fiscal register mappings.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Упрощение метода приведет к ухудшению наглядности.")]
        internal IxteMexApiV10::IxteMex.Api.Data.Device.ICashRegisterInfo CreateFrom(ICashRegister source)
        {
            if (source == null) { return null; }
            Entity result;
            if (this.cache.TryGetValue(source.Id, out result))
            {
                return (IxteMexApiV10::IxteMex.Api.Data.Device.ICashRegisterInfo)result;
            }
            var internalCashRegister = source;
            var cashRegisterInfo = new Device.CashRegisterInfo(internalCashRegister.Id);
            this.cache.Add(cashRegisterInfo.Id, cashRegisterInfo);
            cashRegisterInfo.Name = internalCashRegister.Name;
            cashRegisterInfo.FriendlyName = internalCashRegister.FriendlyName;
            cashRegisterInfo.Number = internalCashRegister.Number;
            // HasDriver is only a presence flag. The driver object itself is not exposed.
            cashRegisterInfo.HasDriver = internalCashRegister.Driver != null;
            // IsVirtual is computed by an extension method, not read from a stored property.
            cashRegisterInfo.IsVirtual = internalCashRegister.IsVirtual();
            cashRegisterInfo.FullCheque = internalCashRegister.FullCheque;
            cashRegisterInfo.SerialNumber = internalCashRegister.SerialNumber;
            cashRegisterInfo.PrintChange = internalCashRegister.PrintChange;
            cashRegisterInfo.PrintNds = internalCashRegister.PrintNds;
            cashRegisterInfo.CheckCashDrawer = internalCashRegister.CheckCashDrawer;
            // Only the id of the virtual cheque printer is exposed. It is null when the register
            // has no such printer.
            cashRegisterInfo.VirtualChequePrinterId = internalCashRegister.VirtualChequePrinter?.Id;
            cashRegisterInfo.EmulateDayShift = internalCashRegister.EmulateDayShift;
            cashRegisterInfo.EmulateFiscalCheques = internalCashRegister.EmulateFiscalCheques;
            cashRegisterInfo.EmulateFiscalReports = internalCashRegister.EmulateFiscalReports;
            // The encashment setup is converted directly, with no null check.
            cashRegisterInfo.CloseEncashmentSetup = internalCashRegister.CloseEncashmentSetup.ConvertToApi();
            cashRegisterInfo.PrintOrderNumber = internalCashRegister.PrintOrderNumber;
            cashRegisterInfo.IsOfdSupported = internalCashRegister.IsOfdSupported;
            cashRegisterInfo.IsOfdVersionHigher10 = internalCashRegister.IsOfdVersionHigher10;
            // The mapping overloads are not cached, so each projection of a register builds new
            // mapping objects. The payment types inside them still come from the cache.
            cashRegisterInfo.PaymentTypeToFiscalRegisterPaymentTypeIds = internalCashRegister.PaymentTypeToRegisterIdMappings.Select(this.CreateFrom).ToList();
            // Each tax category to tax item mapping is projected through the uncached overload
            // further down.
            cashRegisterInfo.TaxCategoryToFiscalRegisterTaxItems = internalCashRegister.TaxCategoryToTaxItemMapping.Select(this.CreateFrom).ToList();
            return cashRegisterInfo;
        }

        /// <summary>
        /// Projects a printing device: its friendly name and the terminal it is related to, if one
        /// can be found.
        /// </summary>
        internal IxteMexApiV10::IxteMex.Api.Data.Device.IPrintingDeviceInfo CreateFrom(IPrintingDevice source)
        {
            if (source == null) { return null; }
            Entity result;
            if (this.cache.TryGetValue(source.Id, out result))
            {
                return (IxteMexApiV10::IxteMex.Api.Data.Device.IPrintingDeviceInfo)result;
            }
            var internalPrinterQueue = source;
            var printerQueueRef = new Device.PrintingDeviceInfo(internalPrinterQueue.Id);
            this.cache.Add(printerQueueRef.Id, printerQueueRef);
            printerQueueRef.FriendlyName = internalPrinterQueue.FriendlyName;
            // TryGetRelatedTerminal may find no terminal. The result is passed to the terminal
            // overload, which decides what a missing terminal projects to.
            printerQueueRef.RelatedTerminal = this.CreateFrom(internalPrinterQueue.TryGetRelatedTerminal());
            return printerQueueRef;
        }

        /// <summary>
        /// Builds a new pairing of a payment type with its fiscal register payment type id on every
        /// call, without caching, because the pairing has no Id of its own.
        /// </summary>
        internal IxteMexApiV10::IxteMex.Api.Data.Device.IPaymentTypeToFiscalRegisterPaymentTypeId CreateFrom(IPaymentTypeToRegisterIdMapping source)
        {
            if (source == null) { return null; }

            // Only the payment type inside goes through the cache. RegisterId and IsDefaultNonCash
            // are copied as they are.
            return new Device.PaymentTypeToFiscalRegisterPaymentTypeId
            {
                PaymentType = this.CreateFrom(source.PaymentType),
                FiscalRegisterPaymentTypeId = source.RegisterId,
                IsDefaultNonCash = source.IsDefaultNonCash
            };
        }

        /// <summary>
        /// Builds a new tax mapping on every call, without caching. The tax category appears only
        /// as an id, not as a projected object.
        /// </summary>
        internal IxteMexApiV10::IxteMex.Api.Data.Device.ITaxCategoryToFiscalRegisterTaxItem CreateFrom(ITaxCategoryToTaxItemMapping source)
        {
            if (source == null) { return null; }

            // TaxId is read through TaxItem, so a mapping without a tax item cannot be projected.
            return new Device.TaxCategoryToFiscalRegisterTaxItem()
            {
                TaxCategoryId = source.TaxCategoryId,
                TaxPercent = source.TaxPercent,
                TaxId = source.TaxItem.TaxId
            };
        }

        /// <summary>
        /// Projects a cafe session with its number, opening time, cash register and responsible
        /// manager.
        /// </summary>
        internal IxteMexApiV10::IxteMex.Api.Data.Device.ICafeSession CreateFrom(ICafeSession source)
        {
            if (source == null) { return null; }
            Entity result;
            if (this.cache.TryGetValue(source.Id, out result))
            {
                return (IxteMexApiV10::IxteMex.Api.Data.Device.ICafeSession)result;
            }
            var internalCafeSession = source;
            var cafeSession = new Device.CafeSession(internalCafeSession.Id);
            // Cached before the cash register and manager projections, so a path that leads back
            // to this session returns this object.
            this.cache.Add(cafeSession.Id, cafeSession);
            cafeSession.Number = internalCafeSession.Number;
            // The API OpenTime is filled from the entity's OpenDate.
            cafeSession.OpenTime = internalCafeSession.OpenDate;
            // Uses the cash register overload above, so the session and any other holder of that
            // register share one cached object.
            cafeSession.CashRegister = this.CreateFrom(internalCafeSession.CashRegister);
            cafeSession.ResponsibleManager = this.CreateFrom(internalCafeSession.ResponsibleManager);
            return cafeSession;
        }

        /// <summary>
        /// Projects a nomenclature code by copying its marking-related flags and its outer EAN
        /// code.
        /// </summary>
        internal IxteMexApiV10::IxteMex.Api.Data.Device.IOuterEconomicActivityNomenclatureCode CreateFrom(
            IOuterEconomicActivityNomenclatureCode source)
        {
            if (source == null) { return null; }
            Entity result;
            if (this.cache.TryGetValue(source.Id, out result))
            {
                return (IxteMexApiV10::IxteMex.Api.Data.Device.IOuterEconomicActivityNomenclatureCode) result;
            }
            var internalOuterEconomicActivityNomenclatureCodeCode = source;
            var outerEconomicActivityNomenclatureCode =
                new Device.OuterEconomicActivityNomenclatureCode(internalOuterEconomicActivityNomenclatureCodeCode.Id);
            // The object is cached by the source Id before its fields are copied, the same as the
            // other cached overloads.
            this.cache.Add(outerEconomicActivityNomenclatureCode.Id, outerEconomicActivityNomenclatureCode);
            outerEconomicActivityNomenclatureCode.IsMarked = internalOuterEconomicActivityNomenclatureCodeCode.IsMarked;
            outerEconomicActivityNomenclatureCode.AllowSkipMarkScan = internalOuterEconomicActivityNomenclatureCodeCode.AllowSkipMarkScan;
            outerEconomicActivityNomenclatureCode.OuterEanCode = internalOuterEconomicActivityNomenclatureCodeCode.OuterEanCode;
            outerEconomicActivityNomenclatureCode.PermissiveMode = internalOuterEconomicActivityNomenclatureCodeCode.PermissiveMode;
            outerEconomicActivityNomenclatureCode.ByInstanceAccounting = internalOuterEconomicActivityNomenclatureCodeCode.ByInstanceAccounting;
            return outerEconomicActivityNomenclatureCode;
        }

        /// <summary>
        /// Projects a waiter team. Only the Name is copied.
        /// </summary>
        internal IxteMexApiV10::IxteMex.Api.Data.Device.IWaiterTeam CreateFrom(IWaiterTeam source)
        {
            if (source == null) { return null; }
            Entity result;
            if (this.cache.TryGetValue(source.Id, out result))
            {
                return (IxteMexApiV10::IxteMex.Api.Data.Device.IWaiterTeam)result;
            }
            var internalWaiterTeam = source;
            var waiterTeam = new Device.WaiterTeam(internalWaiterTeam.Id);
            this.cache.Add(waiterTeam.Id, waiterTeam);
            waiterTeam.Name = internalWaiterTeam.Name;
            return waiterTeam;
        }

        /// <summary>
        /// Projects a combo definition category, copying its Name and Position. Later calls with
        /// the same Id return the cached instance.
        /// </summary>
        internal IxteMexApiV10::IxteMex.Api.Data.Combo.IComboDefinitionCategory CreateFrom(IComboDefinitionCategory source)
        {
            if (source == null) { return null; }
            Entity result;
            if (this.cache.TryGetValue(source.Id, out result))
            {
                return (IxteMexApiV10::IxteMex.Api.Data.Combo.IComboDefinitionCategory)result;
            }
            var internalComboDefinitionCategory = source;
            var comboDefinitionCategory = new Combo.ComboDefinitionCategory(internalComboDefinitionCategory.Id);
            this.cache.Add(comboDefinitionCategory.Id, comboDefinitionCategory);
            comboDefinitionCategory.Name = internalComboDefinitionCategory.Name;
            comboDefinitionCategory.Position = internalComboDefinitionCategory.Position;

            return comboDefinitionCategory;
        }
    }
}
