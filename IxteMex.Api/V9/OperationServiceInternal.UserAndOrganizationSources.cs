/*
 * Looks up the server's own entity objects that match entities passed in through the plugin API:
 * users, roles, tables, restaurant sections, terminal groups, terminals, conceptions and points of
 * sale. Each lookup uses the entity's Id in ServiceFactory.Instance.ServerEntities. Most kinds
 * come in pairs: the Get form throws EntityNotFoundException when nothing is found, and the TryGet
 * form returns null instead. Point of sale has only the throwing form. Each method writes trace
 * entries at start and end, tagged with the calling plugin's name and a per-call GUID so the two
 * entries can be matched. A static helper turns a stop-list change set into a DTO keyed by
 * projected product and size.
 */
extern alias IxteMexApiV9;
using System;
using System.Linq;
using Brarovo.CashServer.Services;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Organization;
using IxteMexApiV9::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9.Data;
using Brarovo.Framework.Common.Log;
using ServerData = Brarovo.CashServer.Services.Data;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9
{
    /// <summary>
    /// Операции фасада.
    /// </summary>
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region API Protected Methods

        #region user
        /// <summary>
        /// Returns the server user whose Id matches the API user. Throws ArgumentNullException for
        /// a null argument and EntityNotFoundException when the server has no entity with that Id,
        /// so callers never receive null.
        /// </summary>
        internal ServerData.IUser GetUserSource(IUser user)
        {
            // The trace level is checked once and reused for both log calls. When tracing is off,
            // no message strings are built and no GUID is generated.
            var executeTracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // The call id exists only to pair the start and end log lines. It is an empty string
            // when tracing is off and is never used outside the log messages.
            var callId = executeTracing ? Guid.NewGuid().ToString() : string.Empty;
            // The start entry is written before the null check and reads the Id through ?., so a
            // null argument still gets a start entry, with an empty id, before the exception.
            if (executeTracing)
                Log.Trace($"Start method {nameof(GetUserSource)} from plugin “{plugin.Name}” with {nameof(user)}=\"{user?.Id}\" ({callId})");
            
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            // The throw expression after ?? turns a null lookup result into
            // EntityNotFoundException. The exception reports the Id and the API interface type
            // IUser, not the server type that was searched.
            var userSource = ServiceFactory.Instance.ServerEntities.TryGet<ServerData.IUser>(user.Id) ??
                             throw new EntityNotFoundException(user.Id, typeof(IUser));

            // The end entry formats the found server object through its string conversion. Any
            // exception thrown above skips this line, so a failed call leaves only a start entry.
            if (executeTracing)
                Log.Trace($"End method {nameof(GetUserSource)} from plugin “{plugin.Name}” with {userSource} ({callId})");

            return userSource;
        }

        /// <summary>
        /// Same lookup as GetUserSource, except that a missing entity yields null instead of an
        /// exception. A null argument still throws, so only an unknown Id is tolerated.
        /// </summary>
        internal ServerData.IUser TryGetUserSource(IUser user)
        {
            var executeTracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = executeTracing ? Guid.NewGuid().ToString() : string.Empty;
            if (executeTracing)
                Log.Trace($"Start method {nameof(TryGetUserSource)} from plugin “{plugin.Name}” with {nameof(user)}=\"{user?.Id}\" ({callId})");
            
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            // The result is passed through as-is, including null. The end trace then shows an
            // empty value for it.
            var userSource = ServiceFactory.Instance.ServerEntities.TryGet<ServerData.IUser>(user.Id);

            if (executeTracing)
                Log.Trace($"End method {nameof(TryGetUserSource)} from plugin “{plugin.Name}” with {userSource} ({callId})");

            return userSource;
        }

        #endregion
        #region role
        /// <summary>
        /// Returns the server role with the API role's Id. It throws on a null argument or an
        /// unknown Id, following the same start-trace, null check, lookup, end-trace order as the
        /// user methods.
        /// </summary>
        internal ServerData.IRole GetRoleSource(IRole role)
        {
            var executeTracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = executeTracing ? Guid.NewGuid().ToString() : string.Empty;
            if (executeTracing)
                Log.Trace($"Start method {nameof(GetRoleSource)} from plugin “{plugin.Name}” with {nameof(role)}=\"{role?.Id}\" ({callId})");
            
            if (role == null)
                throw new ArgumentNullException(nameof(role));

            // An unknown Id is reported with typeof(IRole) from the API namespace.
            var roleSource = ServiceFactory.Instance.ServerEntities.TryGet<ServerData.IRole>(role.Id) ??
                             throw new EntityNotFoundException(role.Id, typeof(IRole));

            if (executeTracing)
                Log.Trace($"End method {nameof(GetRoleSource)} from plugin “{plugin.Name}” with {roleSource} ({callId})");

            return roleSource;
        }

        /// <summary>
        /// Nullable variant of GetRoleSource. It returns null for an unknown Id but still throws
        /// ArgumentNullException for a null role.
        /// </summary>
        internal ServerData.IRole TryGetRoleSource(IRole role)
        {
            var executeTracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = executeTracing ? Guid.NewGuid().ToString() : string.Empty;
            if (executeTracing)
                Log.Trace($"Start method {nameof(TryGetRoleSource)} from plugin “{plugin.Name}” with {nameof(role)}=\"{role?.Id}\" ({callId})");
            
            if (role == null)
                throw new ArgumentNullException(nameof(role));

            var roleSource = ServiceFactory.Instance.ServerEntities.TryGet<ServerData.IRole>(role.Id);

            if (executeTracing)
                Log.Trace($"End method {nameof(TryGetRoleSource)} from plugin “{plugin.Name}” with {roleSource} ({callId})");

            return roleSource;
        }
        #endregion
        #region table
        /// <summary>
        /// Returns the server table with the API table's Id. It throws ArgumentNullException or
        /// EntityNotFoundException instead of returning null.
        /// </summary>
        internal ServerData.ITable GetTableSource(ITable table)
        {
            var executeTracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = executeTracing ? Guid.NewGuid().ToString() : string.Empty;
            if (executeTracing)
                Log.Trace($"Start method {nameof(GetTableSource)} from plugin “{plugin.Name}” with {nameof(table)}=\"{table?.Id}\" ({callId})");
            
            if (table == null)
                throw new ArgumentNullException(nameof(table));

            // The server type and the reported API type share the name ITable but come from
            // different namespaces. The exception names the API one.
            var tableSource = ServiceFactory.Instance.ServerEntities.TryGet<ServerData.ITable>(table.Id) ??
                              throw new EntityNotFoundException(table.Id, typeof(ITable));

            if (executeTracing)
                Log.Trace($"End method {nameof(GetTableSource)} from plugin “{plugin.Name}” with {tableSource} ({callId})");

            return tableSource;
        }

        /// <summary>
        /// Nullable variant of GetTableSource. Callers must handle a null result when the table is
        /// unknown to the server.
        /// </summary>
        internal ServerData.ITable TryGetTableSource(ITable table)
        {
            var executeTracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = executeTracing ? Guid.NewGuid().ToString() : string.Empty;
            if (executeTracing)
                Log.Trace($"Start method {nameof(TryGetTableSource)} from plugin “{plugin.Name}” with {nameof(table)}=\"{table?.Id}\" ({callId})");
            
            if (table == null)
                throw new ArgumentNullException(nameof(table));

            var tableSource = ServiceFactory.Instance.ServerEntities.TryGet<ServerData.ITable>(table.Id);

            if (executeTracing)
                Log.Trace($"End method {nameof(TryGetTableSource)} from plugin “{plugin.Name}” with {tableSource} ({callId})");

            return tableSource;
        }
        #endregion
        #region restaurantSection
        /// <summary>
        /// Returns the server restaurant section for the API section's Id. It fails with
        /// EntityNotFoundException when the lookup yields nothing.
        /// </summary>
        internal ServerData.IRestaurantSection GetRestaurantSectionSource(IRestaurantSection restaurantSection)
        {
            var executeTracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = executeTracing ? Guid.NewGuid().ToString() : string.Empty;
            if (executeTracing)
                Log.Trace($"Start method {nameof(GetRestaurantSectionSource)} from plugin “{plugin.Name}” with {nameof(restaurantSection)}=\"{restaurantSection?.Id}\" ({callId})");
            
            if (restaurantSection == null)
                throw new ArgumentNullException(nameof(restaurantSection));

            // The lookup and the fallback throw form one expression, so restaurantSectionSource is
            // never null past this point.
            var restaurantSectionSource = ServiceFactory.Instance.ServerEntities.TryGet<ServerData.IRestaurantSection>(restaurantSection.Id) ??
                                          throw new EntityNotFoundException(restaurantSection.Id, typeof(IRestaurantSection));

            if (executeTracing)
                Log.Trace($"End method {nameof(GetRestaurantSectionSource)} from plugin “{plugin.Name}” with {restaurantSectionSource} ({callId})");

            return restaurantSectionSource;
        }

        /// <summary>
        /// Nullable variant of GetRestaurantSectionSource. An unknown Id gives null, and a null
        /// argument still throws.
        /// </summary>
        internal ServerData.IRestaurantSection TryGetRestaurantSectionSource(IRestaurantSection restaurantSection)
        {
            var executeTracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = executeTracing ? Guid.NewGuid().ToString() : string.Empty;
            if (executeTracing)
                Log.Trace($"Start method {nameof(TryGetRestaurantSectionSource)} from plugin “{plugin.Name}” with {nameof(restaurantSection)}=\"{restaurantSection?.Id}\" ({callId})");
            
            if (restaurantSection == null)
                throw new ArgumentNullException(nameof(restaurantSection));

            var restaurantSectionSource = ServiceFactory.Instance.ServerEntities.TryGet<ServerData.IRestaurantSection>(restaurantSection.Id);

            if (executeTracing)
                Log.Trace($"End method {nameof(TryGetRestaurantSectionSource)} from plugin “{plugin.Name}” with {restaurantSectionSource} ({callId})");

            return restaurantSectionSource;
        }
        #endregion
        #region terminalsGroup
        /// <summary>
        /// Maps an API terminals group to the server entity of type ServerData.IGroup, which is not
        /// a same-named counterpart like the other kinds. It throws when the argument is null or
        /// the Id is unknown.
        /// </summary>
        internal ServerData.IGroup GetTerminalsGroupSource(ITerminalsGroup terminalsGroup)
        {
            var executeTracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = executeTracing ? Guid.NewGuid().ToString() : string.Empty;
            if (executeTracing)
                Log.Trace($"Start method {nameof(GetTerminalsGroupSource)} from plugin “{plugin.Name}” with {nameof(terminalsGroup)}=\"{terminalsGroup?.Id}\" ({callId})");
            
            if (terminalsGroup == null)
                throw new ArgumentNullException(nameof(terminalsGroup));

            // The lookup asks ServerEntities for an IGroup, but the exception reports
            // ITerminalsGroup. Log readers should therefore expect the API name in the error.
            var terminalsGroupSource = ServiceFactory.Instance.ServerEntities.TryGet<ServerData.IGroup>(terminalsGroup.Id) ??
                                       throw new EntityNotFoundException(terminalsGroup.Id, typeof(ITerminalsGroup));

            if (executeTracing)
                Log.Trace($"End method {nameof(GetTerminalsGroupSource)} from plugin “{plugin.Name}” with {terminalsGroupSource} ({callId})");

            return terminalsGroupSource;
        }

        /// <summary>
        /// Nullable variant of GetTerminalsGroupSource. It returns the server IGroup or null when
        /// no entity has the given Id.
        /// </summary>
        internal ServerData.IGroup TryGetTerminalsGroupSource(ITerminalsGroup terminalsGroup)
        {
            var executeTracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = executeTracing ? Guid.NewGuid().ToString() : string.Empty;
            if (executeTracing)
                Log.Trace($"Start method {nameof(TryGetTerminalsGroupSource)} from plugin “{plugin.Name}” with {nameof(terminalsGroup)}=\"{terminalsGroup?.Id}\" ({callId})");
            
            if (terminalsGroup == null)
                throw new ArgumentNullException(nameof(terminalsGroup));

            var terminalsGroupSource = ServiceFactory.Instance.ServerEntities.TryGet<ServerData.IGroup>(terminalsGroup.Id);

            if (executeTracing)
                Log.Trace($"End method {nameof(TryGetTerminalsGroupSource)} from plugin “{plugin.Name}” with {terminalsGroupSource} ({callId})");

            return terminalsGroupSource;
        }
        #endregion
        #region terminal
        /// <summary>
        /// Returns the server terminal for the API terminal's Id. It throws instead of returning
        /// null when the terminal is unknown.
        /// </summary>
        internal ServerData.ITerminal GetTerminalSource(ITerminal terminal)
        {
            var executeTracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = executeTracing ? Guid.NewGuid().ToString() : string.Empty;
            if (executeTracing)
                Log.Trace($"Start method {nameof(GetTerminalSource)} from plugin “{plugin.Name}” with {nameof(terminal)}=\"{terminal?.Id}\" ({callId})");
            
            if (terminal == null)
                throw new ArgumentNullException(nameof(terminal));

            // Resolution is by Id alone. Other properties of the API terminal object play no part
            // in the match.
            var terminalSource = ServiceFactory.Instance.ServerEntities.TryGet<ServerData.ITerminal>(terminal.Id) ??
                                 throw new EntityNotFoundException(terminal.Id, typeof(ITerminal));

            if (executeTracing)
                Log.Trace($"End method {nameof(GetTerminalSource)} from plugin “{plugin.Name}” with {terminalSource} ({callId})");

            return terminalSource;
        }

        /// <summary>
        /// Nullable variant of GetTerminalSource. A missing terminal yields null, and a null
        /// argument throws ArgumentNullException.
        /// </summary>
        internal ServerData.ITerminal TryGetTerminalSource(ITerminal terminal)
        {
            var executeTracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = executeTracing ? Guid.NewGuid().ToString() : string.Empty;
            if (executeTracing)
                Log.Trace($"Start method {nameof(TryGetTerminalSource)} from plugin “{plugin.Name}” with {nameof(terminal)}=\"{terminal?.Id}\" ({callId})");
            
            if (terminal == null)
                throw new ArgumentNullException(nameof(terminal));

            var terminalSource = ServiceFactory.Instance.ServerEntities.TryGet<ServerData.ITerminal>(terminal.Id);

            if (executeTracing)
                Log.Trace($"End method {nameof(TryGetTerminalSource)} from plugin “{plugin.Name}” with {terminalSource} ({callId})");

            return terminalSource;
        }
        #endregion
        #region conception
        /// <summary>
        /// Returns the server conception with the API conception's Id. It throws
        /// ArgumentNullException or EntityNotFoundException, never null.
        /// </summary>
        internal ServerData.IConception GetConceptionSource(IConception conception)
        {
            var executeTracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = executeTracing ? Guid.NewGuid().ToString() : string.Empty;
            if (executeTracing)
                Log.Trace($"Start method {nameof(GetConceptionSource)} from plugin “{plugin.Name}” with {nameof(conception)}=\"{conception?.Id}\" ({callId})");
            
            if (conception == null)
                throw new ArgumentNullException(nameof(conception));

            // An unknown Id is reported with typeof(IConception), the API interface.
            var conceptionSource = ServiceFactory.Instance.ServerEntities.TryGet<ServerData.IConception>(conception.Id) ??
                                   throw new EntityNotFoundException(conception.Id, typeof(IConception));

            if (executeTracing)
                Log.Trace($"End method {nameof(GetConceptionSource)} from plugin “{plugin.Name}” with {conceptionSource} ({callId})");

            return conceptionSource;
        }

        /// <summary>
        /// Nullable variant of GetConceptionSource. It returns null for an unknown Id after writing
        /// the end trace.
        /// </summary>
        internal ServerData.IConception TryGetConceptionSource(IConception conception)
        {
            var executeTracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = executeTracing ? Guid.NewGuid().ToString() : string.Empty;
            if (executeTracing)
                Log.Trace($"Start method {nameof(TryGetConceptionSource)} from plugin “{plugin.Name}” with {nameof(conception)}=\"{conception?.Id}\" ({callId})");
            
            if (conception == null)
                throw new ArgumentNullException(nameof(conception));

            var conceptionSource = ServiceFactory.Instance.ServerEntities.TryGet<ServerData.IConception>(conception.Id);

            if (executeTracing)
                Log.Trace($"End method {nameof(TryGetConceptionSource)} from plugin “{plugin.Name}” with {conceptionSource} ({callId})");

            return conceptionSource;
        }
        #endregion
        #region pointOfSale
        /// <summary>
        /// Returns the server point of sale for the API object's Id, throwing when it is absent.
        /// Unlike the other kinds, this one has no null-returning counterpart, so callers that must
        /// tolerate a missing point of sale have to catch EntityNotFoundException.
        /// </summary>
        internal ServerData.IPointOfSale GetPointOfSaleSource(IPointOfSale pointOfSale)
        {
            var executeTracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = executeTracing ? Guid.NewGuid().ToString() : string.Empty;
            if (executeTracing)
                Log.Trace($"Start method {nameof(GetPointOfSaleSource)} from plugin “{plugin.Name}” with {nameof(pointOfSale)}=\"{pointOfSale?.Id}\" ({callId})");
            
            if (pointOfSale == null)
                throw new ArgumentNullException(nameof(pointOfSale));

            // Same null-coalescing throw as the other Get methods, reporting typeof(IPointOfSale).
            var pointOfSaleSource = ServiceFactory.Instance.ServerEntities.TryGet<ServerData.IPointOfSale>(pointOfSale.Id) ??
                                    throw new EntityNotFoundException(pointOfSale.Id, typeof(IPointOfSale));

            if (executeTracing)
                Log.Trace($"End method {nameof(GetPointOfSaleSource)} from plugin “{plugin.Name}” with {pointOfSaleSource} ({callId})");

            return pointOfSaleSource;
        }
        #endregion
        /// <summary>
        /// Builds a DTO of stop-list items changed since revisionFrom. It splits them into current
        /// and deleted entries, each keyed by the API projection of product and size. Unlike the
        /// lookups above, it writes no trace entries.
        /// </summary>
        private static ChangedStopListItemsDto GetChangedStopListItems(
    int revisionFrom)
        {
            // The stop-list service does the revision filtering. This method only reshapes its
            // result, and RevisionTo is passed through unchanged as the DTO's last argument.
            var result = Services.StopList.GetChangedStopListItems(revisionFrom);
            // One Projector instance serves every key in both dictionaries, so all products and
            // sizes in the DTO come from the same projector.
            var projector = new Projector();
            // Both dictionaries are built with ToDictionary, which throws ArgumentException if two
            // source entries project to keys that ProductAndSize treats as equal. For each entry
            // the amount and revision are copied, and the date is taken from OperationInfo; the
            // date is null when OperationInfo is null.
            return new ChangedStopListItemsDto(result.CurrentStopListItems.ToDictionary(
                o => new ProductAndSize(projector.CreateFrom(o.Key.Product), projector.CreateFrom(o.Key.ProductSize)),
                o => new ChangedStopListItem(o.Value.Amount, o.Value.OperationInfo?.Date, o.Value.Revision)),
                result.DeletedStopListItems.ToDictionary(
                    o => new ProductAndSize(projector.CreateFrom(o.Key.Product), projector.CreateFrom(o.Key.ProductSize)),
                    o => new ChangedStopListItem(o.Value.Amount, o.Value.OperationInfo?.Date, o.Value.Revision)),
                result.RevisionTo);
        }

        #endregion API Protected Methods
    }
}
