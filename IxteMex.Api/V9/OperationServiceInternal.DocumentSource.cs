extern alias IxteMexApiV9;
using System;
using Brarovo.CashServer.Services;
using IxteMexApiV9::IxteMex.Api.Data.Device;
using IxteMexApiV9::IxteMex.Api.Data.Documents;
using IxteMexApiV9::IxteMex.Api.Data.Payments;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMexApiV9::IxteMex.Api.Data.Taxes;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.V9.Data;
using ITable = IxteMexApiV9::IxteMex.Api.Data.Organization.Sections.ITable;
using IRestaurantSection = IxteMexApiV9::IxteMex.Api.Data.Organization.Sections.IRestaurantSection;
using ITerminalsGroup = IxteMexApiV9::IxteMex.Api.Data.Organization.ITerminalsGroup;
using ITerminal = IxteMexApiV9::IxteMex.Api.Data.Organization.ITerminal;
using IDonationType = Brarovo.CashServer.Services.Data.IDonationType;
using IAdditionalCurrency = Brarovo.CashServer.Services.Data.IAdditionalCurrency;
using ITaxCategory = Brarovo.CashServer.Services.Data.ITaxCategory;
using ICashRegister = Brarovo.CashServer.Services.Data.ICashRegister;
using IPrintingDevice = Brarovo.CashServer.Services.Data.IPrintingDevice;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;
using IOuterEconomicActivityNomenclatureCode = Brarovo.CashServer.Services.Data.IOuterEconomicActivityNomenclatureCode;
using IWaiterTeam = Brarovo.CashServer.Services.Data.IWaiterTeam;
using IDocumentEntity = Brarovo.CashServer.Services.Data.Documents.IDocumentEntity;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9 {

    internal sealed partial class OperationServiceInternal : Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
#if REPEAT_OF_OperationServiceInternal_22_23 // a repeat: the built copy is in OperationServiceInternal.PaymentAndDeviceSources/.DeviceSourcesAndOrganizationById
        /// <summary>
        /// Returns null when no record has the id; only a null argument throws. Callers must handle
        /// the null result.
        /// </summary>
        internal IDonationType TryGetDonationTypeSource(IxteMexApiV9::IxteMex.Api.Data.Payments.IDonationType donationType)
        {
            Log.Trace("Start method TryGetDonationType with " + donationType);
            
            if (donationType == null)
                throw new ArgumentNullException("donationType");

            // The lookup uses only the Id of the plugin-facing record; no other field is checked,
            // so any record carrying a matching Id resolves to the internal one.
            IDonationType source = ServiceFactory.Instance.ServerEntities.TryGet<IDonationType>(donationType.Id);
            
            Log.Trace("End method TryGetDonationType with " + source);
            return source;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_22_23 // a repeat: the built copy is in OperationServiceInternal.PaymentAndDeviceSources/.DeviceSourcesAndOrganizationById
        /// <summary>
        /// Throwing counterpart of TryGetAdditionalCurrencySource: a missing record raises
        /// EntityNotFoundException instead of returning null, so the result is never null.
        /// </summary>
        internal IAdditionalCurrency GetAdditionalCurrencySource(IxteMexApiV9::IxteMex.Api.Data.Payments.IAdditionalCurrency additionalCurrency)
        {
            Log.Trace("Start method GetAdditionalCurrency with " + additionalCurrency);
            
            if (additionalCurrency == null)
                throw new ArgumentNullException("additionalCurrency");

            // The exception names the plugin-facing interface type, not the internal one, so the
            // error reads in the plugin's terms.
            IAdditionalCurrency source = 
                ServiceFactory.Instance.ServerEntities.TryGet<IAdditionalCurrency>(additionalCurrency.Id) ??
                throw new EntityNotFoundException(additionalCurrency.Id, typeof(IxteMexApiV9::IxteMex.Api.Data.Payments.IAdditionalCurrency));
            
            Log.Trace("End method GetAdditionalCurrency with " + source);
            return source;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_22_23 // a repeat: the built copy is in OperationServiceInternal.PaymentAndDeviceSources/.DeviceSourcesAndOrganizationById
        /// <summary>
        /// Same lookup as GetAdditionalCurrencySource, but a missing record yields null.
        /// </summary>
        internal IAdditionalCurrency TryGetAdditionalCurrencySource(IxteMexApiV9::IxteMex.Api.Data.Payments.IAdditionalCurrency additionalCurrency)
        {
            Log.Trace("Start method TryGetAdditionalCurrency with " + additionalCurrency);

            if (additionalCurrency == null)
                throw new ArgumentNullException("additionalCurrency");

            IAdditionalCurrency source = 
                ServiceFactory.Instance.ServerEntities.TryGet<IAdditionalCurrency>(additionalCurrency.Id);
            
            Log.Trace("End method TryGetAdditionalCurrency with " + source);
            return source;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_22_23 // a repeat: the built copy is in OperationServiceInternal.PaymentAndDeviceSources/.DeviceSourcesAndOrganizationById
        /// <summary>
        /// Throws EntityNotFoundException when the category is absent; the result is never null.
        /// </summary>
        internal ITaxCategory GetTaxCategorySource(IxteMexApiV9::IxteMex.Api.Data.Taxes.ITaxCategory taxCategory)
        {
            Log.Trace("Start method GetTaxCategory with " + taxCategory);
            
            if (taxCategory == null)
                throw new ArgumentNullException("taxCategory");

            ITaxCategory source = 
                ServiceFactory.Instance.ServerEntities.TryGet<ITaxCategory>(taxCategory.Id) ??
                throw new EntityNotFoundException(taxCategory.Id, typeof(IxteMexApiV9::IxteMex.Api.Data.Taxes.ITaxCategory));

            Log.Trace("End method GetTaxCategory with " + source);
            return source;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_22_23 // a repeat: the built copy is in OperationServiceInternal.PaymentAndDeviceSources/.DeviceSourcesAndOrganizationById
        /// <summary>
        /// Null-returning variant; the argument itself must still be non-null.
        /// </summary>
        internal ITaxCategory TryGetTaxCategorySource(IxteMexApiV9::IxteMex.Api.Data.Taxes.ITaxCategory taxCategory)
        {
            Log.Trace("Start method TryGetTaxCategory with " + taxCategory);
            
            if (taxCategory == null)
                throw new ArgumentNullException("taxCategory");

            ITaxCategory source = ServiceFactory.Instance.ServerEntities.TryGet<ITaxCategory>(taxCategory.Id);
            
            Log.Trace("End method TryGetTaxCategory with " + source);
            return source;
        }
#endif

        /// <summary>
        /// Maps the plugin-facing cash register info to the internal cash register record by Id;
#if REPEAT_OF_OperationServiceInternal_GetCashRegisterInfoSource // a repeat: OperationServiceInternal.GetCashRegisterInfoSource is built in OperationServiceInternal.PastOrdersAndExternalOperations.cs
        /// throws when no record matches.
        /// </summary>
        internal ICashRegister GetCashRegisterInfoSource(ICashRegisterInfo cashRegisterInfo)
        {
            Log.Trace("Start method GetCashRegisterInfo with " + cashRegisterInfo);
            
            if (cashRegisterInfo == null)
                throw new ArgumentNullException("cashRegisterInfo");

            ICashRegister source =
                ServiceFactory.Instance.ServerEntities.TryGet<ICashRegister>(cashRegisterInfo.Id) ??
                throw new EntityNotFoundException(cashRegisterInfo.Id, typeof(ICashRegisterInfo));

            Log.Trace("End method GetCashRegisterInfo with " + source);
            return source;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetCashRegisterInfoSource // a repeat: OperationServiceInternal.TryGetCashRegisterInfoSource is built in OperationServiceInternal.PaymentAndDeviceSources.cs
        /// <summary>
        /// Null-returning variant of GetCashRegisterInfoSource.
        /// </summary>
        internal ICashRegister TryGetCashRegisterInfoSource(ICashRegisterInfo cashRegisterInfo)
        {
            Log.Trace("Start method TryGetCashRegisterInfo with " + cashRegisterInfo);
            if (cashRegisterInfo == null)
                throw new ArgumentNullException("cashRegisterInfo");

            ICashRegister source = ServiceFactory.Instance.ServerEntities.TryGet<ICashRegister>(cashRegisterInfo.Id);

            Log.Trace("End method TryGetCashRegisterInfo with " + source);
            return source;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetPrintingDeviceInfoSource // a repeat: OperationServiceInternal.GetPrintingDeviceInfoSource is built in OperationServiceInternal.PrintersAndCafeSessions.cs
        /// <summary>
        /// Throws EntityNotFoundException naming IPrintingDeviceInfo when no printing device has
        /// the Id.
        /// </summary>
        internal IPrintingDevice GetPrintingDeviceInfoSource(IPrintingDeviceInfo printingDeviceInfo)
        {
            Log.Trace("Start method GetPrintingDeviceInfo with " + printingDeviceInfo);
            
            if (printingDeviceInfo == null)
                throw new ArgumentNullException("printingDeviceInfo");

            IPrintingDevice source =
                ServiceFactory.Instance.ServerEntities.TryGet<IPrintingDevice>(printingDeviceInfo.Id) ??
                throw new EntityNotFoundException(printingDeviceInfo.Id, typeof(IxteMexApiV9::IxteMex.Api.Data.Device.IPrintingDeviceInfo));

            Log.Trace("End method GetPrintingDeviceInfo with " + source);
            return source;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetPrintingDeviceInfoSource // a repeat: OperationServiceInternal.TryGetPrintingDeviceInfoSource is built in OperationServiceInternal.PaymentAndDeviceSources.cs
        /// <summary>
        /// Null-returning variant of GetPrintingDeviceInfoSource.
        /// </summary>
        internal IPrintingDevice TryGetPrintingDeviceInfoSource(IPrintingDeviceInfo printingDeviceInfo)
        {
            Log.Trace("Start method TryGetPrintingDeviceInfo with " + printingDeviceInfo);
            
            if (printingDeviceInfo == null)
                throw new ArgumentNullException("printingDeviceInfo");

            IPrintingDevice source = 
                ServiceFactory.Instance.ServerEntities.TryGet<IPrintingDevice>(printingDeviceInfo.Id);
            
            Log.Trace("End method TryGetPrintingDeviceInfo with " + source);
            return source;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_22_23 // a repeat: the built copy is in OperationServiceInternal.PaymentAndDeviceSources/.DeviceSourcesAndOrganizationById
        /// <summary>
        /// Sessions are read from FrontEntities, not ServerEntities as most other lookups here;
        /// switching the store would look the Id up among different records.
        /// </summary>
        internal ICafeSession GetCafeSessionSource(IxteMexApiV9::IxteMex.Api.Data.Device.ICafeSession cafeSession)
        {
            Log.Trace("Start method GetCafeSession with " + cafeSession);
            if (cafeSession == null)
                throw new ArgumentNullException("cafeSession");

            // A session Id not known to FrontEntities raises EntityNotFoundException.
            ICafeSession source =
                 ServiceFactory.Instance.FrontEntities.TryGet<ICafeSession>(cafeSession.Id) ??
                 throw new EntityNotFoundException(cafeSession.Id, typeof(IxteMexApiV9::IxteMex.Api.Data.Device.ICafeSession));

            Log.Trace("End method GetCafeSession with " + source);
            return source;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_22_23 // a repeat: the built copy is in OperationServiceInternal.PaymentAndDeviceSources/.DeviceSourcesAndOrganizationById
        /// <summary>
        /// Null-returning variant, also reading FrontEntities.
        /// </summary>
        internal ICafeSession TryGetCafeSessionSource(IxteMexApiV9::IxteMex.Api.Data.Device.ICafeSession cafeSession)
        {
            Log.Trace("Start method TryGetCafeSession with " + cafeSession);
            if (cafeSession == null)
                throw new ArgumentNullException("cafeSession");

            ICafeSession source = ServiceFactory.Instance.FrontEntities.TryGet<ICafeSession>(cafeSession.Id);

            Log.Trace("End method TryGetCafeSession with " + source);
            return source;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_22_23 // a repeat: the built copy is in OperationServiceInternal.PaymentAndDeviceSources/.DeviceSourcesAndOrganizationById
        /// <summary>
        /// Resolves the nomenclature code from ServerEntities; a missing record throws
        /// EntityNotFoundException.
        /// </summary>
        internal IOuterEconomicActivityNomenclatureCode GetOuterEconomicActivityNomenclatureCodeSource(IxteMexApiV9::IxteMex.Api.Data.Device.IOuterEconomicActivityNomenclatureCode outerEconomicActivityNomenclatureCode) {
            Log.Trace("Start method GetOuterEconomicActivityNomenclatureCode with " + outerEconomicActivityNomenclatureCode);
            if (outerEconomicActivityNomenclatureCode == null) {
                throw new ArgumentNullException("outerEconomicActivityNomenclatureCode");
            }

            IOuterEconomicActivityNomenclatureCode source =
                ServiceFactory.Instance.ServerEntities.TryGet<IOuterEconomicActivityNomenclatureCode>(outerEconomicActivityNomenclatureCode.Id) ??
                throw new EntityNotFoundException(outerEconomicActivityNomenclatureCode.Id, typeof(IxteMexApiV9::IxteMex.Api.Data.Device.IOuterEconomicActivityNomenclatureCode));

            Log.Trace("End method GetOuterEconomicActivityNomenclatureCode with " + source);
            return source;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_22_23 // a repeat: the built copy is in OperationServiceInternal.PaymentAndDeviceSources/.DeviceSourcesAndOrganizationById
        /// <summary>
        /// Null-returning variant of GetOuterEconomicActivityNomenclatureCodeSource.
        /// </summary>
        internal IOuterEconomicActivityNomenclatureCode TryGetOuterEconomicActivityNomenclatureCodeSource(IxteMexApiV9::IxteMex.Api.Data.Device.IOuterEconomicActivityNomenclatureCode outerEconomicActivityNomenclatureCode) {
            Log.Trace("Start method TryGetOuterEconomicActivityNomenclatureCode with " + outerEconomicActivityNomenclatureCode);
            if (outerEconomicActivityNomenclatureCode == null) {
                throw new ArgumentNullException("outerEconomicActivityNomenclatureCode");
            }

            IOuterEconomicActivityNomenclatureCode source =
                ServiceFactory.Instance.ServerEntities.TryGet<IOuterEconomicActivityNomenclatureCode>(outerEconomicActivityNomenclatureCode.Id);

            Log.Trace("End method TryGetOuterEconomicActivityNomenclatureCode with " + source);
            return source;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_22_23 // a repeat: the built copy is in OperationServiceInternal.PaymentAndDeviceSources/.DeviceSourcesAndOrganizationById
        /// <summary>
        /// Throws EntityNotFoundException when no waiter team has the Id.
        /// </summary>
        internal IWaiterTeam GetWaiterTeamSource(IxteMexApiV9::IxteMex.Api.Data.Device.IWaiterTeam waiterTeam)
        {
            Log.Trace("Start method GetWaiterTeam with " + waiterTeam);
            
            if (waiterTeam == null)
                throw new ArgumentNullException("waiterTeam");

            IWaiterTeam source = ServiceFactory.Instance.ServerEntities.TryGet<IWaiterTeam>(waiterTeam.Id) ??
                                 throw new EntityNotFoundException(waiterTeam.Id, typeof(IxteMexApiV9::IxteMex.Api.Data.Device.IWaiterTeam));

            Log.Trace("End method GetWaiterTeam with " + source);
            return source;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_22_23 // a repeat: the built copy is in OperationServiceInternal.PaymentAndDeviceSources/.DeviceSourcesAndOrganizationById
        /// <summary>
        /// Null-returning variant of GetWaiterTeamSource.
        /// </summary>
        internal IWaiterTeam TryGetWaiterTeamSource(IxteMexApiV9::IxteMex.Api.Data.Device.IWaiterTeam waiterTeam)
        {
            Log.Trace("Start method TryGetWaiterTeam with " + waiterTeam);
            
            if (waiterTeam == null)
                throw new ArgumentNullException("waiterTeam");

            IWaiterTeam source = ServiceFactory.Instance.ServerEntities.TryGet<IWaiterTeam>(waiterTeam.Id);

            Log.Trace("End method TryGetWaiterTeam with " + source);
            return source;
        }
#endif

        /// <summary>
        /// Documents, like cafe sessions, are read from FrontEntities rather than ServerEntities.
        /// </summary>
        internal IDocumentEntity GetDocumentSource(IxteMexApiV9::IxteMex.Api.Data.Documents.IDocument document)
        {
            Log.Trace("Start method GetDocument with " + document);

            if (document == null)
                throw new ArgumentNullException("document");

            IDocumentEntity source = ServiceFactory.Instance.FrontEntities.TryGet<IDocumentEntity>(document.Id) ??
                                     throw new EntityNotFoundException(document.Id, typeof(IxteMexApiV9::IxteMex.Api.Data.Documents.IDocument));

            Log.Trace("End method GetDocument with " + source);
            return source;
        }

        /// <summary>
        /// Null-returning variant of GetDocumentSource.
        /// </summary>
        internal IDocumentEntity TryGetDocumentSource(IxteMexApiV9::IxteMex.Api.Data.Documents.IDocument document)
        {
            Log.Trace("Start method TryGetDocument with " + document);

            if (document == null)
                throw new ArgumentNullException("document");

            IDocumentEntity source = ServiceFactory.Instance.FrontEntities.TryGet<IDocumentEntity>(document.Id);

            Log.Trace("End method TryGetDocument with " + source);
            return source;
        }

        #region Security
#if REPEAT_OF_OperationServiceInternal_TryGetUserById // a repeat: OperationServiceInternal.TryGetUserById is built in OperationServiceInternal.DeviceSourcesAndOrganizationById.cs
        /// <summary>
        /// Id-based lookups take a Guid, so there is no null argument check. The Projector result
        /// is what gets logged and returned; a missing record reaches here only as what CreateFrom
        /// returns for null, which the Get variant treats as "not found".
        /// </summary>
        public IUser TryGetUserById(Guid id)
        {
            Log.Trace("Start method TryGetUserById with " + id);
            
            var user = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IUser>(id);
            // A new Projector is created per call; no projector state is kept between lookups.
            var result = new Projector().CreateFrom(user);
            
            Log.Trace("End method TryGetUserById with " + result);
            return result;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetUserById // a repeat: OperationServiceInternal.GetUserById is built in OperationServiceInternal.DeviceSourcesAndOrganizationById.cs
        /// <summary>
        /// Relies on TryGetUserById returning null for a missing user; the trace lines are written
        /// by the inner call before this throws.
        /// </summary>
        public IUser GetUserById(Guid id)
        {
            return TryGetUserById(id) ?? throw new EntityNotFoundException(id, typeof(IUser));
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetRoleById // a repeat: OperationServiceInternal.TryGetRoleById is built in OperationServiceInternal.DeviceSourcesAndOrganizationById.cs
        /// <summary>
        /// Same pattern as TryGetUserById, for roles.
        /// </summary>
        public IRole TryGetRoleById(Guid id)
        {
            Log.Trace("Start method TryGetRoleById with " + id);
            
            var role = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRole>(id);
            var result = new Projector().CreateFrom(role);
            
            Log.Trace("End method TryGetRoleById with " + result);
            return result;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetRoleById // a repeat: OperationServiceInternal.GetRoleById is built in OperationServiceInternal.DeviceSourcesAndOrganizationById.cs
        /// <summary>
        /// Throws EntityNotFoundException when TryGetRoleById yields null.
        /// </summary>
        public IRole GetRoleById(Guid id)
        {
            return TryGetRoleById(id) ?? throw new EntityNotFoundException(id, typeof(IRole));
        }
#endif
        #endregion

        #region Organization
#if REPEAT_OF_OperationServiceInternal_TryGetTableById // a repeat: OperationServiceInternal.TryGetTableById is built in OperationServiceInternal.DeviceSourcesAndOrganizationById.cs
        /// <summary>
        /// The internal Brarovo.CashServer.Services.Data.ITable is projected to the plugin-facing
        /// ITable aliased above; the two share a name, so the full name is needed here.
        /// </summary>
        public ITable TryGetTableById(Guid id)
        {
            Log.Trace("Start method TryGetTableById with " + id);
            
            var table = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITable>(id);
            var result = new Projector().CreateFrom(table);
            
            Log.Trace("End method TryGetTableById with " + result);
            return result;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetTableById // a repeat: OperationServiceInternal.GetTableById is built in OperationServiceInternal.DeviceSourcesAndOrganizationById.cs
        /// <summary>
        /// Throws EntityNotFoundException when TryGetTableById yields null.
        /// </summary>
        public ITable GetTableById(Guid id)
        {
            return TryGetTableById(id) ?? throw new EntityNotFoundException(id, typeof(ITable));
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetRestaurantSectionById // a repeat: OperationServiceInternal.TryGetRestaurantSectionById is built in OperationServiceInternal.DeviceSourcesAndOrganizationById.cs
        /// <summary>
        /// Looks up the hall section in ServerEntities and projects it to the plugin-facing type.
        /// </summary>
        public IRestaurantSection TryGetRestaurantSectionById(Guid id)
        {
            Log.Trace("Start method TryGetRestaurantSectionById with " + id);
            
            var section = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRestaurantSection>(id);
            var result = new Projector().CreateFrom(section);
            
            Log.Trace("End method TryGetRestaurantSectionById with " + result);
            return result;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetRestaurantSectionById // a repeat: OperationServiceInternal.GetRestaurantSectionById is built in OperationServiceInternal.DeviceSourcesAndOrganizationById.cs
        /// <summary>
        /// Throws EntityNotFoundException when TryGetRestaurantSectionById yields null.
        /// </summary>
        public IRestaurantSection GetRestaurantSectionById(Guid id)
        {
            return TryGetRestaurantSectionById(id) ?? throw new EntityNotFoundException(id, typeof(IRestaurantSection));
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetTerminalsGroupById // a repeat: OperationServiceInternal.TryGetTerminalsGroupById is built in OperationServiceInternal.DeviceSourcesAndOrganizationById.cs
        /// <summary>
        /// Terminal groups are stored internally as IGroup and projected to ITerminalsGroup.
        /// </summary>
        public ITerminalsGroup TryGetTerminalsGroupById(Guid id)
        {
            Log.Trace("Start method TryGetTerminalsGroupById with " + id);
            
            var group = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IGroup>(id);
            var result = new Projector().CreateFrom(group);
            
            Log.Trace("End method TryGetTerminalsGroupById with " + result);
            return result;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetTerminalsGroupById // a repeat: OperationServiceInternal.GetTerminalsGroupById is built in OperationServiceInternal.DeviceSourcesAndOrganizationById.cs
        /// <summary>
        /// Throws EntityNotFoundException when TryGetTerminalsGroupById yields null.
        /// </summary>
        public ITerminalsGroup GetTerminalsGroupById(Guid id)
        {
            return TryGetTerminalsGroupById(id) ?? throw new EntityNotFoundException(id, typeof(ITerminalsGroup));
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetTerminalById // a repeat: OperationServiceInternal.TryGetTerminalById is built in OperationServiceInternal.DeviceSourcesAndOrganizationById.cs
        /// <summary>
        /// Looks up the terminal in ServerEntities and projects it to the plugin-facing ITerminal.
        /// </summary>
        public ITerminal TryGetTerminalById(Guid id)
        {
            Log.Trace("Start method TryGetTerminalById with " + id);
            
            var terminal = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITerminal>(id);
            var result = new Projector().CreateFrom(terminal);
            
            Log.Trace("End method TryGetTerminalById with " + result);
            return result;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetTerminalById // a repeat: OperationServiceInternal.GetTerminalById is built in OperationServiceInternal.DeviceSourcesAndOrganizationById.cs
        /// <summary>
        /// Throws EntityNotFoundException when TryGetTerminalById yields null.
        /// </summary>
        public ITerminal GetTerminalById(Guid id)
        {
            return TryGetTerminalById(id) ?? throw new EntityNotFoundException(id, typeof(ITerminal));
        }
#endif
        #endregion
    }
}
