/*
 * Converts between the public API's data objects and the cash server's own entities. Each lookup
 * method reads only the Id of an API-side object, fetches the matching server entity from the
 * shared ServerEntities store, and writes a start and an end trace line. Lookups come as a
 * throwing Get form, which raises EntityNotFoundException when nothing matches, and a Try form,
 * which returns null instead; each of them rejects a null argument with ArgumentNullException. The
 * using aliases bind the short names IUser, IRole, ITable and the rest to the server's service
 * data interfaces, so return types are server entities while parameters spell out the API
 * interfaces in full. A static helper works the other way, reshaping stop list changes from the
 * server into API objects keyed by product and size.
 */
using System;
using System.Linq;
using Brarovo.CashServer.Services;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.V10Preview2.Data;
using ProductAndSize = IxteMex.Api.Data.Assortment.ProductAndSize;
using IUser = Brarovo.CashServer.Services.Data.IUser;
using IRole = Brarovo.CashServer.Services.Data.IRole;
using ITable = Brarovo.CashServer.Services.Data.ITable;
using IRestaurantSection = Brarovo.CashServer.Services.Data.IRestaurantSection;
using IGroup = Brarovo.CashServer.Services.Data.IGroup;
using ITerminal = Brarovo.CashServer.Services.Data.ITerminal;
using IConception = Brarovo.CashServer.Services.Data.IConception;
using IPointOfSale = Brarovo.CashServer.Services.Data.IPointOfSale;
using IOrderType = Brarovo.CashServer.Services.Data.IOrderType;
using IProduct = Brarovo.CashServer.Services.Data.IProduct;

namespace IxteMex.Api.V10Preview2
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Builds the API view of stop list changes after revisionFrom. The current and the deleted
        /// entries each become a dictionary keyed by ProductAndSize, and each value holds the
        /// amount, the date of the entry's recorded operation and its revision. RevisionTo from the
        /// service result is passed through as it is.
        /// </summary>
        private static ChangedStopListItemsDto GetChangedStopListItems(int revisionFrom)
        {
            // The stop list service takes revisionFrom and returns the changes; this method only
            // reshapes that result.
            var changedStopListItems = Services.StopList.GetChangedStopListItems(revisionFrom);
            // One Projector serves every key conversion in both dictionaries, turning server
            // product and product size objects into their API counterparts.
            var projector = new Projector();
            // ToDictionary throws ArgumentException if two source entries project to equal
            // ProductAndSize keys. OperationInfo?.Date gives a null date for an entry with no
            // operation info, so such an entry is still included rather than throwing.
            return new ChangedStopListItemsDto(
                changedStopListItems.CurrentStopListItems.ToDictionary(o => new ProductAndSize(projector.CreateFrom(o.Key.Product), projector.CreateFrom(o.Key.ProductSize)), o => new ChangedStopListItem(o.Value.Amount, o.Value.OperationInfo?.Date, o.Value.Revision)),
                changedStopListItems.DeletedStopListItems.ToDictionary(o => new ProductAndSize(projector.CreateFrom(o.Key.Product), projector.CreateFrom(o.Key.ProductSize)), o => new ChangedStopListItem(o.Value.Amount, o.Value.OperationInfo?.Date, o.Value.Revision)),
                changedStopListItems.RevisionTo);
        }

        /// <summary>
        /// Resolves an API user to the server user entity. Only the argument's Id is read, so any
        /// API user object carrying the same Id resolves to the same server entity.
        /// </summary>
        internal IUser GetUserSource(IxteMex.Api.Data.Security.IUser user)
        {
            // The null-conditional user?.Id lets this trace line run before the null check; with a
            // null argument it logs an empty id and the method then throws.
            Log.Trace($"Start method GetUser with {user?.Id}");
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            // TryGet yields null for an unknown Id, and the ?? throw turns that into
            // EntityNotFoundException naming the Id and the API interface type rather than the
            // server type. In that case the end trace line below is never written.
            var userSource = ServiceFactory.Instance.ServerEntities.TryGet<IUser>(user.Id)
                             ?? throw new EntityNotFoundException(user.Id, typeof(IxteMex.Api.Data.Security.IUser));
            Log.Trace($"End method GetUser with {userSource}");
            return userSource;
        }

        /// <summary>
        /// Same lookup as GetUserSource, but an Id with no server entity returns null instead of
        /// throwing, so callers must check the result. A null argument still throws, so a null
        /// result can only mean not found.
        /// </summary>
        internal IUser TryGetUserSource(IxteMex.Api.Data.Security.IUser user)
        {
            Log.Trace($"Start method TryGetUser with {user?.Id}");
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            var userSource = ServiceFactory.Instance.ServerEntities.TryGet<IUser>(user.Id);
            // When nothing was found the interpolated value is null, so the end trace line shows
            // an empty entity.
            Log.Trace($"End method TryGetUser with {userSource}");
            return userSource;
        }

        /// <summary>
        /// Role counterpart of GetUserSource: a null argument throws ArgumentNullException, and an
        /// unknown Id throws EntityNotFoundException carrying the API role type.
        /// </summary>
        internal IRole GetRoleSource(IxteMex.Api.Data.Security.IRole role)
        {
            Log.Trace($"Start method GetRole with {role?.Id}");
            if (role == null)
            {
                throw new ArgumentNullException(nameof(role));
            }

            var roleSource = ServiceFactory.Instance.ServerEntities.TryGet<IRole>(role.Id)
                             ?? throw new EntityNotFoundException(role.Id, typeof(IxteMex.Api.Data.Security.IRole));
            Log.Trace($"End method GetRole with {roleSource}");
            return roleSource;
        }

        /// <summary>
        /// Returns null for an unknown role Id; it throws only when the argument itself is null.
        /// </summary>
        internal IRole TryGetRoleSource(IxteMex.Api.Data.Security.IRole role)
        {
            Log.Trace($"Start method TryGetRole with {role?.Id}");
            if (role == null)
            {
                throw new ArgumentNullException(nameof(role));
            }

            var roleSource = ServiceFactory.Instance.ServerEntities.TryGet<IRole>(role.Id);
            Log.Trace($"End method TryGetRole with {roleSource}");
            return roleSource;
        }

        /// <summary>
        /// Table lookup by Id; an unknown Id throws EntityNotFoundException with the API table type
        /// from the Sections namespace.
        /// </summary>
        internal ITable GetTableSource(IxteMex.Api.Data.Organization.Sections.ITable table)
        {
            Log.Trace($"Start method GetTable with {table?.Id}");
            if (table == null)
            {
                throw new ArgumentNullException(nameof(table));
            }

            var tableSource = ServiceFactory.Instance.ServerEntities.TryGet<ITable>(table.Id)
                              ?? throw new EntityNotFoundException(table.Id, typeof(IxteMex.Api.Data.Organization.Sections.ITable));
            Log.Trace($"End method GetTable with {tableSource}");
            return tableSource;
        }

        /// <summary>
        /// Non-throwing table lookup; a table Id with no server entity yields null.
        /// </summary>
        internal ITable TryGetTableSource(IxteMex.Api.Data.Organization.Sections.ITable table)
        {
            Log.Trace($"Start method TryGetTable with {table?.Id}");
            if (table == null)
            {
                throw new ArgumentNullException(nameof(table));
            }

            var tableSource = ServiceFactory.Instance.ServerEntities.TryGet<ITable>(table.Id);
            Log.Trace($"End method TryGetTable with {tableSource}");
            return tableSource;
        }

        /// <summary>
        /// Restaurant section lookup by Id; the API section resolves to the server
        /// IRestaurantSection or throws EntityNotFoundException.
        /// </summary>
        internal IRestaurantSection GetRestaurantSectionSource(IxteMex.Api.Data.Organization.Sections.IRestaurantSection restaurantSection)
        {
            Log.Trace($"Start method GetRestaurantSection with {restaurantSection?.Id}");
            if (restaurantSection == null)
            {
                throw new ArgumentNullException(nameof(restaurantSection));
            }

            var restaurantSectionSource = ServiceFactory.Instance.ServerEntities.TryGet<IRestaurantSection>(restaurantSection.Id)
                                          ?? throw new EntityNotFoundException(restaurantSection.Id, typeof(IxteMex.Api.Data.Organization.Sections.IRestaurantSection));
            Log.Trace($"End method GetRestaurantSection with {restaurantSectionSource}");
            return restaurantSectionSource;
        }

        /// <summary>
        /// Non-throwing section lookup; null means the Id has no server section.
        /// </summary>
        internal IRestaurantSection TryGetRestaurantSectionSource(IxteMex.Api.Data.Organization.Sections.IRestaurantSection restaurantSection)
        {
            Log.Trace($"Start method TryGetRestaurantSection with {restaurantSection?.Id}");
            if (restaurantSection == null)
            {
                throw new ArgumentNullException(nameof(restaurantSection));
            }

            var restaurantSectionSource = ServiceFactory.Instance.ServerEntities.TryGet<IRestaurantSection>(restaurantSection.Id);
            Log.Trace($"End method TryGetRestaurantSection with {restaurantSectionSource}");
            return restaurantSectionSource;
        }

        /// <summary>
        /// An API terminals group resolves to the server IGroup entity by Id. The not-found
        /// exception reports the API ITerminalsGroup type, not IGroup.
        /// </summary>
        internal IGroup GetTerminalsGroupSource(IxteMex.Api.Data.Organization.ITerminalsGroup terminalsGroup)
        {
            Log.Trace($"Start method GetTerminalsGroup with {terminalsGroup?.Id}");
            if (terminalsGroup == null)
            {
                throw new ArgumentNullException(nameof(terminalsGroup));
            }

            // TryGet is asked for IGroup, so an Id that exists only as some other kind of server
            // entity is not matched here.
            var terminalsGroupSource = ServiceFactory.Instance.ServerEntities.TryGet<IGroup>(terminalsGroup.Id)
                                       ?? throw new EntityNotFoundException(terminalsGroup.Id, typeof(IxteMex.Api.Data.Organization.ITerminalsGroup));
            Log.Trace($"End method GetTerminalsGroup with {terminalsGroupSource}");
            return terminalsGroupSource;
        }

        /// <summary>
        /// Non-throwing counterpart of GetTerminalsGroupSource; returns null when no IGroup has
        /// that Id.
        /// </summary>
        internal IGroup TryGetTerminalsGroupSource(IxteMex.Api.Data.Organization.ITerminalsGroup terminalsGroup)
        {
            Log.Trace($"Start method TryGetTerminalsGroup with {terminalsGroup?.Id}");
            if (terminalsGroup == null)
            {
                throw new ArgumentNullException(nameof(terminalsGroup));
            }

            var terminalsGroupSource = ServiceFactory.Instance.ServerEntities.TryGet<IGroup>(terminalsGroup.Id);
            Log.Trace($"End method TryGetTerminalsGroup with {terminalsGroupSource}");
            return terminalsGroupSource;
        }

        /// <summary>
        /// Terminal lookup by Id; throws EntityNotFoundException with the API terminal type when
        /// the server has no terminal with that Id.
        /// </summary>
        internal ITerminal GetTerminalSource(IxteMex.Api.Data.Organization.ITerminal terminal)
        {
            Log.Trace($"Start method GetTerminal with {terminal?.Id}");
            if (terminal == null)
            {
                throw new ArgumentNullException(nameof(terminal));
            }

            var terminalSource = ServiceFactory.Instance.ServerEntities.TryGet<ITerminal>(terminal.Id)
                                 ?? throw new EntityNotFoundException(terminal.Id, typeof(IxteMex.Api.Data.Organization.ITerminal));
            Log.Trace($"End method GetTerminal with {terminalSource}");
            return terminalSource;
        }

        /// <summary>
        /// Non-throwing terminal lookup; a null result means only that no server terminal has the
        /// Id.
        /// </summary>
        internal ITerminal TryGetTerminalSource(IxteMex.Api.Data.Organization.ITerminal terminal)
        {
            Log.Trace($"Start method TryGetTerminal with {terminal?.Id}");
            if (terminal == null)
            {
                throw new ArgumentNullException(nameof(terminal));
            }

            var terminalSource = ServiceFactory.Instance.ServerEntities.TryGet<ITerminal>(terminal.Id);
            Log.Trace($"End method TryGetTerminal with {terminalSource}");
            return terminalSource;
        }

        /// <summary>
        /// Conception lookup by Id, mapping the API conception to the server IConception or
        /// throwing EntityNotFoundException.
        /// </summary>
        internal IConception GetConceptionSource(IxteMex.Api.Data.Organization.IConception conception)
        {
            Log.Trace($"Start method GetConception with {conception?.Id}");
            if (conception == null)
            {
                throw new ArgumentNullException(nameof(conception));
            }

            var conceptionSource = ServiceFactory.Instance.ServerEntities.TryGet<IConception>(conception.Id)
                                   ?? throw new EntityNotFoundException(conception.Id, typeof(IxteMex.Api.Data.Organization.IConception));
            Log.Trace($"End method GetConception with {conceptionSource}");
            return conceptionSource;
        }

        /// <summary>
        /// Non-throwing conception lookup; returns null for an unknown Id.
        /// </summary>
        internal IConception TryGetConceptionSource(IxteMex.Api.Data.Organization.IConception conception)
        {
            Log.Trace($"Start method TryGetConception with {conception?.Id}");
            if (conception == null)
            {
                throw new ArgumentNullException(nameof(conception));
            }

            var conceptionSource = ServiceFactory.Instance.ServerEntities.TryGet<IConception>(conception.Id);
            Log.Trace($"End method TryGetConception with {conceptionSource}");
            return conceptionSource;
        }

        /// <summary>
        /// Point of sale lookup by Id; a missing server entity throws EntityNotFoundException with
        /// the API point of sale type.
        /// </summary>
        internal IPointOfSale GetPointOfSaleSource(IxteMex.Api.Data.Organization.IPointOfSale pointOfSale)
        {
            Log.Trace($"Start method GetPointOfSale with {pointOfSale?.Id}");
            if (pointOfSale == null)
            {
                throw new ArgumentNullException(nameof(pointOfSale));
            }

            var pointOfSaleSource = ServiceFactory.Instance.ServerEntities.TryGet<IPointOfSale>(pointOfSale.Id)
                                    ?? throw new EntityNotFoundException(pointOfSale.Id, typeof(IxteMex.Api.Data.Organization.IPointOfSale));
            Log.Trace($"End method GetPointOfSale with {pointOfSaleSource}");
            return pointOfSaleSource;
        }

        /// <summary>
        /// Non-throwing point of sale lookup; returns null rather than throwing for an unknown Id.
        /// </summary>
        internal IPointOfSale TryGetPointOfSaleSource(IxteMex.Api.Data.Organization.IPointOfSale pointOfSale)
        {
            Log.Trace($"Start method TryGetPointOfSale with {pointOfSale?.Id}");
            if (pointOfSale == null)
            {
                throw new ArgumentNullException(nameof(pointOfSale));
            }

            var pointOfSaleSource = ServiceFactory.Instance.ServerEntities.TryGet<IPointOfSale>(pointOfSale.Id);
            Log.Trace($"End method TryGetPointOfSale with {pointOfSaleSource}");
            return pointOfSaleSource;
        }

        /// <summary>
        /// Order type lookup by Id; an unknown Id throws EntityNotFoundException reporting the API
        /// order type.
        /// </summary>
        internal IOrderType GetOrderTypeSource(IxteMex.Api.Data.Organization.IOrderType orderType)
        {
            Log.Trace($"Start method GetOrderType with {orderType?.Id}");
            if (orderType == null)
            {
                throw new ArgumentNullException(nameof(orderType));
            }

            var orderTypeSource = ServiceFactory.Instance.ServerEntities.TryGet<IOrderType>(orderType.Id)
                                  ?? throw new EntityNotFoundException(orderType.Id, typeof(IxteMex.Api.Data.Organization.IOrderType));
            Log.Trace($"End method GetOrderType with {orderTypeSource}");
            return orderTypeSource;
        }

        /// <summary>
        /// Non-throwing order type lookup; only a null argument throws.
        /// </summary>
        internal IOrderType TryGetOrderTypeSource(IxteMex.Api.Data.Organization.IOrderType orderType)
        {
            Log.Trace($"Start method TryGetOrderType with {orderType?.Id}");
            if (orderType == null)
            {
                throw new ArgumentNullException(nameof(orderType));
            }

            var orderTypeSource = ServiceFactory.Instance.ServerEntities.TryGet<IOrderType>(orderType.Id);
            Log.Trace($"End method TryGetOrderType with {orderTypeSource}");
            return orderTypeSource;
        }

        /// <summary>
        /// Product lookup by Id from the Assortment namespace; a missing server product throws
        /// EntityNotFoundException with the API product type, and a null argument throws
        /// ArgumentNullException before any lookup.
        /// </summary>
        internal IProduct GetProductSource(IxteMex.Api.Data.Assortment.IProduct product)
        {
            Log.Trace($"Start method GetProduct with {product?.Id}");
            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }

            var productSource = ServiceFactory.Instance.ServerEntities.TryGet<IProduct>(product.Id)
                                ?? throw new EntityNotFoundException(product.Id, typeof(IxteMex.Api.Data.Assortment.IProduct));
            Log.Trace($"End method GetProduct with {productSource}");
            return productSource;
        }
    }
}
