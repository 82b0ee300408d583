/*
 * Resolves API-side entity references to entity objects held in
 * ServiceFactory.Instance.ServerEntities. It covers roles, tables, restaurant sections, terminal
 * groups, terminals, conceptions, points of sale, order types, products, product groups and
 * product categories, matching each by its Id alone. Every kind has a pair of methods. The Get
 * variant throws EntityNotFoundException when the store has no match, and the TryGet variant
 * returns null instead. Both variants trace entry and exit through Log and reject a null argument
 * with ArgumentNullException before any lookup, and they keep no state of their own beyond that
 * shared store.
 */
extern alias IxteMexApiV10Preview1;
using System;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common.Log;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMex.Api.Extensions;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;

namespace IxteMex.Api.V10Preview1 {
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
// ReSharper disable once RedundantNameQualifier
    internal sealed partial class OperationServiceInternal :
        DisconnectableMarshalByRefObject, IOperationServiceInternal {
        /// <summary>
        /// Never returns null: a role whose Id is not in the store ends in an exception. Callers
        /// that must carry on without the role use TryGetRoleSource instead.
        /// </summary>
        internal IRole GetRoleSource(
// ReSharper disable once RedundantNameQualifier
            IxteMex.Api.Data.Security.IRole role) {
            // The null-conditional keeps this trace from failing on a null argument. A null role
            // logs "Start method GetRole with " followed by nothing, since null concatenates as an
            // empty string, and only then does the check below throw.
            Log.Trace("Start method GetRole with " + role?.Id);
            // The check sits after the trace but before the lookup, so role.Id is never read from
            // a null reference.
            if(role == null) {
                throw new ArgumentNullException(nameof(role));
            }
            // Only the Id is used, and every other member of the argument is ignored. The ?? throw
            // turns the store's null into EntityNotFoundException carrying the Id and the API role
            // interface type. For example, an Id X that the store does not hold yields an
            // exception for X and IxteMex.Api.Data.Security.IRole.
            var roleImpl = ServiceFactory.Instance.ServerEntities.TryGet<IRole>(role.Id) ??
                           throw new EntityNotFoundException(role.Id, typeof(
                               // ReSharper disable once RedundantNameQualifier
                               IxteMex.Api.Data.Security.IRole));
            // Reached only on a hit, so the logged text is the found entity's string form.
            Log.Trace("End method GetRole with " + roleImpl);
            return roleImpl;
        }

        /// <summary>
        /// Performs the same lookup as GetRoleSource, but a missing Id gives null rather than an
        /// exception. A null argument still throws, so a null result can only mean that the Id was
        /// not found.
        /// </summary>
        internal IRole TryGetRoleSource(
// ReSharper disable once RedundantNameQualifier
            IxteMex.Api.Data.Security.IRole role) {
            Log.Trace("Start method TryGetRole with " + role?.Id);
            if(role == null) {
                throw new ArgumentNullException(nameof(role));
            }
            // The store's null on a miss is passed back unchanged, with no fallback.
            var roleImpl = ServiceFactory.Instance.ServerEntities.TryGet<IRole>(role.Id);
            // On a miss this trace ends right after "with ", because the null result concatenates
            // as an empty string.
            Log.Trace("End method TryGetRole with " + roleImpl);
            return roleImpl;
        }

// ReSharper disable once RedundantNameQualifier
        internal ITable GetTableSource(IxteMex.Api.Data.Organization.Sections.ITable table) {
            // Does for tables what GetRoleSource does for roles: traces with a null-safe Id,
            // rejects null, looks up by Id and throws on a miss.
            Log.Trace("Start method GetTable with " + table?.Id);
            if(table == null) {
                throw new ArgumentNullException(nameof(table));
            }
            // On a miss the exception names the API ITable interface together with the requested
            // Id.
            var tableImpl = ServiceFactory.Instance.ServerEntities.TryGet<ITable>(table.Id) ??
                            throw new EntityNotFoundException(table.Id, typeof(
                                // ReSharper disable once RedundantNameQualifier
                                IxteMex.Api.Data.Organization.Sections.ITable));
            // Only a found table reaches this trace.
            Log.Trace("End method GetTable with " + tableImpl);
            return tableImpl;
        }

// ReSharper disable once RedundantNameQualifier
        internal ITable TryGetTableSource(IxteMex.Api.Data.Organization.Sections.ITable table) {
            // A null argument still throws here, but a table Id absent from the store returns
            // null.
            Log.Trace("Start method TryGetTable with " + table?.Id);
            if(table == null) {
                throw new ArgumentNullException(nameof(table));
            }
            // Whatever the store returns, including null, is the method's result.
            var tableImpl = ServiceFactory.Instance.ServerEntities.TryGet<ITable>(table.Id);
            Log.Trace("End method TryGetTable with " + tableImpl);
            return tableImpl;
        }

// ReSharper disable once RedundantNameQualifier
        internal IRestaurantSection GetRestaurantSectionSource(
            IxteMex.Api.Data.Organization.Sections.IRestaurantSection restaurantSection) {
            // Resolves a restaurant section, with the same order of steps: trace, null check,
            // lookup by Id, exception on a miss.
            Log.Trace("Start method GetRestaurantSection with " + restaurantSection?.Id);
            if(restaurantSection == null) {
                throw new ArgumentNullException(nameof(restaurantSection));
            }
            // The exception carries the requested Id and the API IRestaurantSection type, so the
            // error report names the type the caller passed.
            var restaurantSectionImpl = ServiceFactory.Instance.ServerEntities.TryGet<IRestaurantSection>(restaurantSection.Id) ??
                                        throw new EntityNotFoundException(restaurantSection.Id, typeof(
                                            // ReSharper disable once RedundantNameQualifier
                                            IxteMex.Api.Data.Organization.Sections.IRestaurantSection));
            Log.Trace("End method GetRestaurantSection with " + restaurantSectionImpl);
            return restaurantSectionImpl;
        }

// ReSharper disable once RedundantNameQualifier
        internal IRestaurantSection TryGetRestaurantSectionSource(
            IxteMex.Api.Data.Organization.Sections.IRestaurantSection restaurantSection) {
            // Returns null for an unknown restaurant section Id instead of throwing; only a null
            // argument raises an exception.
            Log.Trace("Start method TryGetRestaurantSection with " + restaurantSection?.Id);
            if(restaurantSection == null) {
                throw new ArgumentNullException(nameof(restaurantSection));
            }
            // The lookup is the same as in GetRestaurantSectionSource; the two methods differ only
            // in how they handle a miss.
            var restaurantSectionImpl =
                ServiceFactory.Instance.ServerEntities.TryGet<IRestaurantSection>(restaurantSection.Id);
            Log.Trace("End method TryGetRestaurantSection with " + restaurantSectionImpl);
            return restaurantSectionImpl;
        }

// ReSharper disable once RedundantNameQualifier
        internal IGroup GetTerminalsGroupSource(
            IxteMex.Api.Data.Organization.ITerminalsGroup terminalsGroup) {
            // In this pair the argument is an ITerminalsGroup but the store is asked for an IGroup
            // with the same Id, so the result type differs in name from the argument type.
            Log.Trace("Start method GetTerminalsGroup with " + terminalsGroup?.Id);
            if(terminalsGroup == null) {
                throw new ArgumentNullException(nameof(terminalsGroup));
            }
            // Although the lookup is typed as IGroup, the exception on a miss names the API
            // ITerminalsGroup type, so the error report matches what the caller passed.
            var terminalsGroupImpl = ServiceFactory.Instance.ServerEntities.TryGet<IGroup>(terminalsGroup.Id) ??
                                     throw new EntityNotFoundException(terminalsGroup.Id, typeof(
                                         // ReSharper disable once RedundantNameQualifier
                                         IxteMex.Api.Data.Organization.ITerminalsGroup));
            Log.Trace("End method GetTerminalsGroup with " + terminalsGroupImpl);
            return terminalsGroupImpl;
        }

// ReSharper disable once RedundantNameQualifier
        internal IGroup TryGetTerminalsGroupSource(
            IxteMex.Api.Data.Organization.ITerminalsGroup terminalsGroup) {
            // Returns null instead of throwing when no IGroup with the terminals group's Id is
            // stored.
            Log.Trace("Start method TryGetTerminalsGroup with " + terminalsGroup?.Id);
            if(terminalsGroup == null) {
                throw new ArgumentNullException(nameof(terminalsGroup));
            }
            // Uses the same IGroup lookup as GetTerminalsGroupSource, and a miss comes back as
            // null.
            var terminalsGroupImpl = ServiceFactory.Instance.ServerEntities.TryGet<IGroup>(terminalsGroup.Id);
            Log.Trace("End method TryGetTerminalsGroup with " + terminalsGroupImpl);
            return terminalsGroupImpl;
        }

// ReSharper disable once RedundantNameQualifier
        internal ITerminal GetTerminalSource(IxteMex.Api.Data.Organization.ITerminal terminal) {
            // Resolves a terminal by Id, throwing EntityNotFoundException when the store has none.
            Log.Trace("Start method GetTerminal with " + terminal?.Id);
            if(terminal == null) {
                throw new ArgumentNullException(nameof(terminal));
            }
            // The ?? throw means terminalImpl is never null past this statement.
            var terminalImpl = ServiceFactory.Instance.ServerEntities.TryGet<ITerminal>(terminal.Id) ??
                               throw new EntityNotFoundException(terminal.Id, typeof(
                                   // ReSharper disable once RedundantNameQualifier
                                   IxteMex.Api.Data.Organization.ITerminal));
            Log.Trace("End method GetTerminal with " + terminalImpl);
            return terminalImpl;
        }

// ReSharper disable once RedundantNameQualifier
        internal ITerminal TryGetTerminalSource(IxteMex.Api.Data.Organization.ITerminal terminal) {
            // Returns null on an unknown terminal Id; a null argument is still rejected.
            Log.Trace("Start method TryGetTerminal with " + terminal?.Id);
            if(terminal == null) {
                throw new ArgumentNullException(nameof(terminal));
            }
            // Whatever the store yields for the Id, null included, is returned as it stands.
            var terminalImpl = ServiceFactory.Instance.ServerEntities.TryGet<ITerminal>(terminal.Id);
            Log.Trace("End method TryGetTerminal with " + terminalImpl);
            return terminalImpl;
        }

// ReSharper disable once RedundantNameQualifier
        internal IConception GetConceptionSource(IxteMex.Api.Data.Organization.IConception conception) {
            // Resolves a conception by Id and throws on a miss, in the same shape as the other Get
            // methods.
            Log.Trace("Start method GetConception with " + conception?.Id);
            if(conception == null) {
                throw new ArgumentNullException(nameof(conception));
            }
            // The exception names the API IConception type and the Id that failed to resolve.
            var conceptionImpl = ServiceFactory.Instance.ServerEntities.TryGet<IConception>(conception.Id) ??
                                 throw new EntityNotFoundException(conception.Id, typeof(
                                     // ReSharper disable once RedundantNameQualifier
                                     IxteMex.Api.Data.Organization.IConception));
            Log.Trace("End method GetConception with " + conceptionImpl);
            return conceptionImpl;
        }

// ReSharper disable once RedundantNameQualifier
        internal IConception TryGetConceptionSource(IxteMex.Api.Data.Organization.IConception conception) {
            // Returns null for an unknown conception Id; callers must check the result before
            // using it.
            Log.Trace("Start method TryGetConception with " + conception?.Id);
            if(conception == null) {
                throw new ArgumentNullException(nameof(conception));
            }
            var conceptionImpl = ServiceFactory.Instance.ServerEntities.TryGet<IConception>(conception.Id);
            Log.Trace("End method TryGetConception with " + conceptionImpl);
            return conceptionImpl;
        }

// ReSharper disable once RedundantNameQualifier
        internal IPointOfSale GetPointOfSaleSource(IxteMex.Api.Data.Organization.IPointOfSale pointOfSale) {
            // Resolves a point of sale by Id and throws when it is absent.
            Log.Trace("Start method GetPointOfSale with " + pointOfSale?.Id);
            if(pointOfSale == null) {
                throw new ArgumentNullException(nameof(pointOfSale));
            }
            // Only the argument's Id reaches the store, so two API objects with equal Ids resolve
            // to the same entity.
            var pointOfSaleImpl = ServiceFactory.Instance.ServerEntities.TryGet<IPointOfSale>(pointOfSale.Id) ??
                                  throw new EntityNotFoundException(pointOfSale.Id, typeof(
                                      // ReSharper disable once RedundantNameQualifier
                                      IxteMex.Api.Data.Organization.IPointOfSale));
            Log.Trace("End method GetPointOfSale with " + pointOfSaleImpl);
            return pointOfSaleImpl;
        }

// ReSharper disable once RedundantNameQualifier
        internal IPointOfSale TryGetPointOfSaleSource(IxteMex.Api.Data.Organization.IPointOfSale pointOfSale) {
            // Returns null rather than throwing when the point of sale Id is unknown.
            Log.Trace("Start method TryGetPointOfSale with " + pointOfSale?.Id);
            if(pointOfSale == null) {
                throw new ArgumentNullException(nameof(pointOfSale));
            }
            var pointOfSaleImpl = ServiceFactory.Instance.ServerEntities.TryGet<IPointOfSale>(pointOfSale.Id);
            Log.Trace("End method TryGetPointOfSale with " + pointOfSaleImpl);
            return pointOfSaleImpl;
        }

// ReSharper disable once RedundantNameQualifier
        internal IOrderType GetOrderTypeSource(IxteMex.Api.Data.Organization.IOrderType orderType) {
            // Resolves an order type by Id and throws EntityNotFoundException on a miss.
            Log.Trace("Start method GetOrderType with " + orderType?.Id);
            if(orderType == null) {
                throw new ArgumentNullException(nameof(orderType));
            }
            // The requested Id goes into the exception, so a failed lookup can be traced back to
            // the exact reference.
            var orderTypeImpl = ServiceFactory.Instance.ServerEntities.TryGet<IOrderType>(orderType.Id) ??
                                throw new EntityNotFoundException(orderType.Id, typeof(
                                    // ReSharper disable once RedundantNameQualifier
                                    IxteMex.Api.Data.Organization.IOrderType));
            Log.Trace("End method GetOrderType with " + orderTypeImpl);
            return orderTypeImpl;
        }

// ReSharper disable once RedundantNameQualifier
        internal IOrderType TryGetOrderTypeSource(IxteMex.Api.Data.Organization.IOrderType orderType) {
            // Returns null for an unknown order type; only a null argument throws.
            Log.Trace("Start method TryGetOrderType with " + orderType?.Id);
            if(orderType == null) {
                throw new ArgumentNullException(nameof(orderType));
            }
            var orderTypeImpl = ServiceFactory.Instance.ServerEntities.TryGet<IOrderType>(orderType.Id);
            Log.Trace("End method TryGetOrderType with " + orderTypeImpl);
            return orderTypeImpl;
        }

// ReSharper disable once RedundantNameQualifier
        internal IProduct GetProductSource(IxteMex.Api.Data.Assortment.IProduct product) {
            // Resolves a product by Id and never returns null.
            Log.Trace("Start method GetProduct with " + product?.Id);
            if(product == null) {
                throw new ArgumentNullException(nameof(product));
            }
            // A product missing from the store raises an exception that names the API IProduct
            // type, not the type of the value that would have been returned.
            var productImpl = ServiceFactory.Instance.ServerEntities.TryGet<IProduct>(product.Id) ??
                              throw new EntityNotFoundException(product.Id, typeof(
                                  // ReSharper disable once RedundantNameQualifier
                                  IxteMex.Api.Data.Assortment.IProduct));
            Log.Trace("End method GetProduct with " + productImpl);
            return productImpl;
        }

// ReSharper disable once RedundantNameQualifier
        internal IProduct TryGetProductSource(IxteMex.Api.Data.Assortment.IProduct product) {
            // Returns null for an unknown product Id, so a caller can test whether it exists
            // without catching an exception.
            Log.Trace("Start method TryGetProduct with " + product?.Id);
            if(product == null) {
                throw new ArgumentNullException(nameof(product));
            }
            // The store's result, null included, is returned without change.
            var productImpl = ServiceFactory.Instance.ServerEntities.TryGet<IProduct>(product.Id);
            Log.Trace("End method TryGetProduct with " + productImpl);
            return productImpl;
        }

// ReSharper disable once RedundantNameQualifier
        internal IProductGroup GetProductGroupSource(IxteMex.Api.Data.Assortment.IProductGroup productGroup) {
            // Resolves a product group by Id and throws when none is stored.
            Log.Trace("Start method GetProductGroup with " + productGroup?.Id);
            if(productGroup == null) {
                throw new ArgumentNullException(nameof(productGroup));
            }
            // The exception carries the Id and the API IProductGroup type.
            var productGroupImpl = ServiceFactory.Instance.ServerEntities.TryGet<IProductGroup>(productGroup.Id) ??
                                   throw new EntityNotFoundException(productGroup.Id, typeof(
                                       // ReSharper disable once RedundantNameQualifier
                                       IxteMex.Api.Data.Assortment.IProductGroup));
            Log.Trace("End method GetProductGroup with " + productGroupImpl);
            return productGroupImpl;
        }

// ReSharper disable once RedundantNameQualifier
        internal IProductGroup TryGetProductGroupSource(IxteMex.Api.Data.Assortment.IProductGroup productGroup) {
            // Returns null for an unknown product group Id instead of throwing.
            Log.Trace("Start method TryGetProductGroup with " + productGroup?.Id);
            if(productGroup == null) {
                throw new ArgumentNullException(nameof(productGroup));
            }
            var productGroupImpl = ServiceFactory.Instance.ServerEntities.TryGet<IProductGroup>(productGroup.Id);
            Log.Trace("End method TryGetProductGroup with " + productGroupImpl);
            return productGroupImpl;
        }

// ReSharper disable once RedundantNameQualifier
        internal IProductCategory GetProductCategorySource(IxteMex.Api.Data.Assortment.IProductCategory productCategory) {
            // Resolves a product category by Id and throws on a miss, the last of the Get methods,
            // which all share this order of steps.
            Log.Trace("Start method GetProductCategory with " + productCategory?.Id);
            if(productCategory == null) {
                throw new ArgumentNullException(nameof(productCategory));
            }
            // A miss raises EntityNotFoundException naming the API IProductCategory type.
            var productCategoryImpl = ServiceFactory.Instance.ServerEntities.TryGet<IProductCategory>(productCategory.Id) ??
                                         throw new EntityNotFoundException(productCategory.Id, typeof(
                                             // ReSharper disable once RedundantNameQualifier
                                             IxteMex.Api.Data.Assortment.IProductCategory));
            Log.Trace("End method GetProductCategory with " + productCategoryImpl);
            return productCategoryImpl;
        }

// ReSharper disable once RedundantNameQualifier
        internal IProductCategory TryGetProductCategorySource(IxteMex.Api.Data.Assortment.IProductCategory productCategory) {
            // Returns null for an unknown product category; a null argument still throws
            // ArgumentNullException before any lookup.
            Log.Trace("Start method TryGetProductCategory with " + productCategory?.Id);
            if(productCategory == null) {
                throw new ArgumentNullException(nameof(productCategory));
            }
            var productCategoryImpl =
                ServiceFactory.Instance.ServerEntities.TryGet<IProductCategory>(productCategory.Id);
            // As in every TryGet method here, a miss logs an empty value after "with ".
            Log.Trace("End method TryGetProductCategory with " + productCategoryImpl);
            return productCategoryImpl;
        }
    }
}
