/*
 * Translates between the objects that plugins see and the server's internal entities, in both
 * directions. Each `*Source` method takes an API object, looks up the internal entity with the
 * same `Id`, and returns it. Each `*ById` method takes a `Guid`, looks up the internal entity, and
 * turns it into an API object with a new `Projector`. In both groups, `Get` variants throw
 * `EntityNotFoundException` when nothing is found, while `TryGet` variants return the raw result.
 * Every traced method writes a Start and an End line at Trace level, paired by one random guid per
 * call and labelled with the `plugin` field's `Name`.
 */
extern alias IxteMexApiV10Preview1;
using System;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common.Log;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Documents;
using IxteMex.Api.V10Preview1.Data;
using IUser = IxteMexApiV10Preview1::IxteMex.Api.Data.Security.IUser;
using IRole = IxteMexApiV10Preview1::IxteMex.Api.Data.Security.IRole;
using ITable = IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections.ITable;
using ITerminal = IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.ITerminal;
using IConception = IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.IConception;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    internal sealed partial class OperationServiceInternal : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Resolves an API cash register info to the internal `ICashRegister` in `ServerEntities`,
        /// matching by `Id` alone. It returns whatever `TryGet` yields for that id and throws only
        /// on a null argument.
        /// </summary>
        internal ICashRegister TryGetCashRegisterInfoSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Device.ICashRegisterInfo cashRegisterInfo)
        {
            // The level check runs once per call, so when Trace is off no guid is created and no
            // message is formatted. When it is on, the guid ties this call's Start and End lines
            // together even if other calls write log lines in between.
            bool tracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string traceGuid = tracing ? Guid.NewGuid().ToString() : String.Empty;
            // `?.Id` keeps the Start line from failing on a null argument, so a null call is still
            // logged before the check below throws.
            if (tracing)
                Log.Trace(String.Format("Start method TryGetCashRegisterInfoSource from plugin “{0}” with cashRegisterInfo=\"{1}\" ({2})", plugin.Name, cashRegisterInfo?.Id, traceGuid));
            // The null check comes after the Start trace. A failing call therefore leaves a Start
            // line with an empty id and no End line.
            if (cashRegisterInfo == null)
                throw new ArgumentNullException("cashRegisterInfo");

            // Only `Id` is read from the argument; every other property of the passed object is
            // ignored by the lookup.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<ICashRegister>(cashRegisterInfo.Id);

            // The End line is skipped whenever the lookup or the argument check throws, so a Start
            // without a matching End in the log marks a call that failed.
            if (tracing)
                Log.Trace(String.Format("End method TryGetCashRegisterInfoSource from plugin “{0}” with {1} ({2})", plugin.Name, result, traceGuid));
            return result;
        }

        /// <summary>
        /// Resolves a printing device info to the internal `IPrintingDevice` in `ServerEntities`.
        /// Unlike `TryGetPrintingDeviceInfoSource`, it never returns null: a missing entity becomes
        /// an exception.
        /// </summary>
        internal IPrintingDevice GetPrintingDeviceInfoSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Device.IPrintingDeviceInfo printingDeviceInfo)
        {
            bool tracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string traceGuid = tracing ? Guid.NewGuid().ToString() : String.Empty;
            if (tracing)
                Log.Trace(String.Format("Start method GetPrintingDeviceInfoSource from plugin “{0}” with printingDeviceInfo=\"{1}\" ({2})", plugin.Name, printingDeviceInfo?.Id, traceGuid));
            if (printingDeviceInfo == null)
                throw new ArgumentNullException("printingDeviceInfo");

            // The exception names the API interface type, not the internal `IPrintingDevice`, so
            // the error describes the object the plugin passed in.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<IPrintingDevice>(printingDeviceInfo.Id)
                ?? throw new EntityNotFoundException(printingDeviceInfo.Id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Device.IPrintingDeviceInfo));

            if (tracing)
                Log.Trace(String.Format("End method GetPrintingDeviceInfoSource from plugin “{0}” with {1} ({2})", plugin.Name, result, traceGuid));
            return result;
        }

        /// <summary>
        /// Same lookup as `GetPrintingDeviceInfoSource`, but a missing entity comes back as
        /// whatever `TryGet` returns instead of an exception. Callers must handle that result
        /// themselves.
        /// </summary>
        internal IPrintingDevice TryGetPrintingDeviceInfoSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Device.IPrintingDeviceInfo printingDeviceInfo)
        {
            bool tracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string traceGuid = tracing ? Guid.NewGuid().ToString() : String.Empty;
            if (tracing)
                Log.Trace(String.Format("Start method TryGetPrintingDeviceInfoSource from plugin “{0}” with printingDeviceInfo=\"{1}\" ({2})", plugin.Name, printingDeviceInfo?.Id, traceGuid));
            if (printingDeviceInfo == null)
                throw new ArgumentNullException("printingDeviceInfo");

            // Same store and key as the throwing variant, so the two methods differ only in how a
            // miss is reported.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<IPrintingDevice>(printingDeviceInfo.Id);

            if (tracing)
                Log.Trace(String.Format("End method TryGetPrintingDeviceInfoSource from plugin “{0}” with {1} ({2})", plugin.Name, result, traceGuid));
            return result;
        }

        /// <summary>
        /// Cafe sessions are read from `FrontEntities`, not `ServerEntities` as the device lookups
        /// above are. Switching the store here would make existing sessions appear missing.
        /// </summary>
        internal ICafeSession GetCafeSessionSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Device.ICafeSession cafeSession)
        {
            bool tracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string traceGuid = tracing ? Guid.NewGuid().ToString() : String.Empty;
            if (tracing)
                Log.Trace(String.Format("Start method GetCafeSessionSource from plugin “{0}” with cafeSession=\"{1}\" ({2})", plugin.Name, cafeSession?.Id, traceGuid));
            if (cafeSession == null)
                throw new ArgumentNullException("cafeSession");

            // The exception reports the session's `Id` together with the API `ICafeSession` type.
            var result = ServiceFactory.Instance.FrontEntities.TryGet<ICafeSession>(cafeSession.Id)
                ?? throw new EntityNotFoundException(cafeSession.Id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Device.ICafeSession));

            if (tracing)
                Log.Trace(String.Format("End method GetCafeSessionSource from plugin “{0}” with {1} ({2})", plugin.Name, result, traceGuid));
            return result;
        }

        /// <summary>
        /// Non-throwing counterpart of `GetCafeSessionSource`, reading from the same
        /// `FrontEntities` store.
        /// </summary>
        internal ICafeSession TryGetCafeSessionSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Device.ICafeSession cafeSession)
        {
            bool tracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string traceGuid = tracing ? Guid.NewGuid().ToString() : String.Empty;
            if (tracing)
                Log.Trace(String.Format("Start method TryGetCafeSessionSource from plugin “{0}” with cafeSession=\"{1}\" ({2})", plugin.Name, cafeSession?.Id, traceGuid));
            if (cafeSession == null)
                throw new ArgumentNullException("cafeSession");

            // The result is returned unchanged, so a miss reaches the caller as whatever `TryGet`
            // yields for an unknown id.
            var result = ServiceFactory.Instance.FrontEntities.TryGet<ICafeSession>(cafeSession.Id);

            if (tracing)
                Log.Trace(String.Format("End method TryGetCafeSessionSource from plugin “{0}” with {1} ({2})", plugin.Name, result, traceGuid));
            return result;
        }

        /// <summary>
        /// Resolves an API outer economic activity nomenclature code to the internal entity in
        /// `ServerEntities`, throwing when nothing has that id.
        /// </summary>
        internal IOuterEconomicActivityNomenclatureCode GetOuterEconomicActivityNomenclatureCodeSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Device.IOuterEconomicActivityNomenclatureCode outerEconomicActivityNomenclatureCode)
        {
            bool tracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string traceGuid = tracing ? Guid.NewGuid().ToString() : String.Empty;
            if (tracing)
                Log.Trace(String.Format("Start method GetOuterEconomicActivityNomenclatureCodeSource from plugin “{0}” with outerEconomicActivityNomenclatureCode=\"{1}\" ({2})", plugin.Name, outerEconomicActivityNomenclatureCode?.Id, traceGuid));
            if (outerEconomicActivityNomenclatureCode == null)
                throw new ArgumentNullException("outerEconomicActivityNomenclatureCode");

            // The API and internal interfaces share a name but come from different assemblies. The
            // `extern alias` qualifier is what tells them apart here.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<IOuterEconomicActivityNomenclatureCode>(outerEconomicActivityNomenclatureCode.Id)
                ?? throw new EntityNotFoundException(outerEconomicActivityNomenclatureCode.Id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Device.IOuterEconomicActivityNomenclatureCode));

            if (tracing)
                Log.Trace(String.Format("End method GetOuterEconomicActivityNomenclatureCodeSource from plugin “{0}” with {1} ({2})", plugin.Name, result, traceGuid));
            return result;
        }

        /// <summary>
        /// Non-throwing counterpart of `GetOuterEconomicActivityNomenclatureCodeSource`: same
        /// store, same key, no existence check.
        /// </summary>
        internal IOuterEconomicActivityNomenclatureCode TryGetOuterEconomicActivityNomenclatureCodeSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Device.IOuterEconomicActivityNomenclatureCode outerEconomicActivityNomenclatureCode)
        {
            bool tracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string traceGuid = tracing ? Guid.NewGuid().ToString() : String.Empty;
            if (tracing)
                Log.Trace(String.Format("Start method TryGetOuterEconomicActivityNomenclatureCodeSource from plugin “{0}” with outerEconomicActivityNomenclatureCode=\"{1}\" ({2})", plugin.Name, outerEconomicActivityNomenclatureCode?.Id, traceGuid));
            if (outerEconomicActivityNomenclatureCode == null)
                throw new ArgumentNullException("outerEconomicActivityNomenclatureCode");

            var result = ServiceFactory.Instance.ServerEntities.TryGet<IOuterEconomicActivityNomenclatureCode>(outerEconomicActivityNomenclatureCode.Id);

            if (tracing)
                Log.Trace(String.Format("End method TryGetOuterEconomicActivityNomenclatureCodeSource from plugin “{0}” with {1} ({2})", plugin.Name, result, traceGuid));
            return result;
        }

        /// <summary>
        /// Resolves an API waiter team to the internal `IWaiterTeam` in `ServerEntities`; a missing
        /// id raises `EntityNotFoundException`.
        /// </summary>
        internal IWaiterTeam GetWaiterTeamSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Device.IWaiterTeam waiterTeam)
        {
            bool tracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string traceGuid = tracing ? Guid.NewGuid().ToString() : String.Empty;
            if (tracing)
                Log.Trace(String.Format("Start method GetWaiterTeamSource from plugin “{0}” with waiterTeam=\"{1}\" ({2})", plugin.Name, waiterTeam?.Id, traceGuid));
            if (waiterTeam == null)
                throw new ArgumentNullException("waiterTeam");

            // Both the lookup and the exception use `waiterTeam.Id`, so the error reports exactly
            // the key that failed.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<IWaiterTeam>(waiterTeam.Id)
                ?? throw new EntityNotFoundException(waiterTeam.Id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Device.IWaiterTeam));

            if (tracing)
                Log.Trace(String.Format("End method GetWaiterTeamSource from plugin “{0}” with {1} ({2})", plugin.Name, result, traceGuid));
            return result;
        }

        /// <summary>
        /// Non-throwing counterpart of `GetWaiterTeamSource`; its result may be whatever `TryGet`
        /// returns for an unknown id.
        /// </summary>
        internal IWaiterTeam TryGetWaiterTeamSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Device.IWaiterTeam waiterTeam)
        {
            bool tracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string traceGuid = tracing ? Guid.NewGuid().ToString() : String.Empty;
            if (tracing)
                Log.Trace(String.Format("Start method TryGetWaiterTeamSource from plugin “{0}” with waiterTeam=\"{1}\" ({2})", plugin.Name, waiterTeam?.Id, traceGuid));
            if (waiterTeam == null)
                throw new ArgumentNullException("waiterTeam");

            var result = ServiceFactory.Instance.ServerEntities.TryGet<IWaiterTeam>(waiterTeam.Id);

            if (tracing)
                Log.Trace(String.Format("End method TryGetWaiterTeamSource from plugin “{0}” with {1} ({2})", plugin.Name, result, traceGuid));
            return result;
        }

        /// <summary>
        /// Resolves an API document to the internal `IDocumentEntity`. Like cafe sessions,
        /// documents are read from `FrontEntities`.
        /// </summary>
        internal IDocumentEntity GetDocumentSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Documents.IDocument document)
        {
            bool tracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string traceGuid = tracing ? Guid.NewGuid().ToString() : String.Empty;
            if (tracing)
                Log.Trace(String.Format("Start method GetDocumentSource from plugin “{0}” with document=\"{1}\" ({2})", plugin.Name, document?.Id, traceGuid));
            if (document == null)
                throw new ArgumentNullException("document");

            // A missing document throws with the API `IDocument` type. The internal type it was
            // looked up as is `IDocumentEntity`.
            var result = ServiceFactory.Instance.FrontEntities.TryGet<IDocumentEntity>(document.Id)
                ?? throw new EntityNotFoundException(document.Id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Documents.IDocument));

            if (tracing)
                Log.Trace(String.Format("End method GetDocumentSource from plugin “{0}” with {1} ({2})", plugin.Name, result, traceGuid));
            return result;
        }

        /// <summary>
        /// Non-throwing counterpart of `GetDocumentSource`, using the same `FrontEntities` lookup.
        /// </summary>
        internal IDocumentEntity TryGetDocumentSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Documents.IDocument document)
        {
            bool tracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string traceGuid = tracing ? Guid.NewGuid().ToString() : String.Empty;
            if (tracing)
                Log.Trace(String.Format("Start method TryGetDocumentSource from plugin “{0}” with document=\"{1}\" ({2})", plugin.Name, document?.Id, traceGuid));
            if (document == null)
                throw new ArgumentNullException("document");

            var result = ServiceFactory.Instance.FrontEntities.TryGet<IDocumentEntity>(document.Id);

            if (tracing)
                Log.Trace(String.Format("End method TryGetDocumentSource from plugin “{0}” with {1} ({2})", plugin.Name, result, traceGuid));
            return result;
        }

        /// <summary>
        /// Public entry point that takes a raw `Guid` instead of an API object. It needs no null
        /// check, because `Guid` is a value type. It looks up the internal user in `ServerEntities`
        /// and projects it to the plugin-facing `IUser`.
        /// </summary>
        public IUser TryGetUserById(Guid id)
        {
            bool tracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string traceGuid = tracing ? Guid.NewGuid().ToString() : String.Empty;
            if (tracing)
                Log.Trace(String.Format("Start method TryGetUserById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, traceGuid));

            // The fully qualified name picks the internal `IUser`; the bare `IUser` in this file
            // is the aliased API interface.
            var userInternal = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IUser>(id);
            // A new `Projector` is made on every call. The lookup result goes to `CreateFrom` even
            // when nothing was found, so what a miss returns depends on `CreateFrom`.
            IUser result = new Projector().CreateFrom(userInternal);

            if (tracing)
                Log.Trace(String.Format("End method TryGetUserById from plugin “{0}” with {1} ({2})", plugin.Name, result, traceGuid));
            return result;
        }

        /// <summary>
        /// Delegates to `TryGetUserById`, so only the inner call writes trace lines. It throws when
        /// that call yields null, reporting the API `IUser` type.
        /// </summary>
        public IUser GetUserById(Guid id)
        {
            return TryGetUserById(id) ?? throw new EntityNotFoundException(id, typeof(IUser));
        }

        /// <summary>
        /// Looks up an internal role by id and projects it to the API `IRole`, following the same
        /// steps as `TryGetUserById`.
        /// </summary>
        public IRole TryGetRoleById(Guid id)
        {
            bool tracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string traceGuid = tracing ? Guid.NewGuid().ToString() : String.Empty;
            if (tracing)
                Log.Trace(String.Format("Start method TryGetRoleById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, traceGuid));

            // The lookup is typed with the internal `IRole`; the aliased `IRole` is only the
            // return type after projection.
            var roleInternal = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRole>(id);
            IRole result = new Projector().CreateFrom(roleInternal);

            if (tracing)
                Log.Trace(String.Format("End method TryGetRoleById from plugin “{0}” with {1} ({2})", plugin.Name, result, traceGuid));
            return result;
        }

        /// <summary>
        /// Throwing wrapper over `TryGetRoleById`. A null projection becomes
        /// `EntityNotFoundException` carrying the id.
        /// </summary>
        public IRole GetRoleById(Guid id)
        {
            return TryGetRoleById(id) ?? throw new EntityNotFoundException(id, typeof(IRole));
        }

        /// <summary>
        /// Looks up an internal table by id and projects it to the API `ITable` (a section table in
        /// the API namespace).
        /// </summary>
        public ITable TryGetTableById(Guid id)
        {
            bool tracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string traceGuid = tracing ? Guid.NewGuid().ToString() : String.Empty;
            if (tracing)
                Log.Trace(String.Format("Start method TryGetTableById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, traceGuid));

            var tableInternal = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITable>(id);
            // The `ITable` overload of `CreateFrom` is chosen by the internal type of
            // `tableInternal`.
            ITable result = new Projector().CreateFrom(tableInternal);

            if (tracing)
                Log.Trace(String.Format("End method TryGetTableById from plugin “{0}” with {1} ({2})", plugin.Name, result, traceGuid));
            return result;
        }

        /// <summary>
        /// Throwing wrapper over `TryGetTableById`; it does no tracing of its own.
        /// </summary>
        public ITable GetTableById(Guid id)
        {
            return TryGetTableById(id) ?? throw new EntityNotFoundException(id, typeof(ITable));
        }

        /// <summary>
        /// Looks up an internal restaurant section and projects it to the API `IRestaurantSection`.
        /// The API type is written out in full because no using alias exists for it.
        /// </summary>
        public IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections.IRestaurantSection TryGetRestaurantSectionById(Guid id)
        {
            bool tracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string traceGuid = tracing ? Guid.NewGuid().ToString() : String.Empty;
            if (tracing)
                Log.Trace(String.Format("Start method TryGetRestaurantSectionById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, traceGuid));

            // Internal `IRestaurantSection` from `ServerEntities`; the id is the only lookup key.
            var restaurantSectionInternal = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRestaurantSection>(id);
            IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections.IRestaurantSection result = new Projector().CreateFrom(restaurantSectionInternal);

            if (tracing)
                Log.Trace(String.Format("End method TryGetRestaurantSectionById from plugin “{0}” with {1} ({2})", plugin.Name, result, traceGuid));
            return result;
        }

        /// <summary>
        /// Throws when `TryGetRestaurantSectionById` returns null. The exception names the fully
        /// qualified API section type.
        /// </summary>
        public IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections.IRestaurantSection GetRestaurantSectionById(Guid id)
        {
            return TryGetRestaurantSectionById(id) ?? throw new EntityNotFoundException(id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections.IRestaurantSection));
        }

        /// <summary>
        /// The API calls this a terminals group, but the internal lookup below uses `IGroup`, so
        /// the two sides do not share a type name.
        /// </summary>
        public IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.ITerminalsGroup TryGetTerminalsGroupById(Guid id)
        {
            bool tracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string traceGuid = tracing ? Guid.NewGuid().ToString() : String.Empty;
            if (tracing)
                Log.Trace(String.Format("Start method TryGetTerminalsGroupById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, traceGuid));

            // The lookup is typed as the internal `IGroup`. Projection turns it into
            // `ITerminalsGroup`.
            var terminalsGroupInternal = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IGroup>(id);

            IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.ITerminalsGroup result = new Projector().CreateFrom(terminalsGroupInternal);

            if (tracing)
                Log.Trace(String.Format("End method TryGetTerminalsGroupById from plugin “{0}” with {1} ({2})", plugin.Name, result, traceGuid));
            return result;
        }

        /// <summary>
        /// Throwing wrapper over `TryGetTerminalsGroupById`. The error names `ITerminalsGroup`, not
        /// the internal `IGroup`.
        /// </summary>
        public IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.ITerminalsGroup GetTerminalsGroupById(Guid id)
        {
            return TryGetTerminalsGroupById(id) ?? throw new EntityNotFoundException(id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.ITerminalsGroup));
        }

        /// <summary>
        /// Looks up an internal terminal by id and projects it to the API `ITerminal`.
        /// </summary>
        public ITerminal TryGetTerminalById(Guid id)
        {
            bool tracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string traceGuid = tracing ? Guid.NewGuid().ToString() : String.Empty;
            if (tracing)
                Log.Trace(String.Format("Start method TryGetTerminalById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, traceGuid));

            // The internal `ITerminal` is fully qualified to tell it apart from the `ITerminal`
            // alias at the top of the file.
            var terminalInternal = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITerminal>(id);
            ITerminal result = new Projector().CreateFrom(terminalInternal);

            if (tracing)
                Log.Trace(String.Format("End method TryGetTerminalById from plugin “{0}” with {1} ({2})", plugin.Name, result, traceGuid));
            return result;
        }

        /// <summary>
        /// Throwing wrapper over `TryGetTerminalById`, reporting the id and the API `ITerminal`
        /// type.
        /// </summary>
        public ITerminal GetTerminalById(Guid id)
        {
            return TryGetTerminalById(id) ?? throw new EntityNotFoundException(id, typeof(ITerminal));
        }

        /// <summary>
        /// Looks up an internal conception by id and projects it to the API `IConception`. The
        /// tracing and projection steps match the other `*ById` lookups.
        /// </summary>
        public IConception TryGetConceptionById(Guid id)
        {
            bool tracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string traceGuid = tracing ? Guid.NewGuid().ToString() : String.Empty;
            if (tracing)
                Log.Trace(String.Format("Start method TryGetConceptionById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, traceGuid));

            // The internal `IConception` is read from `ServerEntities`, the same store as users,
            // roles, tables, sections, groups and terminals.
            var conceptionInternal = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IConception>(id);
            IConception result = new Projector().CreateFrom(conceptionInternal);

            if (tracing)
                Log.Trace(String.Format("End method TryGetConceptionById from plugin “{0}” with {1} ({2})", plugin.Name, result, traceGuid));
            return result;
        }

        /// <summary>
        /// Last throwing wrapper. Like the others, it relies on `TryGetConceptionById` returning
        /// null for a miss; any non-null projection passes straight through.
        /// </summary>
        public IConception GetConceptionById(Guid id)
        {
            return TryGetConceptionById(id) ?? throw new EntityNotFoundException(id, typeof(IConception));
        }
    }
}
