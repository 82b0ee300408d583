/*
 * Exposes cash-server reference data and live front data to API version 8 callers as API objects.
 * Each list method reads entities of one internal type from ServiceFactory.Instance, either
 * ServerEntities or FrontEntities, maps each one through a new Projector into its V8 interface,
 * and returns the result as a materialized list. Most lists skip deleted records through
 * GetAllNotDeleted. Kitchen orders, product stocks and cafe sessions instead come from
 * FrontEntities through GetAll. The two TryGet lookups first resolve the API object back to its
 * source entity, then project one related entity, returning null when no source matches.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.ProductStocks;
using IxteMexApiV8::IxteMex.Api.Data.Assortment;
using IxteMexApiV8::IxteMex.Api.Data.Brd;
using IxteMexApiV8::IxteMex.Api.Data.Device;
using IxteMexApiV8::IxteMex.Api.Data.Kitchen;
using IxteMexApiV8::IxteMex.Api.Data.Organization;
using IxteMexApiV8::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Payments;
using IxteMexApiV8::IxteMex.Api.Data.ProductStocks;
using IxteMexApiV8::IxteMex.Api.Data.Taxes;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMex.Api.V8.Data;
using IClientPriceCategory = Brarovo.CashServer.Services.Data.IClientPriceCategory;

namespace IxteMex.Api.V8 {
    using IxteMexApiV8::IxteMex.Api;
    [SuppressMessage("ReSharper", "UnusedMember.Local")]
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
        /// <summary>
        /// Each method of this shape creates its own Projector, and that one instance maps every
        /// entity returned by the same call. ToList runs the query before returning, so the caller
        /// gets a finished list of projected objects rather than a deferred sequence that would
        /// touch the entity store again on enumeration.
        /// </summary>
        IReadOnlyList<ITable> IOperationServiceInternal.GetTables() {
            var projector = new Projector();
            return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.ITable>()
                .Select(e => projector.CreateFrom(e))
                .ToList();
        }

        /// <summary>
        /// Returns the restaurant sections that are not deleted. These are the same API objects
        /// that TryGetSectionSchemaByRestaurantSection accepts as input.
        /// </summary>
        IReadOnlyList<IRestaurantSection> IOperationServiceInternal.GetRestaurantSections() {
            var projector = new Projector();
            return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IRestaurantSection>()
                .Select(e => projector.CreateFrom(e))
                .ToList();
        }

        IReadOnlyList<ITerminalsGroup> IOperationServiceInternal.GetTerminalsGroups() {
            var projector = new Projector();
            // The internal source type here is IGroup, while the API type is ITerminalsGroup.
            // Changing either side means checking the matching CreateFrom overload on Projector.
            return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IGroup>()
                .Select(e => projector.CreateFrom(e))
                .ToList();
        }

        /// <summary>
        /// Only order types that are not deleted are returned. Deleted ones are served separately
        /// by GetDeletedOrderTypes.
        /// </summary>
        IReadOnlyList<IOrderType> IOperationServiceInternal.GetOrderTypes() {
            var projector = new Projector();
            return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IOrderType>()
                .Select(e => projector.CreateFrom(e))
                .ToList();
        }

        IReadOnlyList<IOrderType> IOperationServiceInternal.GetDeletedOrderTypes() {
            var projector = new Projector();
            // GetAll includes deleted records, and the Where clause keeps only those with Deleted
            // set. This makes the result the complement of GetOrderTypes. For example, if the
            // store holds three order types and one is deleted, GetOrderTypes returns two and this
            // method returns one.
            return ServiceFactory.Instance.ServerEntities.GetAll<Brarovo.CashServer.Services.Data.IOrderType>()
                .Where(e => e.Deleted)
                .Select(e => projector.CreateFrom(e))
                .ToList();
        }

        IReadOnlyList<IProductGroup> IOperationServiceInternal.GetProductGroups() {
            var projector = new Projector();
            // Returns the product groups that are not deleted. This is the same API type that
            // TryGetParentByProduct returns for a single product.
            return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductGroup>()
                .Select(e => projector.CreateFrom(e))
                .ToList();
        }

        IReadOnlyList<IProductCategory> IOperationServiceInternal.GetProductCategories() {
            var projector = new Projector();
            return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductCategory>()
                .Select(e => projector.CreateFrom(e))
                .ToList();
        }

        IReadOnlyList<IProductItemCategory> IOperationServiceInternal.GetProductItemCategories() {
            var projector = new Projector();
            return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductItemCategory>()
                .Select(e => projector.CreateFrom(e))
                .ToList();
        }

        IReadOnlyList<IProductScale> IOperationServiceInternal.GetProductScales() {
            var projector = new Projector();
            return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductScale>()
                .Select(e => projector.CreateFrom(e))
                .ToList();
        }

        IReadOnlyList<IProductSize> IOperationServiceInternal.GetProductSizes() {
            var projector = new Projector();
            return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductSize>()
                .Select(e => projector.CreateFrom(e))
                .ToList();
        }

        IReadOnlyList<IProductTag> IOperationServiceInternal.GetProductTags() {
            var projector = new Projector();
            return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductTag>()
                .Select(e => projector.CreateFrom(e))
                .ToList();
        }

        IReadOnlyList<IProductTagGroup> IOperationServiceInternal.GetProductTagGroups() {
            var projector = new Projector();
            return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductTagGroup>()
                .Select(e => projector.CreateFrom(e))
                .ToList();
        }

        IReadOnlyList<ICompoundItemTemplate> IOperationServiceInternal.GetCompoundItemTemplates() {
            var projector = new Projector();
            // Compound item templates are built from IModifierSchema entities, so the API name and
            // the source type name differ.
            return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IModifierSchema>()
                .Select(e => projector.CreateFrom(e))
                .ToList();
        }

        IReadOnlyList<ICookingPlaceType> IOperationServiceInternal.GetCookingPlaceTypes() {
            var projector = new Projector();
            return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.ICookingPlaceType>()
                .Select(e => projector.CreateFrom(e))
                .ToList();
        }

        IReadOnlyList<IPriceCategory> IOperationServiceInternal.GetPriceCategories() {
            var projector = new Projector();
            // IClientPriceCategory is the alias declared in the using directives. It points at the
            // cash-server data type, not at an API namespace type, and each such entity becomes an
            // IPriceCategory.
            return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<IClientPriceCategory>()
                .Select(e => projector.CreateFrom(e))
                .ToList();
        }

        IReadOnlyList<IDiscountType> IOperationServiceInternal.GetDiscountTypes() {
            var projector = new Projector();
            // The query asks for IBaseDiscountType, so every entity typed by that interface is
            // projected into an IDiscountType.
            return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IBaseDiscountType>()
                .Select(e => projector.CreateFrom(e))
                .ToList();
        }

        IReadOnlyList<IDiscountCard> IOperationServiceInternal.GetDiscountCards() {
            var projector = new Projector();
            return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IDiscountCard>()
                .Select(e => projector.CreateFrom(e))
                .ToList();
        }

        IReadOnlyList<IKitchenOrder> IOperationServiceInternal.GetKitchenOrders() {
            var projector = new Projector();
            // Kitchen orders are read from FrontEntities with GetAll, so no deletion filter is
            // applied here, unlike the ServerEntities lists.
            return ServiceFactory.Instance.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>()
                .Select(e => projector.CreateFrom(e))
                .ToList();
        }

        IReadOnlyList<IProductStocksList> IOperationServiceInternal.GetProductStocksLists() {
            var projector = new Projector();
            // Each IProductStocksContainer entity becomes one IProductStocksList. Like kitchen
            // orders, these come from FrontEntities without a deletion filter.
            return ServiceFactory.Instance.FrontEntities.GetAll<IProductStocksContainer>()
                .Select(e => projector.CreateFrom(e))
                .ToList();
        }

        IReadOnlyList<IDeliveryCancelCause> IOperationServiceInternal.GetDeliveryCancelCauses() {
            var projector = new Projector();
            return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IDeliveryCancelCause>()
                .Select(e => projector.CreateFrom(e))
                .ToList();
        }

        IReadOnlyList<IRegion> IOperationServiceInternal.GetRegions() {
            var projector = new Projector();
            return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IRegion>()
                .Select(e => projector.CreateFrom(e))
                .ToList();
        }

        IReadOnlyList<ICity> IOperationServiceInternal.GetCities() {
            var projector = new Projector();
            return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.ICity>()
                .Select(e => projector.CreateFrom(e))
                .ToList();
        }

        IReadOnlyList<IMarketingSource> IOperationServiceInternal.GetMarketingSources() {
            var projector = new Projector();
            return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IMarketingSource>()
                .Select(e => projector.CreateFrom(e))
                .ToList();
        }

        IReadOnlyList<ISurveyItem> IOperationServiceInternal.GetSurveyItems() {
            var projector = new Projector();
            // The source type sits in the Survey sub-namespace of the cash-server data types. The
            // API side uses ISurveyItem with the same short name.
            return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.Survey.ISurveyItem>()
                .Select(e => projector.CreateFrom(e))
                .ToList();
        }

        IReadOnlyList<IPaymentType> IOperationServiceInternal.GetPaymentTypes() {
            var projector = new Projector();
            return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IPaymentType>()
                .Select(e => projector.CreateFrom(e))
                .ToList();
        }

        IReadOnlyList<ITaxCategory> IOperationServiceInternal.GetTaxCategories() {
            var projector = new Projector();
            return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.ITaxCategory>()
                .Select(e => projector.CreateFrom(e))
                .ToList();
        }

        IReadOnlyList<ICashRegisterInfo> IOperationServiceInternal.GetCashRegisterInfos() {
            var projector = new Projector();
            // Cash registers are exposed as ICashRegisterInfo objects projected from ICashRegister
            // entities. The same pattern applies to printing devices below.
            return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.ICashRegister>()
                .Select(e => projector.CreateFrom(e))
                .ToList();
        }

        IReadOnlyList<IPrintingDeviceInfo> IOperationServiceInternal.GetPrintingDeviceInfos() {
            var projector = new Projector();
            return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IPrintingDevice>()
                .Select(e => projector.CreateFrom(e))
                .ToList();
        }

        IReadOnlyList<ICafeSession> IOperationServiceInternal.GetCafeSessions() {
            var projector = new Projector();
            // Cafe sessions come from FrontEntities through GetAll, so every session the store
            // returns is included, with no deletion filter.
            return ServiceFactory.Instance.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.ICafeSession>()
                .Select(e => projector.CreateFrom(e))
                .ToList();
        }

        IReadOnlyList<IWaiterTeam> IOperationServiceInternal.GetWaiterTeams() {
            var projector = new Projector();
            // Returns the waiter teams that are not deleted, using the same ServerEntities pattern
            // as the other reference lists.
            return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IWaiterTeam>()
                .Select(e => projector.CreateFrom(e))
                .ToList();
        }

        [CanBeNull]
        ISectionSchema IOperationServiceInternal.TryGetSectionSchemaByRestaurantSection(IRestaurantSection restaurantSection) {
            // A null argument throws instead of returning null. A null result therefore only means
            // that no source section was found for a non-null input.
            if (restaurantSection == null) {
                throw new ArgumentNullException(nameof(restaurantSection));
            }
            // Maps the API section object back to its cash-server entity. When that lookup yields
            // null, the method stops before creating a Projector.
            var restaurantSectionSource = TryGetRestaurantSectionSource(restaurantSection);
            if (restaurantSectionSource == null) {
                return null;
            }
            var projector = new Projector();
            // Projects the SectionSchema held by the source section, not the section itself.
            return projector.CreateFrom(restaurantSectionSource.SectionSchema);
        }

        [CanBeNull]
        IProductGroup IOperationServiceInternal.TryGetParentByProduct(IProduct product) {
            // As in the section lookup, null input is rejected up front, so a null return only
            // signals that the product could not be resolved.
            if (product == null) {
                throw new ArgumentNullException(nameof(product));
            }
            // Maps the API product back to its cash-server entity. A null result ends the method
            // with null before any projection happens.
            var productSource = TryGetProductSource(product);
            if (productSource == null) {
                return null;
            }
            var projector = new Projector();
            // Projects the product's Parent entity into an IProductGroup. This returns the same
            // API type that GetProductGroups lists.
            return projector.CreateFrom(productSource.Parent);
        }
    }
}
