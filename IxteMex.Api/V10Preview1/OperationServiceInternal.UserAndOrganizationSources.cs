/*
 * Resolves API-side references to users, roles, tables, restaurant sections, terminal groups and
 * terminals into the server's own entities by looking up their Id in the server entity store.
 * Every method has the same shape: read the trace level once, log a start line, reject a null
 * argument, look up the Id, log an end line and return. The Get methods throw
 * EntityNotFoundException when the store has no entity with that Id, while the TryGet methods
 * return null instead. The start and end lines of one call share a fresh GUID, so they can be
 * paired in an interleaved log.
 */
extern alias IxteMexApiV10Preview1;
namespace IxteMex.Api.V10Preview1 {
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    using System;
    using System.Security.Permissions;

    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.Data;
    using Brarovo.Framework.Common.Log;
    using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
    using IxteMexApiV10Preview1::IxteMex.Api.Data.View;
    using IxteMex.Api.Extensions;

    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {

        #region Conversion

        /// <summary>
        /// The user must be non-null, or ArgumentNullException is thrown after the start line has
        /// already been logged. An unknown Id throws EntityNotFoundException carrying that Id and
        /// the API user interface type.
        /// </summary>
        internal IUser GetUserSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Security.IUser user) {
            // Reading the level once keeps the start and end lines of a call consistent. It also
            // skips GUID creation and message formatting when tracing is off.
            bool isLogLevelTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // The GUID is written only to trace lines, so when tracing is off the empty string is
            // never logged.
            string logGuid = isLogLevelTrace ? Guid.NewGuid().ToString() : string.Empty;
            // This line runs before the null check, so user?.Id logs an empty id for a null user
            // instead of failing. plugin.Name is read here and in the end line, so the plugin must
            // be set whenever tracing is on.
            if (isLogLevelTrace)
                Log.Trace(string.Format("Start method GetUserSource from plugin “{0}” with user=\"{1}\" ({2})", plugin.Name, user?.Id, logGuid));

            if (user == null)
                throw new ArgumentNullException(nameof(user));

            // The null-coalescing throw turns a missing entity into an exception. Only the Id of
            // the API object is read, none of its other members.
            IUser result = ServiceFactory.Instance.ServerEntities.TryGet<IUser>(user.Id)
                ?? throw new Exceptions.EntityNotFoundException(user.Id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Security.IUser));

            // The end line is written only on success, so a thrown exception leaves a start line
            // with no matching end line. The result appears through its ToString.
            if (isLogLevelTrace)
                Log.Trace($"End method GetUserSource from plugin “{plugin.Name}” with {result} ({logGuid})");
            return result;
        }

        /// <summary>
        /// Uses the same lookup as GetUserSource, but an unknown Id yields null. A null argument
        /// still throws ArgumentNullException.
        /// </summary>
        internal IUser TryGetUserSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Security.IUser user)
        {
            bool isLogLevelTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string logGuid = isLogLevelTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (isLogLevelTrace)
                Log.Trace(string.Format("Start method TryGetUserSource from plugin “{0}” with user=\"{1}\" ({2})", plugin.Name, user?.Id, logGuid));

            if (user == null)
                throw new ArgumentNullException(nameof(user));

            // There is no fallback, so callers must handle a null result themselves.
            IUser result = ServiceFactory.Instance.ServerEntities.TryGet<IUser>(user.Id);

            if (isLogLevelTrace)
                Log.Trace($"End method TryGetUserSource from plugin “{plugin.Name}” with {result} ({logGuid})");
            return result;
        }

        /// <summary>
        /// Role counterpart of GetUserSource: a null role throws ArgumentNullException, and an
        /// unknown Id throws EntityNotFoundException naming the API role type.
        /// </summary>
        internal IRole GetRoleSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Security.IRole role) {
            bool isLogLevelTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string logGuid = isLogLevelTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (isLogLevelTrace)
                Log.Trace(string.Format("Start method GetRoleSource from plugin “{0}” with role=\"{1}\" ({2})", plugin.Name, role?.Id, logGuid));

            if (role == null)
                throw new ArgumentNullException(nameof(role));

            // The exception carries the API role type, not the server IRole type.
            IRole result = ServiceFactory.Instance.ServerEntities.TryGet<IRole>(role.Id)
                ?? throw new Exceptions.EntityNotFoundException(role.Id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Security.IRole));

            if (isLogLevelTrace)
                Log.Trace($"End method GetRoleSource from plugin “{plugin.Name}” with {result} ({logGuid})");
            return result;
        }

        /// <summary>
        /// Returns null for a role Id the store does not know, rather than throwing.
        /// </summary>
        internal IRole TryGetRoleSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Security.IRole role)
        {
            bool isLogLevelTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string logGuid = isLogLevelTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (isLogLevelTrace)
                Log.Trace(string.Format("Start method TryGetRoleSource from plugin “{0}” with role=\"{1}\" ({2})", plugin.Name, role?.Id, logGuid));

            if (role == null)
                throw new ArgumentNullException(nameof(role));

            IRole result = ServiceFactory.Instance.ServerEntities.TryGet<IRole>(role.Id);

            if (isLogLevelTrace)
                Log.Trace($"End method TryGetRoleSource from plugin “{plugin.Name}” with {result} ({logGuid})");
            return result;
        }

        /// <summary>
        /// Resolves a table by Id, with the same null and not-found rules as the user and role
        /// lookups.
        /// </summary>
        internal ITable GetTableSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections.ITable table) {
            bool isLogLevelTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string logGuid = isLogLevelTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (isLogLevelTrace)
                Log.Trace(string.Format("Start method GetTableSource from plugin “{0}” with table=\"{1}\" ({2})", plugin.Name, table?.Id, logGuid));

            if (table == null)
                throw new ArgumentNullException(nameof(table));

            // The not-found exception reports the API table interface type, not the server ITable
            // type.
            ITable result = ServiceFactory.Instance.ServerEntities.TryGet<ITable>(table.Id)
                ?? throw new Exceptions.EntityNotFoundException(table.Id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections.ITable));

            if (isLogLevelTrace)
                Log.Trace($"End method GetTableSource from plugin “{plugin.Name}” with {result} ({logGuid})");
            return result;
        }

        /// <summary>
        /// Null-returning variant of GetTableSource; only a null argument throws.
        /// </summary>
        internal ITable TryGetTableSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections.ITable table)
        {
            bool isLogLevelTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string logGuid = isLogLevelTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (isLogLevelTrace)
                Log.Trace(string.Format("Start method TryGetTableSource from plugin “{0}” with table=\"{1}\" ({2})", plugin.Name, table?.Id, logGuid));

            if (table == null)
                throw new ArgumentNullException(nameof(table));

            ITable result = ServiceFactory.Instance.ServerEntities.TryGet<ITable>(table.Id);

            if (isLogLevelTrace)
                Log.Trace($"End method TryGetTableSource from plugin “{plugin.Name}” with {result} ({logGuid})");
            return result;
        }

        /// <summary>
        /// Looks up a restaurant section, throwing both for a null argument and for an Id absent
        /// from the store.
        /// </summary>
        internal IRestaurantSection GetRestaurantSectionSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections.IRestaurantSection restaurantSection) {
            bool isLogLevelTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string logGuid = isLogLevelTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (isLogLevelTrace)
                Log.Trace(string.Format("Start method GetRestaurantSectionSource from plugin “{0}” with restaurantSection=\"{1}\" ({2})", plugin.Name, restaurantSection?.Id, logGuid));

            if (restaurantSection == null)
                throw new ArgumentNullException(nameof(restaurantSection));

            // The exception names the API restaurant section interface type.
            IRestaurantSection result = ServiceFactory.Instance.ServerEntities.TryGet<IRestaurantSection>(restaurantSection.Id)
                ?? throw new Exceptions.EntityNotFoundException(restaurantSection.Id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections.IRestaurantSection));

            if (isLogLevelTrace)
                Log.Trace($"End method GetRestaurantSectionSource from plugin “{plugin.Name}” with {result} ({logGuid})");
            return result;
        }

        /// <summary>
        /// Returns null for an unknown section Id; a null argument throws.
        /// </summary>
        internal IRestaurantSection TryGetRestaurantSectionSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections.IRestaurantSection restaurantSection)
        {
            bool isLogLevelTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string logGuid = isLogLevelTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (isLogLevelTrace)
                Log.Trace(string.Format("Start method TryGetRestaurantSectionSource from plugin “{0}” with restaurantSection=\"{1}\" ({2})", plugin.Name, restaurantSection?.Id, logGuid));

            if (restaurantSection == null)
                throw new ArgumentNullException(nameof(restaurantSection));

            IRestaurantSection result = ServiceFactory.Instance.ServerEntities.TryGet<IRestaurantSection>(restaurantSection.Id);

            if (isLogLevelTrace)
                Log.Trace($"End method TryGetRestaurantSectionSource from plugin “{plugin.Name}” with {result} ({logGuid})");
            return result;
        }
        /// <summary>
        /// An API terminals group is resolved to the server IGroup type by the same Id, so the two
        /// must share identifiers.
        /// </summary>
        internal IGroup GetTerminalsGroupSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.ITerminalsGroup terminalsGroup) {
            bool isLogLevelTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string logGuid = isLogLevelTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (isLogLevelTrace)
                Log.Trace(string.Format("Start method GetTerminalsGroupSource from plugin “{0}” with terminalsGroup=\"{1}\" ({2})", plugin.Name, terminalsGroup?.Id, logGuid));

            if (terminalsGroup == null)
                throw new ArgumentNullException(nameof(terminalsGroup));

            // The not-found exception names the API ITerminalsGroup type, even though the lookup
            // was for IGroup.
            IGroup result = ServiceFactory.Instance.ServerEntities.TryGet<IGroup>(terminalsGroup.Id)
                ?? throw new Exceptions.EntityNotFoundException(terminalsGroup.Id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.ITerminalsGroup));

            if (isLogLevelTrace)
                Log.Trace($"End method GetTerminalsGroupSource from plugin “{plugin.Name}” with {result} ({logGuid})");
            return result;
        }

        /// <summary>
        /// Returns null when no group has that Id; a null argument still throws.
        /// </summary>
        internal IGroup TryGetTerminalsGroupSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.ITerminalsGroup terminalsGroup)
        {
            bool isLogLevelTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string logGuid = isLogLevelTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (isLogLevelTrace)
                Log.Trace(string.Format("Start method TryGetTerminalsGroupSource from plugin “{0}” with terminalsGroup=\"{1}\" ({2})", plugin.Name, terminalsGroup?.Id, logGuid));

            if (terminalsGroup == null)
                throw new ArgumentNullException(nameof(terminalsGroup));

            IGroup result = ServiceFactory.Instance.ServerEntities.TryGet<IGroup>(terminalsGroup.Id);

            if (isLogLevelTrace)
                Log.Trace($"End method TryGetTerminalsGroupSource from plugin “{plugin.Name}” with {result} ({logGuid})");
            return result;
        }

        /// <summary>
        /// Terminal lookup that throws both for a null terminal and for an Id absent from the
        /// store.
        /// </summary>
        internal ITerminal GetTerminalSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.ITerminal terminal) {
            bool isLogLevelTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string logGuid = isLogLevelTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (isLogLevelTrace)
                Log.Trace(string.Format("Start method GetTerminalSource from plugin “{0}” with terminal=\"{1}\" ({2})", plugin.Name, terminal?.Id, logGuid));

            if (terminal == null)
                throw new ArgumentNullException(nameof(terminal));

            // The exception carries the API terminal interface type together with the missing Id.
            ITerminal result = ServiceFactory.Instance.ServerEntities.TryGet<ITerminal>(terminal.Id)
                ?? throw new Exceptions.EntityNotFoundException(terminal.Id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.ITerminal));
            if (isLogLevelTrace) {
                Log.Trace($"End method GetTerminalSource from plugin “{plugin.Name}” with {result} ({logGuid})");
            }
            return result;
        }
        #endregion
    }
}
