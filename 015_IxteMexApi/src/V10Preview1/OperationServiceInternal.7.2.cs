/*
 * Reads cash-server entities from the ServiceFactory.Instance entity stores and returns them as
 * V10Preview1 API objects. Each stored entity goes through a Data.Projector, which builds the API
 * object from it. Single-item lookups come in pairs: a TryGet method projects whatever the store
 * returns, and a Get method calls it and throws when the result is null. The list methods fetch a
 * whole entity set, project each element and return a materialized list. Every method writes a
 * trace line on entry and on exit, and no state is kept between calls. The extern alias keeps the
 * preview API types apart from same-named namespaces in other referenced assemblies.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.Framework.Common.Log;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Documents;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Returns null only if the projector returns null for a missing entity. GetWaiterTeamById
        /// relies on that null to report a missing team.
        /// </summary>
        public IWaiterTeam TryGetWaiterTeamById(Guid id)
        {
            Log.Trace("Start method TryGetWaiterTeamById with " + id);
            // Waiter teams are read from the ServerEntities store by id, which differs from
            // documents, whose lookup below uses FrontEntities.
            var dataObject = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IWaiterTeam>(id);
            // A new projector is created per call, so nothing cached in one projector carries over
            // between lookups.
            var apiObject = new Data.Projector().CreateFrom(dataObject);
            // String interpolation prints an empty string for a null apiObject, so a miss still
            // logs the end line.
            Log.Trace($"End method TryGetWaiterTeamById with {apiObject}");
            return apiObject;
        }

        public IWaiterTeam GetWaiterTeamById(Guid id)
        {
            // The null-coalescing throw fires only on a null result, and the exception carries the
            // requested id and the API interface type. For example, an unknown id makes
            // TryGetWaiterTeamById return null, so this line throws EntityNotFoundException(id,
            // typeof(IWaiterTeam)) instead of returning null.
            return TryGetWaiterTeamById(id) ?? throw new Exceptions.EntityNotFoundException(id, typeof(IWaiterTeam));
        }

        public IDocument TryGetDocumentById(Guid id)
        {
            Log.Trace("Start method TryGetDocumentById with " + id);
            // Documents are looked up in FrontEntities as IDocumentEntity, not in the
            // ServerEntities store used by the other methods here.
            var dataObject = ServiceFactory.Instance.FrontEntities.TryGet<IDocumentEntity>(id);
            var apiObject = new Data.Projector().CreateFrom(dataObject);
            Log.Trace($"End method TryGetDocumentById with {apiObject}");
            return apiObject;
        }

        public IDocument GetDocumentById(Guid id)
        {
            // Same pattern as GetWaiterTeamById: a null from the TryGet variant becomes
            // EntityNotFoundException tagged with typeof(IDocument).
            return TryGetDocumentById(id) ?? throw new Exceptions.EntityNotFoundException(id, typeof(IDocument));
        }

        /// <summary>
        /// Explicit interface implementation, so this method and the other list methods can only be
        /// called through an IOperationServiceInternal reference, not on the class type.
        /// </summary>
        IReadOnlyList<IRole> IOperationServiceInternal.GetRoles()
        {
            Log.Trace("Start method GetRoles");
            // One projector instance is captured by the Select lambda and reused for every element
            // of this list.
            var projector = new Data.Projector();
            // GetAllNotDeleted leaves out deleted roles. ToList runs the query here, before the
            // exit trace, so an empty set gives an empty list rather than null.
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IRole>()
                .Select(e => projector.CreateFrom(e)).ToList();
            // List<T> does not override ToString, so this logs the list's type name, not its
            // elements.
            Log.Trace($"End method GetRoles with {result}");
            return result;
        }

        /// <summary>
        /// Restaurant sections follow the same read-project-materialize steps as GetRoles.
        /// </summary>
        IReadOnlyList<IRestaurantSection> IOperationServiceInternal.GetRestaurantSections()
        {
            Log.Trace("Start method GetRestaurantSections");
            var projector = new Data.Projector();
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IRestaurantSection>()
                .Select(e => projector.CreateFrom(e)).ToList();
            Log.Trace($"End method GetRestaurantSections with {result}");
            return result;
        }

        /// <summary>
        /// Terminal groups are stored as IGroup entities and projected to ITerminalsGroup.
        /// </summary>
        IReadOnlyList<ITerminalsGroup> IOperationServiceInternal.GetTerminalsGroups()
        {
            Log.Trace("Start method GetTerminalsGroups");
            var projector = new Data.Projector();
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IGroup>()
                .Select(e => projector.CreateFrom(e)).ToList();
            Log.Trace($"End method GetTerminalsGroups with {result}");
            return result;
        }

        /// <summary>
        /// Only order types not marked deleted are returned; GetDeletedOrderTypes below returns the
        /// complement.
        /// </summary>
        IReadOnlyList<IOrderType> IOperationServiceInternal.GetOrderTypes()
        {
            Log.Trace("Start method GetOrderTypes");
            var projector = new Data.Projector();
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IOrderType>()
                .Select(e => projector.CreateFrom(e)).ToList();
            Log.Trace($"End method GetOrderTypes with {result}");
            return result;
        }

        /// <summary>
        /// Unlike the other list methods, this starts from GetAll, which includes deleted entities,
        /// and keeps only the deleted ones.
        /// </summary>
        IReadOnlyList<IOrderType> IOperationServiceInternal.GetDeletedOrderTypes()
        {
            Log.Trace("Start method GetDeletedOrderTypes");
            var projector = new Data.Projector();
            // Deleted is read through a cast to IServerEntity, so an element not implementing that
            // interface would raise InvalidCastException. For example, a store holding three order
            // types with one marked Deleted yields a one-element list here and two elements from
            // GetOrderTypes.
            var result = ServiceFactory.Instance.ServerEntities.GetAll<Brarovo.CashServer.Services.Data.IOrderType>()
                .Where(e => ((Brarovo.CashServer.Services.Data.IServerEntity)e).Deleted)
                .Select(e => projector.CreateFrom(e)).ToList();
            Log.Trace($"End method GetDeletedOrderTypes with {result}");
            return result;
        }

        /// <summary>
        /// Product groups, categories and item categories are each read from their own not-deleted
        /// entity set.
        /// </summary>
        IReadOnlyList<IProductGroup> IOperationServiceInternal.GetProductGroups()
        {
            Log.Trace("Start method GetProductGroups");
            var projector = new Data.Projector();
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductGroup>()
                .Select(e => projector.CreateFrom(e)).ToList();
            Log.Trace($"End method GetProductGroups with {result}");
            return result;
        }

        IReadOnlyList<IProductCategory> IOperationServiceInternal.GetProductCategories()
        {
            Log.Trace("Start method GetProductCategories");
            var projector = new Data.Projector();
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductCategory>()
                .Select(e => projector.CreateFrom(e)).ToList();
            Log.Trace($"End method GetProductCategories with {result}");
            return result;
        }

        IReadOnlyList<IProductItemCategory> IOperationServiceInternal.GetProductItemCategories()
        {
            Log.Trace("Start method GetProductItemCategories");
            var projector = new Data.Projector();
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductItemCategory>()
                .Select(e => projector.CreateFrom(e)).ToList();
            Log.Trace($"End method GetProductItemCategories with {result}");
            return result;
        }

        /// <summary>
        /// Product scales follow the same pattern, one projected API object per stored entity.
        /// </summary>
        IReadOnlyList<IProductScale> IOperationServiceInternal.GetProductScales()
        {
            Log.Trace("Start method GetProductScales");
            var projector = new Data.Projector();
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductScale>()
                .Select(e => projector.CreateFrom(e)).ToList();
            Log.Trace($"End method GetProductScales with {result}");
            return result;
        }

        /// <summary>
        /// Measuring units are projected one-to-one from stored IMeasuringUnit entities that are
        /// not deleted.
        /// </summary>
        IReadOnlyList<IMeasuringUnit> IOperationServiceInternal.GetMeasuringUnits()
        {
            Log.Trace("Start method GetMeasuringUnits");
            var projector = new Data.Projector();
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IMeasuringUnit>()
                .Select(e => projector.CreateFrom(e)).ToList();
            Log.Trace($"End method GetMeasuringUnits with {result}");
            return result;
        }

        /// <summary>
        /// Product sizes follow the same not-deleted read and projection.
        /// </summary>
        IReadOnlyList<IProductSize> IOperationServiceInternal.GetProductSizes()
        {
            Log.Trace("Start method GetProductSizes");
            var projector = new Data.Projector();
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductSize>()
                .Select(e => projector.CreateFrom(e)).ToList();
            Log.Trace($"End method GetProductSizes with {result}");
            return result;
        }

        /// <summary>
        /// Product tags and tag groups are read as separate entity sets, and this file does not
        /// link them.
        /// </summary>
        IReadOnlyList<IProductTag> IOperationServiceInternal.GetProductTags()
        {
            Log.Trace("Start method GetProductTags");
            var projector = new Data.Projector();
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductTag>()
                .Select(e => projector.CreateFrom(e)).ToList();
            Log.Trace($"End method GetProductTags with {result}");
            return result;
        }

        IReadOnlyList<IProductTagGroup> IOperationServiceInternal.GetProductTagGroups()
        {
            Log.Trace("Start method GetProductTagGroups");
            var projector = new Data.Projector();
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductTagGroup>()
                .Select(e => projector.CreateFrom(e)).ToList();
            Log.Trace($"End method GetProductTagGroups with {result}");
            return result;
        }

        /// <summary>
        /// Compound item templates are built from stored IModifierSchema entities, so a change to
        /// the modifier schema store changes what this method returns.
        /// </summary>
        IReadOnlyList<ICompoundItemTemplate> IOperationServiceInternal.GetCompoundItemTemplates()
        {
            Log.Trace("Start method GetCompoundItemTemplates");
            var projector = new Data.Projector();
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IModifierSchema>()
                .Select(e => projector.CreateFrom(e)).ToList();
            Log.Trace($"End method GetCompoundItemTemplates with {result}");
            return result;
        }

        /// <summary>
        /// Cooking place types follow the same not-deleted read and projection.
        /// </summary>
        IReadOnlyList<ICookingPlaceType> IOperationServiceInternal.GetCookingPlaceTypes()
        {
            Log.Trace("Start method GetCookingPlaceTypes");
            var projector = new Data.Projector();
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.ICookingPlaceType>()
                .Select(e => projector.CreateFrom(e)).ToList();
            Log.Trace($"End method GetCookingPlaceTypes with {result}");
            return result;
        }

        /// <summary>
        /// Price categories come from IClientPriceCategory entities in the server store.
        /// </summary>
        IReadOnlyList<IPriceCategory> IOperationServiceInternal.GetPriceCategories()
        {
            Log.Trace("Start method GetPriceCategories");
            var projector = new Data.Projector();
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IClientPriceCategory>()
                .Select(e => projector.CreateFrom(e)).ToList();
            Log.Trace($"End method GetPriceCategories with {result}");
            return result;
        }

        /// <summary>
        /// Discount types are read as IBaseDiscountType entities, so every stored subtype of that
        /// base is projected to IDiscountType.
        /// </summary>
        IReadOnlyList<IDiscountType> IOperationServiceInternal.GetDiscountTypes()
        {
            Log.Trace("Start method GetDiscountTypes");
            var projector = new Data.Projector();
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IBaseDiscountType>()
                .Select(e => projector.CreateFrom(e)).ToList();
            Log.Trace($"End method GetDiscountTypes with {result}");
            return result;
        }

        /// <summary>
        /// Discount cards follow the same pattern: not-deleted entities only, each projected and
        /// collected into a new list.
        /// </summary>
        IReadOnlyList<IDiscountCard> IOperationServiceInternal.GetDiscountCards()
        {
            Log.Trace("Start method GetDiscountCards");
            var projector = new Data.Projector();
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IDiscountCard>()
                .Select(e => projector.CreateFrom(e)).ToList();
            Log.Trace($"End method GetDiscountCards with {result}");
            return result;
        }
    }
}
