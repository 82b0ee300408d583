/*
 * Converts cash-server device data (printers, cash registers, printing devices, cafe sessions,
 * nomenclature codes, waiter teams) into API V8 data objects. Each source that has an Id is first
 * looked up in the shared cache. On a miss, the new projection is added to the cache before its
 * fields are copied, so a nested CreateFrom call that reaches the same Id gets the same instance.
 * Payment-type and tax-category mappings are not cached and are rebuilt on every call. Because the
 * cache lives as long as the Projector, a second request for an Id returns the first object built,
 * even if the source has changed since.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMex.Api.Print;
using IxteMexApiV8::IxteMex.Api.Data.Print;
using IxteMexApiV8::IxteMex.Api.Data.Device;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.V8.Extensions;

namespace IxteMex.Api.V8.Data
{
    internal sealed partial class Projector
    {
        /// <summary>
        /// One map for every entity kind, keyed only by Id. A hit is cast to the interface the
        /// caller asked for, so an Id cached as one kind and then requested as another would throw
        /// InvalidCastException.
        /// </summary>
        private readonly Dictionary<Guid, Api.Data.Entity> cache = new Dictionary<Guid, Api.Data.Entity>();

        internal IPrinterQueueRef CreateFrom(PrinterInfo source)
        {
            if (source == null)
                return null;

            Api.Data.Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (IPrinterQueueRef) result;

            var projection = new Print.PrinterQueueRef(source.Id);
            // The projection is registered while still empty; CheckIsConfigured is the only field
            // filled in afterwards.
            cache.Add(projection.Id, projection);

            projection.CheckIsConfigured = source.CheckIsConfigured;
            return projection;
        }

        internal ICashRegisterInfo CreateFrom(ICashRegister source)
        {
            if (source == null)
                return null;

            Api.Data.Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (ICashRegisterInfo) result;

            var projection = new Device.CashRegisterInfo(source.Id);
            cache.Add(projection.Id, projection);

            projection.Name = source.Name;
            projection.FriendlyName = source.FriendlyName;
            projection.Number = source.Number;
            // HasDriver only records whether a driver object is attached; the driver itself is not
            // projected.
            projection.HasDriver = source.Driver != null;
            projection.IsVirtual = source.IsVirtual();
            projection.FullCheque = source.FullCheque;
            projection.SerialNumber = source.SerialNumber;
            projection.PrintChange = source.PrintChange;
            projection.PrintNds = source.PrintNds;
            projection.CheckCashDrawer = source.CheckCashDrawer;
            // Null-conditional access, so a register without a virtual cheque printer yields a
            // null id.
            projection.VirtualChequePrinterId = source.VirtualChequePrinter?.Id;
            projection.EmulateDayShift = source.EmulateDayShift;
            projection.EmulateFiscalCheques = source.EmulateFiscalCheques;
            projection.EmulateFiscalReports = source.EmulateFiscalReports;
            projection.CloseEncashmentSetup = source.CloseEncashmentSetup.ConvertToApi();
            projection.PrintOrderNumber = source.PrintOrderNumber;
            projection.IsOfdSupported = source.IsOfdSupported;
            projection.IsOfdVersionHigher10 = source.IsOfdVersionHigher10;
            // Each element goes through the uncached mapping overloads below, so every call builds
            // fresh mapping lists. A null element projects to null, while a null collection would
            // make Select throw ArgumentNullException.
            projection.PaymentTypeToFiscalRegisterPaymentTypeIds = source.PaymentTypeToRegisterIdMappings.Select(item => CreateFrom(item)).ToList();
            projection.TaxCategoryToFiscalRegisterTaxItems = source.TaxCategoryToTaxItemMapping.Select(item => CreateFrom(item)).ToList();
            return projection;
        }

        internal IPrintingDeviceInfo CreateFrom(IPrintingDevice source)
        {
            if (source == null)
                return null;

            Api.Data.Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (IPrintingDeviceInfo) result;

            var projection = new Device.PrintingDeviceInfo(source.Id);
            cache.Add(projection.Id, projection);

            projection.FriendlyName = source.FriendlyName;
            return projection;
        }

        internal IPaymentTypeToFiscalRegisterPaymentTypeId CreateFrom(IPaymentTypeToRegisterIdMapping source)
        {
            if (source == null)
                return null;

            // PaymentType is projected through its own CreateFrom overload, so a payment type that
            // is already cached is shared instead of copied; RegisterId becomes
            // FiscalRegisterPaymentTypeId.
            return new Device.PaymentTypeToFiscalRegisterPaymentTypeId { PaymentType = CreateFrom(source.PaymentType), FiscalRegisterPaymentTypeId = source.RegisterId, IsDefaultNonCash = source.IsDefaultNonCash };
        }

        internal ITaxCategoryToFiscalRegisterTaxItem CreateFrom(ITaxCategoryToTaxItemMapping source)
        {
            if (source == null)
                return null;

            // No cache lookup here: the result has no Id of its own and only flattens the tax item
            // down to its TaxId.
            return new Device.TaxCategoryToFiscalRegisterTaxItem
            {
                TaxCategoryId = source.TaxCategoryId,
                TaxPercent = source.TaxPercent,
                TaxId = source.TaxItem.TaxId
            };
        }

        internal IxteMexApiV8::IxteMex.Api.Data.Device.ICafeSession CreateFrom(Brarovo.CashServer.Services.Data.ICafeSession source)
        {
            if (source == null)
                return null;

            Api.Data.Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (IxteMexApiV8::IxteMex.Api.Data.Device.ICafeSession) result;

            var projection = new Device.CafeSession(source.Id);
            // Cached before CashRegister and ResponsibleManager are resolved, so those nested
            // projections can refer back to this session without recursing.
            cache.Add(projection.Id, projection);

            projection.Number = source.Number;
            // The source's OpenDate is exposed as OpenTime.
            projection.OpenTime = source.OpenDate;
            // Reuses the ICashRegister overload, so a register shared by several sessions is
            // projected once, mapping lists included.
            projection.CashRegister = CreateFrom(source.CashRegister);
            projection.ResponsibleManager = CreateFrom(source.ResponsibleManager);

            return projection;
        }

        internal IxteMexApiV8::IxteMex.Api.Data.Device.IOuterEconomicActivityNomenclatureCode CreateFrom(Brarovo.CashServer.Services.Data.IOuterEconomicActivityNomenclatureCode source)
        {
            if (source == null)
                return null;

            Api.Data.Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (IxteMexApiV8::IxteMex.Api.Data.Device.IOuterEconomicActivityNomenclatureCode) result;

            var projection = new Device.OuterEconomicActivityNomenclatureCode(source.Id);
            cache.Add(projection.Id, projection);

            projection.IsMarked = source.IsMarked;
            projection.AllowSkipMarkScan = source.AllowSkipMarkScan;
            // Only the marking flags and the outer EAN code are carried over.
            projection.OuterEanCode = source.OuterEanCode;

            return projection;
        }

        internal IxteMexApiV8::IxteMex.Api.Data.Device.IWaiterTeam CreateFrom(Brarovo.CashServer.Services.Data.IWaiterTeam source)
        {
            if (source == null)
                return null;

            Api.Data.Entity result;
            if (cache.TryGetValue(source.Id, out result))
                return (IxteMexApiV8::IxteMex.Api.Data.Device.IWaiterTeam)result;

            var projection = new Device.WaiterTeam(source.Id);
            cache.Add(projection.Id, projection);

            // Name is the only field copied onto the team projection.
            projection.Name = source.Name;

            return projection;
        }
    }
}
