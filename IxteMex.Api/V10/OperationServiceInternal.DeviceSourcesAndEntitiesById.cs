/*
 * Resolves entities by Guid in two forms. The internal ...Source methods take an API-side object,
 * read only its Id, and return the matching server-side entity from
 * ServiceFactory.Instance.ServerEntities or, for cafe sessions and documents, FrontEntities. The
 * public ...ById methods take a bare Guid, look it up in ServerEntities, and pass the result to a
 * new V10.Data.Projector to build the API-side object. Each Try variant returns what the lookup
 * yields, while its Get partner turns a null into EntityNotFoundException carrying the Id and the
 * API interface type. All methods except the public Get...ById wrappers write a trace line on
 * entry and exit.
 */
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Documents;
using IxteMex.Api.Extensions;
using Brarovo.Framework.Common.Log;

namespace IxteMex.Api.V10
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Returns the server-side printing device whose Id matches printingDeviceInfo.Id, or null
        /// when ServerEntities holds none. No other property of the argument is read, so any API
        /// object with the right Id resolves the same entity.
        /// </summary>
        internal IPrintingDevice TryGetPrintingDeviceInfoSource(IxteMex.Api.Data.Device.IPrintingDeviceInfo printingDeviceInfo)
        {
            // The entry trace runs before the null check, so it reads the Id through a conditional
            // instead of dereferencing directly. A null argument therefore logs "with " followed
            // by nothing, because a null Guid? concatenates as an empty string, and then throws
            // ArgumentNullException.
            Log.Trace("Start method TryGetPrintingDeviceInfo with " + (printingDeviceInfo == null ? (Guid?)null : printingDeviceInfo.Id));
            if (printingDeviceInfo == null) throw new ArgumentNullException(nameof(printingDeviceInfo));
            var source = ServiceFactory.Instance.ServerEntities.TryGet<IPrintingDevice>(printingDeviceInfo.Id);

            // The trace text drops the "Source" suffix of the method name, so log searches must
            // use this wording. A null result appears as nothing after "with".
            Log.Trace("End method TryGetPrintingDeviceInfo with " + source);
            return source;
        }

        /// <summary>
        /// Strict form of TryGetCafeSessionSource. It looks in FrontEntities rather than
        /// ServerEntities, and callers never receive null: an unknown Id raises
        /// EntityNotFoundException built from that Id and the API ICafeSession type.
        /// </summary>
        internal ICafeSession GetCafeSessionSource(IxteMex.Api.Data.Device.ICafeSession cafeSession)
        {
            Log.Trace("Start method GetCafeSession with " + (cafeSession == null ? (Guid?)null : cafeSession.Id));
            if (cafeSession == null) throw new ArgumentNullException(nameof(cafeSession));
            // The throw in the ?? branch runs only when TryGet yields null, so the end trace below
            // is written only for a found session.
            var source = ServiceFactory.Instance.FrontEntities.TryGet<ICafeSession>(cafeSession.Id) ?? throw new Api.Exceptions.EntityNotFoundException(cafeSession.Id, typeof (IxteMex.Api.Data.Device.ICafeSession));

            Log.Trace("End method GetCafeSession with " + source);
            return source;
        }

        /// <summary>
        /// Same FrontEntities lookup as GetCafeSessionSource, but an unknown Id returns null
        /// instead of throwing. A null argument still throws ArgumentNullException.
        /// </summary>
        internal ICafeSession TryGetCafeSessionSource(IxteMex.Api.Data.Device.ICafeSession cafeSession)
        {
            Log.Trace("Start method TryGetCafeSession with " + (cafeSession == null ? (Guid?)null : cafeSession.Id));
            if (cafeSession == null) throw new ArgumentNullException(nameof(cafeSession));
            var source = ServiceFactory.Instance.FrontEntities.TryGet<ICafeSession>(cafeSession.Id);

            Log.Trace("End method TryGetCafeSession with " + source);
            return source;
        }

        /// <summary>
        /// Resolves the nomenclature code from ServerEntities by the argument's Id. The
        /// EntityNotFoundException raised for a missing entity names the API interface type, not
        /// the server interface this method returns.
        /// </summary>
        internal IOuterEconomicActivityNomenclatureCode GetOuterEconomicActivityNomenclatureCodeSource(IxteMex.Api.Data.Device.IOuterEconomicActivityNomenclatureCode outerEconomicActivityNomenclatureCode)
        {
            Log.Trace("Start method GetOuterEconomicActivityNomenclatureCode with " + (outerEconomicActivityNomenclatureCode == null ? (Guid?)null : outerEconomicActivityNomenclatureCode.Id));
            if (outerEconomicActivityNomenclatureCode == null) throw new ArgumentNullException(nameof(outerEconomicActivityNomenclatureCode));
            var source = ServiceFactory.Instance.ServerEntities.TryGet<IOuterEconomicActivityNomenclatureCode>(outerEconomicActivityNomenclatureCode.Id) ?? throw new Api.Exceptions.EntityNotFoundException(outerEconomicActivityNomenclatureCode.Id, typeof (IxteMex.Api.Data.Device.IOuterEconomicActivityNomenclatureCode));

            Log.Trace("End method GetOuterEconomicActivityNomenclatureCode with " + source);
            return source;
        }

        /// <summary>
        /// Null-returning variant of the nomenclature code lookup, so callers must check the result
        /// before using it.
        /// </summary>
        internal IOuterEconomicActivityNomenclatureCode TryGetOuterEconomicActivityNomenclatureCodeSource(IxteMex.Api.Data.Device.IOuterEconomicActivityNomenclatureCode outerEconomicActivityNomenclatureCode)
        {
            Log.Trace("Start method TryGetOuterEconomicActivityNomenclatureCode with " + (outerEconomicActivityNomenclatureCode == null ? (Guid?)null : outerEconomicActivityNomenclatureCode.Id));
            if (outerEconomicActivityNomenclatureCode == null) throw new ArgumentNullException(nameof(outerEconomicActivityNomenclatureCode));
            var source = ServiceFactory.Instance.ServerEntities.TryGet<IOuterEconomicActivityNomenclatureCode>(outerEconomicActivityNomenclatureCode.Id);

            Log.Trace("End method TryGetOuterEconomicActivityNomenclatureCode with " + source);
            return source;
        }

        /// <summary>
        /// Strict waiter team lookup in ServerEntities. A missing team throws
        /// EntityNotFoundException with the Id and the API IWaiterTeam type, so the end trace is
        /// reached only on success.
        /// </summary>
        internal IWaiterTeam GetWaiterTeamSource(IxteMex.Api.Data.Device.IWaiterTeam waiterTeam)
        {
            Log.Trace("Start method GetWaiterTeam with " + (waiterTeam == null ? (Guid?)null : waiterTeam.Id));
            if (waiterTeam == null) throw new ArgumentNullException(nameof(waiterTeam));
            var source = ServiceFactory.Instance.ServerEntities.TryGet<IWaiterTeam>(waiterTeam.Id) ?? throw new Api.Exceptions.EntityNotFoundException(waiterTeam.Id, typeof (IxteMex.Api.Data.Device.IWaiterTeam));

            Log.Trace("End method GetWaiterTeam with " + source);
            return source;
        }

        /// <summary>
        /// Returns the server-side waiter team for the argument's Id, or null if ServerEntities has
        /// none. Only a null argument causes an exception.
        /// </summary>
        internal IWaiterTeam TryGetWaiterTeamSource(IxteMex.Api.Data.Device.IWaiterTeam waiterTeam)
        {
            Log.Trace("Start method TryGetWaiterTeam with " + (waiterTeam == null ? (Guid?)null : waiterTeam.Id));
            if (waiterTeam == null) throw new ArgumentNullException(nameof(waiterTeam));
            var source = ServiceFactory.Instance.ServerEntities.TryGet<IWaiterTeam>(waiterTeam.Id);

            Log.Trace("End method TryGetWaiterTeam with " + source);
            return source;
        }


        /// <summary>
        /// Maps an API document to the stored IDocumentEntity in FrontEntities, the same store used
        /// for cafe sessions. A document absent there raises EntityNotFoundException typed as the
        /// API IDocument.
        /// </summary>
        internal IDocumentEntity GetDocumentSource(IxteMex.Api.Data.Documents.IDocument document)
        {
            Log.Trace("Start method GetDocument with " + (document == null ? (Guid?)null : document.Id));
            if (document == null) throw new ArgumentNullException(nameof(document));
            var source = ServiceFactory.Instance.FrontEntities.TryGet<IDocumentEntity>(document.Id) ?? throw new Api.Exceptions.EntityNotFoundException(document.Id, typeof (IxteMex.Api.Data.Documents.IDocument));

            Log.Trace("End method GetDocument with " + source);
            return source;
        }

        /// <summary>
        /// Null-returning counterpart of GetDocumentSource, also reading FrontEntities.
        /// </summary>
        internal IDocumentEntity TryGetDocumentSource(IxteMex.Api.Data.Documents.IDocument document)
        {
            Log.Trace("Start method TryGetDocument with " + (document == null ? (Guid?)null : document.Id));
            if (document == null) throw new ArgumentNullException(nameof(document));
            var source = ServiceFactory.Instance.FrontEntities.TryGet<IDocumentEntity>(document.Id);

            Log.Trace("End method TryGetDocument with " + source);
            return source;
        }

        /// <summary>
        /// Takes a bare Guid, so unlike the Source methods it has no argument to null-check. It
        /// looks up the server IUser in ServerEntities and returns what Projector.CreateFrom builds
        /// from it, which is also what GetUserById tests for null.
        /// </summary>
        public IxteMex.Api.Data.Security.IUser TryGetUserById(Guid id)
        {
            Log.Trace("Start method TryGetUserById with " + id);
            var source = ServiceFactory.Instance.ServerEntities.TryGet<IUser>(id);
            // A new Projector is created on every call rather than kept in a field. The same
            // pattern repeats in each ById method below.
            var returnedData = new V10.Data.Projector().CreateFrom(source);
            
            // The exit trace logs the projected API object, not the server entity, so its text
            // depends on how that object converts to a string.
            Log.Trace("End method TryGetUserById with " + returnedData);
            return returnedData;
        }

        /// <summary>
        /// Delegates to TryGetUserById and throws EntityNotFoundException when that returns null.
        /// The lookup is therefore traced only once, inside the Try method.
        /// </summary>
        public IxteMex.Api.Data.Security.IUser GetUserById(Guid id)
        {
            return TryGetUserById(id) ?? throw new Exceptions.EntityNotFoundException(id, typeof(IxteMex.Api.Data.Security.IUser));
        }

        /// <summary>
        /// Looks up the server IRole by Id and projects it into the API IRole through a new
        /// Projector.
        /// </summary>
        public IxteMex.Api.Data.Security.IRole TryGetRoleById(Guid id)
        {
            Log.Trace("Start method TryGetRoleById with " + id);
            var source = ServiceFactory.Instance.ServerEntities.TryGet<IRole>(id);
            var returnedData = new V10.Data.Projector().CreateFrom(source);
            
            Log.Trace("End method TryGetRoleById with " + returnedData);
            return returnedData;
        }

        /// <summary>
        /// Converts a null from TryGetRoleById into EntityNotFoundException typed as the API IRole.
        /// </summary>
        public IxteMex.Api.Data.Security.IRole GetRoleById(Guid id)
        {
            return TryGetRoleById(id) ?? throw new Exceptions.EntityNotFoundException(id, typeof(IxteMex.Api.Data.Security.IRole));
        }

        /// <summary>
        /// Same lookup-and-project sequence for tables: ServerEntities ITable in, API ITable out.
        /// </summary>
        public IxteMex.Api.Data.Organization.Sections.ITable TryGetTableById(Guid id)
        {
            Log.Trace("Start method TryGetTableById with " + id);
            var source = ServiceFactory.Instance.ServerEntities.TryGet<ITable>(id);
            var returnedData = new V10.Data.Projector().CreateFrom(source);
            
            Log.Trace("End method TryGetTableById with " + returnedData);
            return returnedData;
        }

        /// <summary>
        /// Raises EntityNotFoundException for an Id that TryGetTableById cannot resolve.
        /// </summary>
        public IxteMex.Api.Data.Organization.Sections.ITable GetTableById(Guid id)
        {
            return TryGetTableById(id) ?? throw new Exceptions.EntityNotFoundException(id, typeof(IxteMex.Api.Data.Organization.Sections.ITable));
        }

        /// <summary>
        /// Restaurant sections follow the same path: a ServerEntities lookup by Id, then projection
        /// to the API IRestaurantSection.
        /// </summary>
        public IxteMex.Api.Data.Organization.Sections.IRestaurantSection TryGetRestaurantSectionById(Guid id)
        {
            Log.Trace("Start method TryGetRestaurantSectionById with " + id);
            var source = ServiceFactory.Instance.ServerEntities.TryGet<IRestaurantSection>(id);
            var returnedData = new V10.Data.Projector().CreateFrom(source);
            
            Log.Trace("End method TryGetRestaurantSectionById with " + returnedData);
            return returnedData;
        }

        /// <summary>
        /// Throws instead of returning null when no restaurant section is found.
        /// </summary>
        public IxteMex.Api.Data.Organization.Sections.IRestaurantSection GetRestaurantSectionById(Guid id)
        {
            return TryGetRestaurantSectionById(id) ?? throw new Exceptions.EntityNotFoundException(id, typeof(IxteMex.Api.Data.Organization.Sections.IRestaurantSection));
        }

        /// <summary>
        /// The server type looked up here is IGroup, while the result is the API ITerminalsGroup.
        /// The projection depends on CreateFrom accepting an IGroup, so a change to either type
        /// must keep the two in step.
        /// </summary>
        public IxteMex.Api.Data.Organization.ITerminalsGroup TryGetTerminalsGroupById(Guid id)
        {
            Log.Trace("Start method TryGetTerminalsGroupById with " + id);
            var source = ServiceFactory.Instance.ServerEntities.TryGet<IGroup>(id);
            var returnedData = new V10.Data.Projector().CreateFrom(source);
            
            Log.Trace("End method TryGetTerminalsGroupById with " + returnedData);
            return returnedData;
        }

        /// <summary>
        /// Reports the API ITerminalsGroup type in the exception, not the server IGroup that was
        /// actually queried.
        /// </summary>
        public IxteMex.Api.Data.Organization.ITerminalsGroup GetTerminalsGroupById(Guid id)
        {
            return TryGetTerminalsGroupById(id) ?? throw new Exceptions.EntityNotFoundException(id, typeof(IxteMex.Api.Data.Organization.ITerminalsGroup));
        }

        /// <summary>
        /// Resolves a terminal by Id in ServerEntities and projects it into the API ITerminal.
        /// </summary>
        public IxteMex.Api.Data.Organization.ITerminal TryGetTerminalById(Guid id)
        {
            Log.Trace("Start method TryGetTerminalById with " + id);
            var source = ServiceFactory.Instance.ServerEntities.TryGet<ITerminal>(id);
            var returnedData = new V10.Data.Projector().CreateFrom(source);
            
            Log.Trace("End method TryGetTerminalById with " + returnedData);
            return returnedData;
        }

        /// <summary>
        /// Strict form of TryGetTerminalById; a null result becomes EntityNotFoundException.
        /// </summary>
        public IxteMex.Api.Data.Organization.ITerminal GetTerminalById(Guid id)
        {
            return TryGetTerminalById(id) ?? throw new Exceptions.EntityNotFoundException(id, typeof(IxteMex.Api.Data.Organization.ITerminal));
        }

        /// <summary>
        /// Looks up an IConception by Id and projects it; the return value is null-tested by
        /// GetConceptionById.
        /// </summary>
        public IxteMex.Api.Data.Organization.IConception TryGetConceptionById(Guid id)
        {
            Log.Trace("Start method TryGetConceptionById with " + id);
            var source = ServiceFactory.Instance.ServerEntities.TryGet<IConception>(id);
            var returnedData = new V10.Data.Projector().CreateFrom(source);
            
            Log.Trace("End method TryGetConceptionById with " + returnedData);
            return returnedData;
        }

        /// <summary>
        /// Throws EntityNotFoundException with the Id when no conception is returned.
        /// </summary>
        public IxteMex.Api.Data.Organization.IConception GetConceptionById(Guid id)
        {
            return TryGetConceptionById(id) ?? throw new Exceptions.EntityNotFoundException(id, typeof(IxteMex.Api.Data.Organization.IConception));
        }

        /// <summary>
        /// Point-of-sale lookup: ServerEntities IPointOfSale in, projected API IPointOfSale out.
        /// </summary>
        public IxteMex.Api.Data.Organization.IPointOfSale TryGetPointOfSaleById(Guid id)
        {
            Log.Trace("Start method TryGetPointOfSaleById with " + id);
            var source = ServiceFactory.Instance.ServerEntities.TryGet<IPointOfSale>(id);
            var returnedData = new V10.Data.Projector().CreateFrom(source);
            
            Log.Trace("End method TryGetPointOfSaleById with " + returnedData);
            return returnedData;
        }

        /// <summary>
        /// Turns a null point of sale into EntityNotFoundException typed with the API interface.
        /// </summary>
        public IxteMex.Api.Data.Organization.IPointOfSale GetPointOfSaleById(Guid id)
        {
            return TryGetPointOfSaleById(id) ?? throw new Exceptions.EntityNotFoundException(id, typeof(IxteMex.Api.Data.Organization.IPointOfSale));
        }

        /// <summary>
        /// Resolves an order type by Id and projects it through a new Projector.
        /// </summary>
        public IxteMex.Api.Data.Organization.IOrderType TryGetOrderTypeById(Guid id)
        {
            Log.Trace("Start method TryGetOrderTypeById with " + id);
            var source = ServiceFactory.Instance.ServerEntities.TryGet<IOrderType>(id);
            var returnedData = new V10.Data.Projector().CreateFrom(source);
            
            Log.Trace("End method TryGetOrderTypeById with " + returnedData);
            return returnedData;
        }

        /// <summary>
        /// Strict order type lookup that never returns null.
        /// </summary>
        public IxteMex.Api.Data.Organization.IOrderType GetOrderTypeById(Guid id)
        {
            return TryGetOrderTypeById(id) ?? throw new Exceptions.EntityNotFoundException(id, typeof(IxteMex.Api.Data.Organization.IOrderType));
        }

        /// <summary>
        /// Product lookup in ServerEntities followed by projection to the API IProduct.
        /// </summary>
        public IxteMex.Api.Data.Assortment.IProduct TryGetProductById(Guid id)
        {
            Log.Trace("Start method TryGetProductById with " + id);
            var source = ServiceFactory.Instance.ServerEntities.TryGet<IProduct>(id);
            var returnedData = new V10.Data.Projector().CreateFrom(source);
            
            Log.Trace("End method TryGetProductById with " + returnedData);
            return returnedData;
        }

        /// <summary>
        /// Raises EntityNotFoundException when TryGetProductById yields null.
        /// </summary>
        public IxteMex.Api.Data.Assortment.IProduct GetProductById(Guid id)
        {
            return TryGetProductById(id) ?? throw new Exceptions.EntityNotFoundException(id, typeof(IxteMex.Api.Data.Assortment.IProduct));
        }

        /// <summary>
        /// Resolves a product group by Id and projects it into the API IProductGroup.
        /// </summary>
        public IxteMex.Api.Data.Assortment.IProductGroup TryGetProductGroupById(Guid id)
        {
            Log.Trace("Start method TryGetProductGroupById with " + id);
            var source = ServiceFactory.Instance.ServerEntities.TryGet<IProductGroup>(id);
            var returnedData = new V10.Data.Projector().CreateFrom(source);
            
            Log.Trace("End method TryGetProductGroupById with " + returnedData);
            return returnedData;
        }

        /// <summary>
        /// Strict product group lookup built on the Try variant.
        /// </summary>
        public IxteMex.Api.Data.Assortment.IProductGroup GetProductGroupById(Guid id)
        {
            return TryGetProductGroupById(id) ?? throw new Exceptions.EntityNotFoundException(id, typeof(IxteMex.Api.Data.Assortment.IProductGroup));
        }

        /// <summary>
        /// Product category lookup and projection; the Get partner below null-tests its result.
        /// </summary>
        public IxteMex.Api.Data.Assortment.IProductCategory TryGetProductCategoryById(Guid id)
        {
            Log.Trace("Start method TryGetProductCategoryById with " + id);
            var source = ServiceFactory.Instance.ServerEntities.TryGet<IProductCategory>(id);
            var returnedData = new V10.Data.Projector().CreateFrom(source);
            
            Log.Trace("End method TryGetProductCategoryById with " + returnedData);
            return returnedData;
        }

        /// <summary>
        /// Throws with the Id and the API IProductCategory type when nothing is returned.
        /// </summary>
        public IxteMex.Api.Data.Assortment.IProductCategory GetProductCategoryById(Guid id)
        {
            return TryGetProductCategoryById(id) ?? throw new Exceptions.EntityNotFoundException(id, typeof(IxteMex.Api.Data.Assortment.IProductCategory));
        }

        /// <summary>
        /// Resolves a product item category by Id in ServerEntities and projects it.
        /// </summary>
        public IxteMex.Api.Data.Assortment.IProductItemCategory TryGetProductItemCategoryById(Guid id)
        {
            Log.Trace("Start method TryGetProductItemCategoryById with " + id);
            var source = ServiceFactory.Instance.ServerEntities.TryGet<IProductItemCategory>(id);
            var returnedData = new V10.Data.Projector().CreateFrom(source);
            
            Log.Trace("End method TryGetProductItemCategoryById with " + returnedData);
            return returnedData;
        }

        /// <summary>
        /// Strict form of the product item category lookup.
        /// </summary>
        public IxteMex.Api.Data.Assortment.IProductItemCategory GetProductItemCategoryById(Guid id)
        {
            return TryGetProductItemCategoryById(id) ?? throw new Exceptions.EntityNotFoundException(id, typeof(IxteMex.Api.Data.Assortment.IProductItemCategory));
        }

        /// <summary>
        /// Looks up an IProductScale by Id and returns its projection. Like the other Try methods,
        /// it passes the lookup result to CreateFrom without first checking it for null.
        /// </summary>
        public IxteMex.Api.Data.Assortment.IProductScale TryGetProductScaleById(Guid id)
        {
            Log.Trace("Start method TryGetProductScaleById with " + id);
            var source = ServiceFactory.Instance.ServerEntities.TryGet<IProductScale>(id);
            var returnedData = new V10.Data.Projector().CreateFrom(source);
            
            Log.Trace("End method TryGetProductScaleById with " + returnedData);
            return returnedData;
        }
    }
}
