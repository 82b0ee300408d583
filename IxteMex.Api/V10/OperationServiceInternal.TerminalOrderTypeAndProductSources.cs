using System;
using System.Linq;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10.Data;
using log4net;
using Brarovo.Framework.Common.Log;

namespace IxteMex.Api.V10 {
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Converts the server's stop-list delta since revisionFrom into plugin DTOs. Both
        /// dictionaries are keyed by product plus size, so ToDictionary throws ArgumentException if
        /// two server entries project to equal ProductAndSize keys.
        /// </summary>
        private static ChangedStopListItemsDto GetChangedStopListItems(int revisionFrom)
        {
            // Both dictionaries and RevisionTo come from this single call, so the returned
            // revision matches the items returned with it.
            Brarovo.CashServer.Services.Data.ChangedStopListItems changedStopListItems = Services.StopList.GetChangedStopListItems(revisionFrom);

            // One projector instance is shared by both maps, so every key in the result is
            // projected by the same instance.
            var dtoProjector = new Projector();

            // OperationInfo may be null on a server entry; the date is then passed as null instead
            // of throwing. Current and deleted entries are mapped the same way, differing only in
            // which dictionary they land in.
            return new ChangedStopListItemsDto(
                currentStopListItems: changedStopListItems.CurrentStopListItems.ToDictionary(o => new ProductAndSize(dtoProjector.CreateFrom(o.Key.Product), dtoProjector.CreateFrom(o.Key.ProductSize)), o => new ChangedStopListItem(o.Value.Amount, o.Value.OperationInfo?.Date, o.Value.Revision)),
                deletedStopListItems: changedStopListItems.DeletedStopListItems.ToDictionary(o => new ProductAndSize(dtoProjector.CreateFrom(o.Key.Product), dtoProjector.CreateFrom(o.Key.ProductSize)), o => new ChangedStopListItem(o.Value.Amount, o.Value.OperationInfo?.Date, o.Value.Revision)),
                revisionTo: changedStopListItems.RevisionTo);
        }

        // A repeat of GetRestaurantSectionSource, GetRoleSource, GetTableSource and 6 more: the copy in OperationServiceInternal.StopListAndOrganizationSources.cs is built.
#if REPEAT_OF_OPERATIONSERVICEINTERNAL_STOP_LIST_AND_ORGANIZATION_SOURCES
        /// <summary>
        /// Resolves a plugin-side user to its server record by Id. A missing record raises
        /// EntityNotFoundException naming the plugin-side interface type, never a null return; use
        /// TryGetUserSource when absence is expected.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IUser GetUserSource(IUser user) {
            // The trace line is written before the null check, which is why it uses ?. here; a
            // null argument still logs an empty Id before throwing.
            Log.Trace("Start method GetUser with " + user?.Id);
            if (user == null) { throw new ArgumentNullException(nameof(user)); }
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IUser>(user.Id) ?? throw new EntityNotFoundException(user.Id, typeof(IUser));
            Log.Trace("End method GetUser with " + result);
            return result;
        }
        
        /// <summary>
        /// Lookup that returns null when the server has no user with this Id. A null argument still
        /// throws, so null input and "not found" stay distinguishable.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IUser TryGetUserSource(IUser user) {
            Log.Trace("Start method TryGetUser with " + user?.Id);
            if (user == null) { throw new ArgumentNullException(nameof(user)); }
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IUser>(user.Id);
            Log.Trace("End method TryGetUser with " + result);
            return result;
        }

        /// <summary>
        /// Same contract as GetUserSource, for roles: throws on null input or an unknown Id.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IRole GetRoleSource(IRole role) {
            Log.Trace("Start method GetRole with " + role?.Id);
            if (role == null) { throw new ArgumentNullException(nameof(role)); }
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRole>(role.Id) ?? throw new EntityNotFoundException(role.Id, typeof(IRole));
            Log.Trace("End method GetRole with " + result);
            return result;
        }
        
        /// <summary>
        /// Same contract as TryGetUserSource, for roles: null when the Id is unknown.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IRole TryGetRoleSource(IRole role) {
            Log.Trace("Start method TryGetRole with " + role?.Id);
            if (role == null) { throw new ArgumentNullException(nameof(role)); }
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRole>(role.Id);
            Log.Trace("End method TryGetRole with " + result);
            return result;
        }

        /// <summary>
        /// Same contract as GetUserSource, for tables.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ITable GetTableSource(ITable table) {
            Log.Trace("Start method GetTable with " + table?.Id);
            if (table == null) { throw new ArgumentNullException(nameof(table)); }
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITable>(table.Id) ?? throw new EntityNotFoundException(table.Id, typeof(ITable));
            Log.Trace("End method GetTable with " + result);
            return result;
        }
        
        /// <summary>
        /// Same contract as TryGetUserSource, for tables.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ITable TryGetTableSource(ITable table) {
            Log.Trace("Start method TryGetTable with " + table?.Id);
            if (table == null) { throw new ArgumentNullException(nameof(table)); }
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITable>(table.Id);
            Log.Trace("End method TryGetTable with " + result);
            return result;
        }

        /// <summary>
        /// Same contract as GetUserSource, for restaurant sections.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IRestaurantSection GetRestaurantSectionSource(IRestaurantSection restaurantSection) {
            Log.Trace("Start method GetRestaurantSection with " + restaurantSection?.Id);
            if (restaurantSection == null) { throw new ArgumentNullException(nameof(restaurantSection)); }
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRestaurantSection>(restaurantSection.Id) ?? throw new EntityNotFoundException(restaurantSection.Id, typeof(IRestaurantSection));
            Log.Trace("End method GetRestaurantSection with " + result);
            return result;
        }
        
        /// <summary>
        /// Same contract as TryGetUserSource, for restaurant sections.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IRestaurantSection TryGetRestaurantSectionSource(IRestaurantSection restaurantSection) {
            Log.Trace("Start method TryGetRestaurantSection with " + restaurantSection?.Id);
            if (restaurantSection == null) { throw new ArgumentNullException(nameof(restaurantSection)); }
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRestaurantSection>(restaurantSection.Id);
            Log.Trace("End method TryGetRestaurantSection with " + result);
            return result;
        }

        /// <summary>
        /// Terminal groups resolve to the server's generic IGroup type rather than a dedicated one,
        /// while the not-found exception still reports ITerminalsGroup.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IGroup GetTerminalsGroupSource(ITerminalsGroup terminalsGroup) {
            Log.Trace("Start method GetTerminalsGroup with " + terminalsGroup?.Id);
            if (terminalsGroup == null) { throw new ArgumentNullException(nameof(terminalsGroup)); }
            // An Id that belongs to a server entity of another type is reported as not found,
            // assuming TryGet<T> filters by T.
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IGroup>(terminalsGroup.Id) ?? throw new EntityNotFoundException(terminalsGroup.Id, typeof(ITerminalsGroup));
            Log.Trace("End method GetTerminalsGroup with " + result);
            return result;
        }
#endif
        
        /// <summary>
        /// Same contract as TryGetUserSource, for terminal groups, returning the server IGroup or
        /// null.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IGroup TryGetTerminalsGroupSource(ITerminalsGroup terminalsGroup) {
            Log.Trace("Start method TryGetTerminalsGroup with " + terminalsGroup?.Id);
            if (terminalsGroup == null) { throw new ArgumentNullException(nameof(terminalsGroup)); }
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IGroup>(terminalsGroup.Id);
            Log.Trace("End method TryGetTerminalsGroup with " + result);
            return result;
        }

        /// <summary>
        /// Same contract as GetUserSource, for terminals.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ITerminal GetTerminalSource(ITerminal terminal) {
            Log.Trace("Start method GetTerminal with " + terminal?.Id);
            if (terminal == null) { throw new ArgumentNullException(nameof(terminal)); }
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITerminal>(terminal.Id) ?? throw new EntityNotFoundException(terminal.Id, typeof(ITerminal));
            Log.Trace("End method GetTerminal with " + result);
            return result;
        }
        
        /// <summary>
        /// Same contract as TryGetUserSource, for terminals.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ITerminal TryGetTerminalSource(ITerminal terminal) {
            Log.Trace("Start method TryGetTerminal with " + terminal?.Id);
            if (terminal == null) { throw new ArgumentNullException(nameof(terminal)); }
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITerminal>(terminal.Id);
            Log.Trace("End method TryGetTerminal with " + result);
            return result;
        }

        /// <summary>
        /// Same contract as GetUserSource, for concepts.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IConception GetConceptionSource(IConception conception) {
            Log.Trace("Start method GetConception with " + conception?.Id);
            if (conception == null) { throw new ArgumentNullException(nameof(conception)); }
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IConception>(conception.Id) ?? throw new EntityNotFoundException(conception.Id, typeof(IConception));
            Log.Trace("End method GetConception with " + result);
            return result;
        }
        
        /// <summary>
        /// Same contract as TryGetUserSource, for concepts.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IConception TryGetConceptionSource(IConception conception) {
            Log.Trace("Start method TryGetConception with " + conception?.Id);
            if (conception == null) { throw new ArgumentNullException(nameof(conception)); }
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IConception>(conception.Id);
            Log.Trace("End method TryGetConception with " + result);
            return result;
        }

        /// <summary>
        /// Same contract as GetUserSource, for points of sale.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IPointOfSale GetPointOfSaleSource(IPointOfSale pointOfSale) {
            Log.Trace("Start method GetPointOfSale with " + pointOfSale?.Id);
            if (pointOfSale == null) { throw new ArgumentNullException(nameof(pointOfSale)); }
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPointOfSale>(pointOfSale.Id) ?? throw new EntityNotFoundException(pointOfSale.Id, typeof(IPointOfSale));
            Log.Trace("End method GetPointOfSale with " + result);
            return result;
        }
        
        /// <summary>
        /// Same contract as TryGetUserSource, for points of sale.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IPointOfSale TryGetPointOfSaleSource(IPointOfSale pointOfSale) {
            Log.Trace("Start method TryGetPointOfSale with " + pointOfSale?.Id);
            if (pointOfSale == null) { throw new ArgumentNullException(nameof(pointOfSale)); }
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPointOfSale>(pointOfSale.Id);
            Log.Trace("End method TryGetPointOfSale with " + result);
            return result;
        }

        /// <summary>
        /// Same contract as GetUserSource, for order types.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IOrderType GetOrderTypeSource(IOrderType orderType) {
            Log.Trace("Start method GetOrderType with " + orderType?.Id);
            if (orderType == null) { throw new ArgumentNullException(nameof(orderType)); }
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IOrderType>(orderType.Id) ?? throw new EntityNotFoundException(orderType.Id, typeof(IOrderType));
            Log.Trace("End method GetOrderType with " + result);
            return result;
        }
        
        /// <summary>
        /// Same contract as TryGetUserSource, for order types.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IOrderType TryGetOrderTypeSource(IOrderType orderType) {
            Log.Trace("Start method TryGetOrderType with " + orderType?.Id);
            if (orderType == null) { throw new ArgumentNullException(nameof(orderType)); }
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IOrderType>(orderType.Id);
            Log.Trace("End method TryGetOrderType with " + result);
            return result;
        }

        /// <summary>
        /// Same contract as GetUserSource, for products; only this throwing form exists for
        /// products here.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IProduct GetProductSource(IProduct product) {
            Log.Trace("Start method GetProduct with " + product?.Id);
            if (product == null) { throw new ArgumentNullException(nameof(product)); }
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProduct>(product.Id) ?? throw new EntityNotFoundException(product.Id, typeof(IProduct));
            Log.Trace("End method GetProduct with " + result);
            return result;
        }
    }
}
