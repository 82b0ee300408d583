/*
 * Looks up entities by identifier for the operation service. The internal methods take a
 * front-side object and return the cash server entity with the same Id. The public methods take a
 * Guid, fetch the server entity and project it into a front-side API interface. Every lookup reads
 * the shared ServiceFactory.Instance stores: documents come from FrontEntities and all other
 * lookups from ServerEntities. Each Get method pairs with a Try method for the same entity. The
 * Try form returns whatever the lookup produced, which may be null, while the Get form turns null
 * into an EntityNotFoundException naming the front-side type.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Reactive.Linq;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;

using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common.Log;

using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;

using ApiData = IxteMex.Api.V10Preview1.Data;
using CashData = Brarovo.CashServer.Services.Data;
using FrontData = IxteMex.Api.Data;

using ApiOrganizationSections = IxteMex.Api.Data.Organization.Sections;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Maps a front-side nomenclature code back to the server entity with the same Id. Unlike
        /// the waiter team and document lookups, no Get form appears here, so callers of this Try
        /// form must handle a null result themselves.
        /// </summary>
        internal CashData.IOuterEconomicActivityNomenclatureCode TryGetOuterEconomicActivityNomenclatureCodeSource(FrontData.Device.IOuterEconomicActivityNomenclatureCode outerEconomicActivityNomenclatureCode)
        {
            // The null-conditional Id lets the start trace be written even for a null argument, so
            // the log records the call before the argument check below throws.
            Log.Trace("Start method TryGetOuterEconomicActivityNomenclatureCode with " + outerEconomicActivityNomenclatureCode?.Id);

            // A null argument is rejected here rather than passed to the store, so callers get
            // ArgumentNullException instead of a lookup failure.
            if (outerEconomicActivityNomenclatureCode == null)
                throw new ArgumentNullException(nameof(outerEconomicActivityNomenclatureCode));

            // The store result is returned unchanged; no projection is applied, because callers
            // want the server-side entity itself.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<CashData.IOuterEconomicActivityNomenclatureCode>(outerEconomicActivityNomenclatureCode.Id);

            // String concatenation turns a null result into an empty string, so a miss shows as
            // nothing after "with" rather than throwing.
            Log.Trace("End method TryGetOuterEconomicActivityNomenclatureCode with " + result);

            return result;
        }
        /// <summary>
        /// Strict form of the waiter team lookup. It never returns null: a missing entity becomes
        /// an EntityNotFoundException. The trace text uses the method name without the Source
        /// suffix.
        /// </summary>
        internal CashData.IWaiterTeam GetWaiterTeamSource(FrontData.Device.IWaiterTeam waiterTeam)
        {
            Log.Trace("Start method GetWaiterTeam with " + waiterTeam?.Id);

            if (waiterTeam == null)
                throw new ArgumentNullException(nameof(waiterTeam));

            // The exception carries the front-side interface type, not the server type, so the
            // error names the type the caller passed in.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<CashData.IWaiterTeam>(waiterTeam.Id) ?? throw new EntityNotFoundException(waiterTeam.Id, typeof(FrontData.Device.IWaiterTeam));

            Log.Trace("End method GetWaiterTeam with " + result);

            return result;
        }
        /// <summary>
        /// Lenient twin of GetWaiterTeamSource. It runs the same null check and store lookup but
        /// leaves a miss as null for the caller to decide.
        /// </summary>
        internal CashData.IWaiterTeam TryGetWaiterTeamSource(FrontData.Device.IWaiterTeam waiterTeam)
        {
            Log.Trace("Start method TryGetWaiterTeam with " + waiterTeam?.Id);

            if (waiterTeam == null)
                throw new ArgumentNullException(nameof(waiterTeam));

            // Same ServerEntities lookup as the strict form; only the missing-entity handling
            // differs.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<CashData.IWaiterTeam>(waiterTeam.Id);

            Log.Trace("End method TryGetWaiterTeam with " + result);

            return result;
        }
        /// <summary>
        /// Resolves a front-side document to its server document entity. Documents are the only
        /// entities in this file read from FrontEntities rather than ServerEntities, so a document
        /// Id is looked up in a different store than every other Id here.
        /// </summary>
        internal CashData.Documents.IDocumentEntity GetDocumentSource(FrontData.Documents.IDocument document)
        {
            Log.Trace("Start method GetDocument with " + document?.Id);

            if (document == null)
                throw new ArgumentNullException(nameof(document));

            // On a miss the exception reports FrontData.Documents.IDocument, matching the argument
            // type rather than IDocumentEntity.
            var result = ServiceFactory.Instance.FrontEntities.TryGet<CashData.Documents.IDocumentEntity>(document.Id) ?? throw new EntityNotFoundException(document.Id, typeof(FrontData.Documents.IDocument));

            Log.Trace("End method GetDocument with " + result);

            return result;
        }
        /// <summary>
        /// Lenient document lookup: same FrontEntities store as GetDocumentSource, but a missing
        /// document is returned as null.
        /// </summary>
        internal CashData.Documents.IDocumentEntity TryGetDocumentSource(FrontData.Documents.IDocument document)
        {
            Log.Trace("Start method TryGetDocument with " + document?.Id);

            if (document == null)
                throw new ArgumentNullException(nameof(document));

            var result = ServiceFactory.Instance.FrontEntities.TryGet<CashData.Documents.IDocumentEntity>(document.Id);

            Log.Trace("End method TryGetDocument with " + result);

            return result;
        }
        /// <summary>
        /// Public lookup used by GetUserById. It fetches the server user and returns it in the
        /// API's security interface. No argument check is needed because a Guid cannot be null; an
        /// empty Guid is passed to the store like any other.
        /// </summary>
        public FrontData.Security.IUser TryGetUserById(Guid id)
        {
            Log.Trace("Start method TryGetUserById with " + id);

            // The source is not checked for null before projection; what comes back for a missing
            // user depends on Projector.CreateFrom.
            var source = ServiceFactory.Instance.ServerEntities.TryGet<CashData.IUser>(id);
            // A new Projector is created on every call, so no projector instance is shared between
            // lookups or threads in this file.
            var result = new ApiData.Projector().CreateFrom(source);

            Log.Trace("End method TryGetUserById with " + result);

            return result;
        }
        public FrontData.Security.IUser GetUserById(Guid id)
        {
            // Throws EntityNotFoundException only when TryGetUserById returns null. Any exception
            // from the store or projector passes through unchanged.
            return TryGetUserById(id) ?? throw new EntityNotFoundException(id, typeof(FrontData.Security.IUser));
        }
        /// <summary>
        /// Role lookup built the same way as the user lookup: server role by Id, then projection
        /// into the front-side security role interface.
        /// </summary>
        public FrontData.Security.IRole TryGetRoleById(Guid id)
        {
            Log.Trace("Start method TryGetRoleById with " + id);

            var source = ServiceFactory.Instance.ServerEntities.TryGet<CashData.IRole>(id);
            var result = new ApiData.Projector().CreateFrom(source);

            Log.Trace("End method TryGetRoleById with " + result);

            return result;
        }
        public FrontData.Security.IRole GetRoleById(Guid id)
        {
            // Throws for a null projection, naming the front-side IRole type together with the
            // requested Id.
            return TryGetRoleById(id) ?? throw new EntityNotFoundException(id, typeof(FrontData.Security.IRole));
        }
        /// <summary>
        /// Table lookup that returns the organization sections table interface through the
        /// ApiOrganizationSections alias.
        /// </summary>
        public ApiOrganizationSections.ITable TryGetTableById(Guid id)
        {
            Log.Trace("Start method TryGetTableById with " + id);

            var source = ServiceFactory.Instance.ServerEntities.TryGet<CashData.ITable>(id);
            var result = new ApiData.Projector().CreateFrom(source);

            Log.Trace("End method TryGetTableById with " + result);

            return result;
        }
        public ApiOrganizationSections.ITable GetTableById(Guid id)
        {
            // Strict table lookup built on TryGetTableById; its exception names the sections
            // ITable type.
            return TryGetTableById(id) ?? throw new EntityNotFoundException(id, typeof(ApiOrganizationSections.ITable));
        }
        /// <summary>
        /// Restaurant section lookup: server section by Id, projected into the sections interface.
        /// </summary>
        public ApiOrganizationSections.IRestaurantSection TryGetRestaurantSectionById(Guid id)
        {
            Log.Trace("Start method TryGetRestaurantSectionById with " + id);

            var source = ServiceFactory.Instance.ServerEntities.TryGet<CashData.IRestaurantSection>(id);
            var result = new ApiData.Projector().CreateFrom(source);

            Log.Trace("End method TryGetRestaurantSectionById with " + result);

            return result;
        }
        public ApiOrganizationSections.IRestaurantSection GetRestaurantSectionById(Guid id)
        {
            // Throws EntityNotFoundException when the projected restaurant section is null.
            return TryGetRestaurantSectionById(id) ?? throw new EntityNotFoundException(id, typeof(ApiOrganizationSections.IRestaurantSection));
        }
        /// <summary>
        /// The API's terminals group is backed by the server's IGroup entity, so the store is
        /// queried for IGroup and not for a type named after terminal groups.
        /// </summary>
        public FrontData.Organization.ITerminalsGroup TryGetTerminalsGroupById(Guid id)
        {
            Log.Trace("Start method TryGetTerminalsGroupById with " + id);

            var source = ServiceFactory.Instance.ServerEntities.TryGet<CashData.IGroup>(id);
            var result = new ApiData.Projector().CreateFrom(source);

            Log.Trace("End method TryGetTerminalsGroupById with " + result);

            return result;
        }
        /// <summary>
        /// The exception names ITerminalsGroup, so a miss reports the API type rather than IGroup.
        /// </summary>
        public FrontData.Organization.ITerminalsGroup GetTerminalsGroupById(Guid id)
        {
            return TryGetTerminalsGroupById(id) ?? throw new EntityNotFoundException(id, typeof(FrontData.Organization.ITerminalsGroup));
        }
        /// <summary>
        /// Terminal lookup: server terminal by Id, projected into the organization terminal
        /// interface.
        /// </summary>
        public FrontData.Organization.ITerminal TryGetTerminalById(Guid id)
        {
            Log.Trace("Start method TryGetTerminalById with " + id);

            var source = ServiceFactory.Instance.ServerEntities.TryGet<CashData.ITerminal>(id);
            var result = new ApiData.Projector().CreateFrom(source);

            Log.Trace("End method TryGetTerminalById with " + result);

            return result;
        }
        public FrontData.Organization.ITerminal GetTerminalById(Guid id)
        {
            // Strict terminal lookup built on TryGetTerminalById.
            return TryGetTerminalById(id) ?? throw new EntityNotFoundException(id, typeof(FrontData.Organization.ITerminal));
        }
        /// <summary>
        /// Conception lookup: server conception by Id, projected into the organization interface.
        /// </summary>
        public FrontData.Organization.IConception TryGetConceptionById(Guid id)
        {
            Log.Trace("Start method TryGetConceptionById with " + id);

            var source = ServiceFactory.Instance.ServerEntities.TryGet<CashData.IConception>(id);
            var result = new ApiData.Projector().CreateFrom(source);

            Log.Trace("End method TryGetConceptionById with " + result);

            return result;
        }
        public FrontData.Organization.IConception GetConceptionById(Guid id)
        {
            // Throws when the conception projection is null.
            return TryGetConceptionById(id) ?? throw new EntityNotFoundException(id, typeof(FrontData.Organization.IConception));
        }
        /// <summary>
        /// Point of sale lookup: server point of sale by Id, projected into the organization
        /// interface.
        /// </summary>
        public FrontData.Organization.IPointOfSale TryGetPointOfSaleById(Guid id)
        {
            Log.Trace("Start method TryGetPointOfSaleById with " + id);

            var source = ServiceFactory.Instance.ServerEntities.TryGet<CashData.IPointOfSale>(id);
            var result = new ApiData.Projector().CreateFrom(source);

            Log.Trace("End method TryGetPointOfSaleById with " + result);

            return result;
        }
        public FrontData.Organization.IPointOfSale GetPointOfSaleById(Guid id)
        {
            // Strict point of sale lookup built on TryGetPointOfSaleById.
            return TryGetPointOfSaleById(id) ?? throw new EntityNotFoundException(id, typeof(FrontData.Organization.IPointOfSale));
        }
        /// <summary>
        /// Order type lookup: server order type by Id, projected into the organization interface.
        /// </summary>
        public FrontData.Organization.IOrderType TryGetOrderTypeById(Guid id)
        {
            Log.Trace("Start method TryGetOrderTypeById with " + id);

            var source = ServiceFactory.Instance.ServerEntities.TryGet<CashData.IOrderType>(id);
            var result = new ApiData.Projector().CreateFrom(source);

            Log.Trace("End method TryGetOrderTypeById with " + result);

            return result;
        }
        public FrontData.Organization.IOrderType GetOrderTypeById(Guid id)
        {
            // Throws when the order type projection is null.
            return TryGetOrderTypeById(id) ?? throw new EntityNotFoundException(id, typeof(FrontData.Organization.IOrderType));
        }
        /// <summary>
        /// Product lookup: server product by Id, projected into the assortment product interface.
        /// </summary>
        public FrontData.Assortment.IProduct TryGetProductById(Guid id)
        {
            Log.Trace("Start method TryGetProductById with " + id);

            var source = ServiceFactory.Instance.ServerEntities.TryGet<CashData.IProduct>(id);
            var result = new ApiData.Projector().CreateFrom(source);

            Log.Trace("End method TryGetProductById with " + result);

            return result;
        }
        public FrontData.Assortment.IProduct GetProductById(Guid id)
        {
            // Strict product lookup. The Id passed to the exception is the requested Guid, so the
            // error shows exactly what was asked for.
            return TryGetProductById(id) ?? throw new EntityNotFoundException(id, typeof(FrontData.Assortment.IProduct));
        }
        /// <summary>
        /// Product group lookup, following the same fetch-then-project pattern as the other
        /// assortment lookups.
        /// </summary>
        public FrontData.Assortment.IProductGroup TryGetProductGroupById(Guid id)
        {
            Log.Trace("Start method TryGetProductGroupById with " + id);

            var source = ServiceFactory.Instance.ServerEntities.TryGet<CashData.IProductGroup>(id);
            var result = new ApiData.Projector().CreateFrom(source);

            Log.Trace("End method TryGetProductGroupById with " + result);

            return result;
        }
        public FrontData.Assortment.IProductGroup GetProductGroupById(Guid id)
        {
            // Throws when the product group projection is null.
            return TryGetProductGroupById(id) ?? throw new EntityNotFoundException(id, typeof(FrontData.Assortment.IProductGroup));
        }
        /// <summary>
        /// Product category lookup: server category by Id, projected into the assortment interface.
        /// </summary>
        public FrontData.Assortment.IProductCategory TryGetProductCategoryById(Guid id)
        {
            Log.Trace("Start method TryGetProductCategoryById with " + id);

            var source = ServiceFactory.Instance.ServerEntities.TryGet<CashData.IProductCategory>(id);
            var result = new ApiData.Projector().CreateFrom(source);

            Log.Trace("End method TryGetProductCategoryById with " + result);

            return result;
        }
        public FrontData.Assortment.IProductCategory GetProductCategoryById(Guid id)
        {
            // Strict product category lookup built on TryGetProductCategoryById.
            return TryGetProductCategoryById(id) ?? throw new EntityNotFoundException(id, typeof(FrontData.Assortment.IProductCategory));
        }
        /// <summary>
        /// Product item category lookup. It is a separate server type from product category, so the
        /// two Ids are resolved against different entity types.
        /// </summary>
        public FrontData.Assortment.IProductItemCategory TryGetProductItemCategoryById(Guid id)
        {
            Log.Trace("Start method TryGetProductItemCategoryById with " + id);

            var source = ServiceFactory.Instance.ServerEntities.TryGet<CashData.IProductItemCategory>(id);
            var result = new ApiData.Projector().CreateFrom(source);

            Log.Trace("End method TryGetProductItemCategoryById with " + result);

            return result;
        }
        public FrontData.Assortment.IProductItemCategory GetProductItemCategoryById(Guid id)
        {
            // Throws when the product item category projection is null.
            return TryGetProductItemCategoryById(id) ?? throw new EntityNotFoundException(id, typeof(FrontData.Assortment.IProductItemCategory));
        }
        /// <summary>
        /// Product scale lookup: server scale by Id, projected into the assortment interface.
        /// </summary>
        public FrontData.Assortment.IProductScale TryGetProductScaleById(Guid id)
        {
            Log.Trace("Start method TryGetProductScaleById with " + id);

            var source = ServiceFactory.Instance.ServerEntities.TryGet<CashData.IProductScale>(id);
            var result = new ApiData.Projector().CreateFrom(source);

            Log.Trace("End method TryGetProductScaleById with " + result);

            return result;
        }
        public FrontData.Assortment.IProductScale GetProductScaleById(Guid id)
        {
            // Strict product scale lookup built on TryGetProductScaleById.
            return TryGetProductScaleById(id) ?? throw new EntityNotFoundException(id, typeof(FrontData.Assortment.IProductScale));
        }
        /// <summary>
        /// Measuring unit lookup: server unit by Id, projected into the assortment interface.
        /// </summary>
        public FrontData.Assortment.IMeasuringUnit TryGetMeasuringUnitById(Guid id)
        {
            Log.Trace("Start method TryGetMeasuringUnitById with " + id);

            var source = ServiceFactory.Instance.ServerEntities.TryGet<CashData.IMeasuringUnit>(id);
            var result = new ApiData.Projector().CreateFrom(source);

            Log.Trace("End method TryGetMeasuringUnitById with " + result);

            return result;
        }
        public FrontData.Assortment.IMeasuringUnit GetMeasuringUnitById(Guid id)
        {
            // Throws when the measuring unit projection is null.
            return TryGetMeasuringUnitById(id) ?? throw new EntityNotFoundException(id, typeof(FrontData.Assortment.IMeasuringUnit));
        }
        /// <summary>
        /// Product size lookup: server size by Id, projected into the assortment interface.
        /// </summary>
        public FrontData.Assortment.IProductSize TryGetProductSizeById(Guid id)
        {
            Log.Trace("Start method TryGetProductSizeById with " + id);

            var source = ServiceFactory.Instance.ServerEntities.TryGet<CashData.IProductSize>(id);
            var result = new ApiData.Projector().CreateFrom(source);

            Log.Trace("End method TryGetProductSizeById with " + result);

            return result;
        }
        public FrontData.Assortment.IProductSize GetProductSizeById(Guid id)
        {
            // Strict product size lookup built on TryGetProductSizeById.
            return TryGetProductSizeById(id) ?? throw new EntityNotFoundException(id, typeof(FrontData.Assortment.IProductSize));
        }
        /// <summary>
        /// Product tag lookup: server tag by Id, projected into the assortment interface.
        /// </summary>
        public FrontData.Assortment.IProductTag TryGetProductTagById(Guid id)
        {
            Log.Trace("Start method TryGetProductTagById with " + id);

            var source = ServiceFactory.Instance.ServerEntities.TryGet<CashData.IProductTag>(id);
            var result = new ApiData.Projector().CreateFrom(source);

            Log.Trace("End method TryGetProductTagById with " + result);

            return result;
        }
        public FrontData.Assortment.IProductTag GetProductTagById(Guid id)
        {
            // Throws when the product tag projection is null.
            return TryGetProductTagById(id) ?? throw new EntityNotFoundException(id, typeof(FrontData.Assortment.IProductTag));
        }
        /// <summary>
        /// Product tag group lookup. It is the last of the paired Try and Get methods and follows
        /// the same start trace, fetch, project and end trace order as the others.
        /// </summary>
        public FrontData.Assortment.IProductTagGroup TryGetProductTagGroupById(Guid id)
        {
            Log.Trace("Start method TryGetProductTagGroupById with " + id);

            var source = ServiceFactory.Instance.ServerEntities.TryGet<CashData.IProductTagGroup>(id);
            var result = new ApiData.Projector().CreateFrom(source);

            Log.Trace("End method TryGetProductTagGroupById with " + result);

            return result;
        }
        public FrontData.Assortment.IProductTagGroup GetProductTagGroupById(Guid id)
        {
            // Strict tag group lookup. Like every Get method here, it adds no logging of its own,
            // because the Try call it wraps already traces the start and end.
            return TryGetProductTagGroupById(id) ?? throw new EntityNotFoundException(id, typeof(FrontData.Assortment.IProductTagGroup));
        }
    }
}
