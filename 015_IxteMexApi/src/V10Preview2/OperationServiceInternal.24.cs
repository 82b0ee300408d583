/*
 * Maps objects that plugins pass in back to the server's own entities, and looks up server
 * entities by Guid and projects them into the plugin-facing API types. The "Source" methods read
 * the argument's Id and fetch it with TryGet from ServiceFactory.Instance, from ServerEntities or
 * FrontEntities depending on the type; each Get variant throws EntityNotFoundException when
 * nothing is found, while the TryGet variant returns null. The by-id methods fetch a server
 * entity, convert it with a fresh Data.Projector, and each Get wrapper delegates to its TryGet
 * partner. Every method that does a lookup writes paired Start/End trace entries tagged with the
 * plugin's Name and a per-call id.
 */
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V10Preview2 {
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
        /// <summary>
        /// Resolves an API tax category to the server's ITaxCategory by Id and returns null when no
        /// such entity exists, so callers must handle null themselves.
        /// </summary>
        internal ITaxCategory TryGetTaxCategorySource(Api.Data.Taxes.ITaxCategory taxCategory) {
			// The trace level is read once per call, so the GUID and the string formatting below
			// cost nothing when tracing is off.
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			// The GUID ties the Start and End entries of one call together when calls from several
			// plugins interleave in the log; it stays empty when tracing is off and is then never
			// written.
			string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled) {
				// The null-conditional Id lets the Start entry be logged even for a null argument,
				// because validation only happens on the next line; a null argument therefore logs
				// an empty Id and then throws.
				Log.Trace(string.Format("Start method TryGetTaxCategorySource from plugin “{0}” with taxCategory=\"{1}\" ({2})", plugin.Name, taxCategory?.Id, callId));
			}
            // This check must stay before the lookup, because reading taxCategory.Id on a null
            // argument would raise NullReferenceException instead of ArgumentNullException.
            if (taxCategory == null) throw new ArgumentNullException(nameof(taxCategory));
            // ServerEntities.TryGet returns the entity for the Id or null, and that value is
            // passed straight back without any projection.
            ITaxCategory source = ServiceFactory.Instance.ServerEntities.TryGet<ITaxCategory>(taxCategory.Id);
			if (isTraceEnabled) {
				// Reached only when nothing threw; string.Format prints a null source as an empty
				// string, so a miss shows up as an End entry with nothing after "with".
				Log.Trace(string.Format("End method TryGetTaxCategorySource from plugin “{0}” with {1} ({2})", plugin.Name, source, callId));
			}
			return source;
		}

        /// <summary>
        /// Strict counterpart of TryGetCashRegisterInfoSource: same lookup, but a missing register
        /// becomes an exception instead of a null return.
        /// </summary>
        internal ICashRegister GetCashRegisterInfoSource(Api.Data.Device.ICashRegisterInfo cashRegisterInfo) {
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled) {
				Log.Trace(string.Format("Start method GetCashRegisterInfoSource from plugin “{0}” with cashRegisterInfo=\"{1}\" ({2})", plugin.Name, cashRegisterInfo?.Id, callId));
			}
            if (cashRegisterInfo == null) throw new ArgumentNullException(nameof(cashRegisterInfo));
            // The exception carries the API interface type ICashRegisterInfo rather than the
            // server ICashRegister type, so the error names the type the plugin passed in.
            ICashRegister source = ServiceFactory.Instance.ServerEntities.TryGet<ICashRegister>(cashRegisterInfo.Id) ?? throw new EntityNotFoundException(cashRegisterInfo.Id, typeof(Api.Data.Device.ICashRegisterInfo));
			if (isTraceEnabled) {
				Log.Trace(string.Format("End method GetCashRegisterInfoSource from plugin “{0}” with {1} ({2})", plugin.Name, source, callId));
			}
			return source;
		}

        /// <summary>
        /// Same lookup as GetCashRegisterInfoSource, but a missing register yields null and the End
        /// trace still runs.
        /// </summary>
        internal ICashRegister TryGetCashRegisterInfoSource(Api.Data.Device.ICashRegisterInfo cashRegisterInfo) {
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled) {
				Log.Trace(string.Format("Start method TryGetCashRegisterInfoSource from plugin “{0}” with cashRegisterInfo=\"{1}\" ({2})", plugin.Name, cashRegisterInfo?.Id, callId));
			}
            if (cashRegisterInfo == null) throw new ArgumentNullException(nameof(cashRegisterInfo));
            ICashRegister source = ServiceFactory.Instance.ServerEntities.TryGet<ICashRegister>(cashRegisterInfo.Id);
			if (isTraceEnabled) {
				Log.Trace(string.Format("End method TryGetCashRegisterInfoSource from plugin “{0}” with {1} ({2})", plugin.Name, source, callId));
			}
			return source;
		}

        /// <summary>
        /// Resolves an API printing-device description to the server IPrintingDevice and throws
        /// when the Id is unknown.
        /// </summary>
        internal IPrintingDevice GetPrintingDeviceInfoSource(Api.Data.Device.IPrintingDeviceInfo printingDeviceInfo) {
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled) {
				Log.Trace(string.Format("Start method GetPrintingDeviceInfoSource from plugin “{0}” with printingDeviceInfo=\"{1}\" ({2})", plugin.Name, printingDeviceInfo?.Id, callId));
			}
            // The parameter name is given as a literal here instead of nameof; the resulting
            // exception is the same, but the literal will not follow a rename of the parameter.
            if (printingDeviceInfo == null) throw new ArgumentNullException("printingDeviceInfo");
            // On a miss the exception reports the Id together with IPrintingDeviceInfo, the API
            // type, not the server type.
            IPrintingDevice source = ServiceFactory.Instance.ServerEntities.TryGet<IPrintingDevice>(printingDeviceInfo.Id) ?? throw new EntityNotFoundException(printingDeviceInfo.Id, typeof(Api.Data.Device.IPrintingDeviceInfo));
			if (isTraceEnabled) {
				Log.Trace(string.Format("End method GetPrintingDeviceInfoSource from plugin “{0}” with {1} ({2})", plugin.Name, source, callId));
			}
			return source;
		}

        /// <summary>
        /// Non-throwing form of GetPrintingDeviceInfoSource; null means no printing device with
        /// this Id exists on the server.
        /// </summary>
        internal IPrintingDevice TryGetPrintingDeviceInfoSource(Api.Data.Device.IPrintingDeviceInfo printingDeviceInfo) {
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled) {
				Log.Trace(string.Format("Start method TryGetPrintingDeviceInfoSource from plugin “{0}” with printingDeviceInfo=\"{1}\" ({2})", plugin.Name, printingDeviceInfo?.Id, callId));
			}
            if (printingDeviceInfo == null) throw new ArgumentNullException(nameof(printingDeviceInfo));
            IPrintingDevice source = ServiceFactory.Instance.ServerEntities.TryGet<IPrintingDevice>(printingDeviceInfo.Id);
			if (isTraceEnabled) {
				Log.Trace(string.Format("End method TryGetPrintingDeviceInfoSource from plugin “{0}” with {1} ({2})", plugin.Name, source, callId));
			}
			return source;
		}

        /// <summary>
        /// Cafe sessions are looked up in FrontEntities, not ServerEntities, so a session present
        /// only in the other store is reported as not found.
        /// </summary>
        internal ICafeSession GetCafeSessionSource(Api.Data.Device.ICafeSession cafeSession) {
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled) {
				Log.Trace(string.Format("Start method GetCafeSessionSource from plugin “{0}” with cafeSession=\"{1}\" ({2})", plugin.Name, cafeSession?.Id, callId));
			}
            if (cafeSession == null) throw new ArgumentNullException(nameof(cafeSession));
            // The null-coalescing throw turns a TryGet miss into EntityNotFoundException before
            // the End trace, so no End entry is written for a missing session.
            ICafeSession source = ServiceFactory.Instance.FrontEntities.TryGet<ICafeSession>(cafeSession.Id) ?? throw new EntityNotFoundException(cafeSession.Id, typeof(Api.Data.Device.ICafeSession));
			if (isTraceEnabled) {
				Log.Trace(string.Format("End method GetCafeSessionSource from plugin “{0}” with {1} ({2})", plugin.Name, source, callId));
			}
			return source;
		}

        /// <summary>
        /// Returns null instead of throwing when FrontEntities has no session with this Id.
        /// </summary>
        internal ICafeSession TryGetCafeSessionSource(Api.Data.Device.ICafeSession cafeSession) {
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled) {
				Log.Trace(string.Format("Start method TryGetCafeSessionSource from plugin “{0}” with cafeSession=\"{1}\" ({2})", plugin.Name, cafeSession?.Id, callId));
			}
            if (cafeSession == null) throw new ArgumentNullException(nameof(cafeSession));
            ICafeSession source = ServiceFactory.Instance.FrontEntities.TryGet<ICafeSession>(cafeSession.Id);
			if (isTraceEnabled) {
				Log.Trace(string.Format("End method TryGetCafeSessionSource from plugin “{0}” with {1} ({2})", plugin.Name, source, callId));
			}
			return source;
		}

        /// <summary>
        /// Resolves an API nomenclature-code object to the server entity with the same Id from
        /// ServerEntities, throwing when it is absent.
        /// </summary>
        internal IOuterEconomicActivityNomenclatureCode GetOuterEconomicActivityNomenclatureCodeSource(Api.Data.Device.IOuterEconomicActivityNomenclatureCode outerEconomicActivityNomenclatureCode) {
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled) {
				Log.Trace(string.Format("Start method GetOuterEconomicActivityNomenclatureCodeSource from plugin “{0}” with outerEconomicActivityNomenclatureCode=\"{1}\" ({2})", plugin.Name, outerEconomicActivityNomenclatureCode?.Id, callId));
			}
            // Literal parameter name again; it must match the parameter spelling by hand if the
            // parameter is ever renamed.
            if (outerEconomicActivityNomenclatureCode == null) throw new ArgumentNullException("outerEconomicActivityNomenclatureCode");
            IOuterEconomicActivityNomenclatureCode source = ServiceFactory.Instance.ServerEntities.TryGet<IOuterEconomicActivityNomenclatureCode>(outerEconomicActivityNomenclatureCode.Id) ?? throw new EntityNotFoundException(outerEconomicActivityNomenclatureCode.Id, typeof(Api.Data.Device.IOuterEconomicActivityNomenclatureCode));
			if (isTraceEnabled) {
				Log.Trace(string.Format("End method GetOuterEconomicActivityNomenclatureCodeSource from plugin “{0}” with {1} ({2})", plugin.Name, source, callId));
			}
			return source;
		}

        /// <summary>
        /// Non-throwing variant; a null result simply means no server entity with that Id.
        /// </summary>
        internal IOuterEconomicActivityNomenclatureCode TryGetOuterEconomicActivityNomenclatureCodeSource(Api.Data.Device.IOuterEconomicActivityNomenclatureCode outerEconomicActivityNomenclatureCode) {
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled) {
				Log.Trace(string.Format("Start method TryGetOuterEconomicActivityNomenclatureCodeSource from plugin “{0}” with outerEconomicActivityNomenclatureCode=\"{1}\" ({2})", plugin.Name, outerEconomicActivityNomenclatureCode?.Id, callId));
			}
            if (outerEconomicActivityNomenclatureCode == null) throw new ArgumentNullException(nameof(outerEconomicActivityNomenclatureCode));
            IOuterEconomicActivityNomenclatureCode source = ServiceFactory.Instance.ServerEntities.TryGet<IOuterEconomicActivityNomenclatureCode>(outerEconomicActivityNomenclatureCode.Id);
			if (isTraceEnabled) {
				Log.Trace(string.Format("End method TryGetOuterEconomicActivityNomenclatureCodeSource from plugin “{0}” with {1} ({2})", plugin.Name, source, callId));
			}
			return source;
		}

        /// <summary>
        /// Resolves an API waiter team to the server IWaiterTeam from ServerEntities, throwing
        /// EntityNotFoundException for an unknown Id.
        /// </summary>
        internal IWaiterTeam GetWaiterTeamSource(Api.Data.Device.IWaiterTeam waiterTeam) {
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled) {
				Log.Trace(string.Format("Start method GetWaiterTeamSource from plugin “{0}” with waiterTeam=\"{1}\" ({2})", plugin.Name, waiterTeam?.Id, callId));
			}
            if (waiterTeam == null) throw new ArgumentNullException(nameof(waiterTeam));
            IWaiterTeam source = ServiceFactory.Instance.ServerEntities.TryGet<IWaiterTeam>(waiterTeam.Id) ?? throw new EntityNotFoundException(waiterTeam.Id, typeof(Api.Data.Device.IWaiterTeam));
			if (isTraceEnabled) {
				Log.Trace(string.Format("End method GetWaiterTeamSource from plugin “{0}” with {1} ({2})", plugin.Name, source, callId));
			}
			return source;
		}

        /// <summary>
        /// Same lookup as GetWaiterTeamSource; a miss returns null.
        /// </summary>
        internal IWaiterTeam TryGetWaiterTeamSource(Api.Data.Device.IWaiterTeam waiterTeam) {
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled) {
				Log.Trace(string.Format("Start method TryGetWaiterTeamSource from plugin “{0}” with waiterTeam=\"{1}\" ({2})", plugin.Name, waiterTeam?.Id, callId));
			}
            if (waiterTeam == null) throw new ArgumentNullException(nameof(waiterTeam));
            IWaiterTeam source = ServiceFactory.Instance.ServerEntities.TryGet<IWaiterTeam>(waiterTeam.Id);
			if (isTraceEnabled) {
				Log.Trace(string.Format("End method TryGetWaiterTeamSource from plugin “{0}” with {1} ({2})", plugin.Name, source, callId));
			}
			return source;
		}

        /// <summary>
        /// Documents come from FrontEntities and are returned as IDocumentEntity, the general
        /// document entity type; the caller gets no narrower document type from this method.
        /// </summary>
        internal IDocumentEntity GetDocumentSource(Api.Data.Documents.IDocument document) {
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled) {
				Log.Trace(string.Format("Start method GetDocumentSource from plugin “{0}” with document=\"{1}\" ({2})", plugin.Name, document?.Id, callId));
			}
            if (document == null) throw new ArgumentNullException(nameof(document));
            // A missing document raises EntityNotFoundException typed with the API IDocument,
            // which is the type the caller supplied.
            IDocumentEntity source = ServiceFactory.Instance.FrontEntities.TryGet<IDocumentEntity>(document.Id) ?? throw new EntityNotFoundException(document.Id, typeof(Api.Data.Documents.IDocument));
			if (isTraceEnabled) {
				Log.Trace(string.Format("End method GetDocumentSource from plugin “{0}” with {1} ({2})", plugin.Name, source, callId));
			}
			return source;
		}

        /// <summary>
        /// Non-throwing form of GetDocumentSource against FrontEntities; null signals an unknown
        /// document Id.
        /// </summary>
        internal IDocumentEntity TryGetDocumentSource(Api.Data.Documents.IDocument document) {
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled) {
				Log.Trace(string.Format("Start method TryGetDocumentSource from plugin “{0}” with document=\"{1}\" ({2})", plugin.Name, document?.Id, callId));
			}
            if (document == null) throw new ArgumentNullException(nameof(document));
            IDocumentEntity source = ServiceFactory.Instance.FrontEntities.TryGet<IDocumentEntity>(document.Id);
			if (isTraceEnabled) {
				Log.Trace(string.Format("End method TryGetDocumentSource from plugin “{0}” with {1} ({2})", plugin.Name, source, callId));
			}
			return source;
		}

		/// <summary>
		/// Unlike the Source methods, this takes a raw Guid; Guid is a value type, so there is no
		/// null check, and Guid.Empty goes to TryGet like any other id.
		/// </summary>
		public Api.Data.Security.IUser TryGetUserById(Guid id) {
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled) {
				Log.Trace(string.Format("Start method TryGetUserById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, callId));
			}
            // The server-side user is fetched first; it may be null when no user has this id.
            Brarovo.CashServer.Services.Data.IUser source = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IUser>(id);
            // A new Projector is created on every call to turn the server user into the API user;
            // whatever CreateFrom returns for a null source is what the caller receives.
            Api.Data.Security.IUser result = new Data.Projector().CreateFrom(source);
			if (isTraceEnabled) {
				Log.Trace(string.Format("End method TryGetUserById from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
			}
			return result;
		}

		public Api.Data.Security.IUser GetUserById(Guid id) {
            // Has no tracing of its own; the Start/End entries come from TryGetUserById, and the
            // exception is raised only when that method returns null.
            return TryGetUserById(id) ?? throw new EntityNotFoundException(id, typeof(Api.Data.Security.IUser));
		}

		/// <summary>
		/// Looks up a server role by id and projects it into the API IRole with a new Projector, in
		/// the same steps as TryGetUserById.
		/// </summary>
		public Api.Data.Security.IRole TryGetRoleById(Guid id) {
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled) {
				Log.Trace(string.Format("Start method TryGetRoleById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, callId));
			}
            // Reads from ServerEntities; the result can be null for an unknown id and is passed to
            // CreateFrom unchanged.
            Brarovo.CashServer.Services.Data.IRole source = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRole>(id);
            Api.Data.Security.IRole result = new Data.Projector().CreateFrom(source);
			if (isTraceEnabled) {
				Log.Trace(string.Format("End method TryGetRoleById from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
			}
			return result;
		}

		public Api.Data.Security.IRole GetRoleById(Guid id) {
            // Strict wrapper: throws EntityNotFoundException with the API IRole type when
            // TryGetRoleById yields null.
            return TryGetRoleById(id) ?? throw new EntityNotFoundException(id, typeof(Api.Data.Security.IRole));
		}

		/// <summary>
		/// Fetches a server ITable by id and returns its projection as the API Sections.ITable.
		/// </summary>
		public Api.Data.Organization.Sections.ITable TryGetTableById(Guid id) {
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled) {
				Log.Trace(string.Format("Start method TryGetTableById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, callId));
			}
            // The fully qualified names matter here: both the server and API namespaces declare
            // ITable, so dropping the qualification would make the name ambiguous.
            Brarovo.CashServer.Services.Data.ITable source = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITable>(id);
            Api.Data.Organization.Sections.ITable result = new Data.Projector().CreateFrom(source);
			if (isTraceEnabled) {
				Log.Trace(string.Format("End method TryGetTableById from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
			}
			return result;
		}

		public Api.Data.Organization.Sections.ITable GetTableById(Guid id) {
            // Throws only when TryGetTableById returns null; it adds no lookup of its own.
            return TryGetTableById(id) ?? throw new EntityNotFoundException(id, typeof(Api.Data.Organization.Sections.ITable));
		}

		/// <summary>
		/// Fetches a server restaurant section by id and projects it to the API IRestaurantSection,
		/// tracing the projected result.
		/// </summary>
		public Api.Data.Organization.Sections.IRestaurantSection TryGetRestaurantSectionById(Guid id) {
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled) {
				Log.Trace(string.Format("Start method TryGetRestaurantSectionById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, callId));
			}
            // The lookup goes to ServerEntities, like all the by-id methods here.
            Brarovo.CashServer.Services.Data.IRestaurantSection source = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRestaurantSection>(id);
            Api.Data.Organization.Sections.IRestaurantSection result = new Data.Projector().CreateFrom(source);
			if (isTraceEnabled) {
				Log.Trace(string.Format("End method TryGetRestaurantSectionById from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
			}
			return result;
		}

		public Api.Data.Organization.Sections.IRestaurantSection GetRestaurantSectionById(Guid id) {
            // Turns a null from TryGetRestaurantSectionById into EntityNotFoundException carrying
            // the id and the API section type.
            return TryGetRestaurantSectionById(id) ?? throw new EntityNotFoundException(id, typeof(Api.Data.Organization.Sections.IRestaurantSection));
		}

		/// <summary>
		/// A terminals group is stored on the server as IGroup; this method fetches that entity and
		/// projects it into the API ITerminalsGroup.
		/// </summary>
		public Api.Data.Organization.ITerminalsGroup TryGetTerminalsGroupById(Guid id) {
			bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isTraceEnabled) {
				Log.Trace(string.Format("Start method TryGetTerminalsGroupById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, callId));
			}
            // The server type is IGroup, not a type named after terminals groups, so a change to
            // the storage type must be made here and in the projection.
            Brarovo.CashServer.Services.Data.IGroup source = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IGroup>(id);
            // The End trace logs the projected ITerminalsGroup rather than the raw IGroup, so the
            // log shows what the plugin receives.
            Api.Data.Organization.ITerminalsGroup result = new Data.Projector().CreateFrom(source);
			if (isTraceEnabled) {
				Log.Trace(string.Format("End method TryGetTerminalsGroupById from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
			}
			return result;
		}

		public Api.Data.Organization.ITerminalsGroup GetTerminalsGroupById(Guid id) {
            // Strict wrapper over TryGetTerminalsGroupById; the exception names the API
            // ITerminalsGroup type, not the server IGroup.
            return TryGetTerminalsGroupById(id) ?? throw new EntityNotFoundException(id, typeof(Api.Data.Organization.ITerminalsGroup));
		}
	}
}
