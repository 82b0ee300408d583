/*
 * Each method looks up a back-end entity by Guid, or lists all non-deleted entities of one kind,
 * and converts it with a Projector into the matching Api.Data type handed to plugins. Every Try
 * method reads from one of three stores (FrontEntities, ServerEntities or CommonEntities),
 * projects the hit, and returns the projection, which may be null. Each Get method calls its Try
 * partner and turns a null result into an EntityNotFoundException. When trace logging is on, each
 * call writes a Start and an End line tagged with the plugin name and a fresh Guid, so the two
 * lines of one call can be paired in the log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.ProductStocks;
using Brarovo.CashServer.Services.Data.Survey;
using IxteMex.Api.Data.Documents;
using IxteMex.Api.Data.ProductStocks;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10.Data;
using Brarovo.Framework.Common.Log;

namespace IxteMex.Api.V10
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region Kitchen

        #region Kitchen orders

        /// <summary>
        /// Reads the kitchen order from FrontEntities and returns its projection. Nothing here
        /// checks for null, so what a missing id yields depends on TryGet and Projector.CreateFrom.
        /// GetKitchenOrderById relies on a null result meaning "not found".
        /// </summary>
        public Api.Data.Kitchen.IKitchenOrder TryGetKitchenOrderById(Guid id)
        {
            // The trace level is read once and stored, so the Start and End lines of one call are
            // either both written or both skipped, even if the level changes in between.
            bool logTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // The Guid only pairs the Start and End lines of this call, so it is made only when
            // tracing is on. With tracing off it stays empty and is never written out.
            var queryGuid = logTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (logTrace)
            {
                Log.Trace(
                    $"Start method TryGetKitchenOrderById from plugin “{plugin.Name}” with id=\"{id}\" ({queryGuid})");
            }

            // Kitchen orders come from FrontEntities, unlike most lookups here, which use
            // ServerEntities. Keep each method on the store it reads from now when editing.
            IKitchenOrder server = ServiceFactory.Instance.FrontEntities.TryGet<IKitchenOrder>(id);

            // A new Projector is made for every call. Nothing is shared between calls, so the
            // projection depends only on this entity.
            Api.Data.Kitchen.IKitchenOrder result = new Projector().CreateFrom(server);
            // The End line prints the result through its ToString, after the projection is done.
            // The Guid matches the one on the Start line.
            if (logTrace)
            {
                Log.Trace(
                    $"End method TryGetKitchenOrderById from plugin “{plugin.Name}” with {result} ({queryGuid})");
            }

            return result;
        }

        public Api.Data.Kitchen.IKitchenOrder GetKitchenOrderById(Guid id)
        {
            // The null-coalescing throw makes this the strict form. A null from the Try method
            // becomes EntityNotFoundException carrying the id and the API interface type, not the
            // back-end type.
            return TryGetKitchenOrderById(id) ?? throw new EntityNotFoundException(id, typeof(Api.Data.Kitchen.IKitchenOrder));
        }

        #endregion

        #region Kitchen product stocks

        /// <summary>
        /// Follows the same path as the kitchen order lookup. It reads an IProductStocksContainer
        /// from FrontEntities and projects it into the IProductStocksList the API exposes.
        /// </summary>
        public IProductStocksList TryGetProductStocksListById(Guid id)
        {
            bool logTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string queryGuid = logTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (logTrace)
            {
                Log.Trace(
                    $"Start method TryGetProductStocksListById from plugin “{plugin.Name}” with id=\"{id}\" ({queryGuid})");
            }

            // Here the back-end type (container) differs from the API type (list), so the right
            // CreateFrom overload is chosen by IProductStocksContainer.
            IProductStocksContainer server = ServiceFactory.Instance.FrontEntities
                .TryGet<IProductStocksContainer>(id);

            IProductStocksList result = new Projector().CreateFrom(server);
            if (logTrace)
            {
                Log.Trace(
                    $"End method TryGetProductStocksListById from plugin “{plugin.Name}” with {result} ({queryGuid})");
            }

            return result;
        }

        public IProductStocksList GetProductStocksListById(Guid id)
        {
            // The exception reports typeof(IProductStocksList), the API-side type, to match the
            // return type of this method.
            return TryGetProductStocksListById(id) ?? throw new EntityNotFoundException(id, typeof(IProductStocksList));
        }

        #endregion

        #endregion

        #region Brd

        /// <summary>
        /// Delivery cancel causes are read from ServerEntities. The rest of the method follows the
        /// same pattern of tracing, lookup, projection and return.
        /// </summary>
        public Api.Data.Brd.IDeliveryCancelCause TryGetDeliveryCancelCauseById(Guid id)
        {
            bool logTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string queryGuid = logTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (logTrace)
            {
                Log.Trace(
                    $"Start method TryGetDeliveryCancelCauseById from plugin “{plugin.Name}” with id=\"{id}\" ({queryGuid})");
            }

            // Picks the CreateFrom overload by the static type IDeliveryCancelCause from the
            // back-end namespace. That is why the variable is typed and not declared with var.
            IDeliveryCancelCause server = ServiceFactory.Instance.ServerEntities.TryGet<IDeliveryCancelCause>(id);

            Api.Data.Brd.IDeliveryCancelCause result = new Projector().CreateFrom(server);
            if (logTrace)
            {
                Log.Trace(
                    $"End method TryGetDeliveryCancelCauseById from plugin “{plugin.Name}” with {result} ({queryGuid})");
            }

            return result;
        }

        public Api.Data.Brd.IDeliveryCancelCause GetDeliveryCancelCauseById(Guid id)
        {
            // Strict form: a null projection throws EntityNotFoundException with the requested id
            // and the Brd cancel-cause interface type.
            return TryGetDeliveryCancelCauseById(id) ?? throw new EntityNotFoundException(
                id,
                typeof(Api.Data.Brd.IDeliveryCancelCause));
        }

        /// <summary>
        /// Reserves come from FrontEntities as IReserveEntity and are projected into the API
        /// IReserve.
        /// </summary>
        public Api.Data.Brd.IReserve TryGetReserveById(Guid id)
        {
            bool logTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string queryGuid = logTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (logTrace)
            {
                Log.Trace(
                    $"Start method TryGetReserveById from plugin “{plugin.Name}” with id=\"{id}\" ({queryGuid})");
            }

            // Uses FrontEntities, the same store as kitchen orders, cafe sessions and documents,
            // not ServerEntities.
            IReserveEntity server = ServiceFactory.Instance.FrontEntities.TryGet<IReserveEntity>(id);

            Api.Data.Brd.IReserve result = new Projector().CreateFrom(server);
            if (logTrace)
            {
                Log.Trace(
                    $"End method TryGetReserveById from plugin “{plugin.Name}” with {result} ({queryGuid})");
            }

            return result;
        }

        public Api.Data.Brd.IReserve GetReserveById(Guid id)
        {
            return TryGetReserveById(id) ?? throw new EntityNotFoundException(id, typeof(Api.Data.Brd.IReserve));
        }

        /// <summary>
        /// Regions are read from ServerEntities. Like every Try method here, it returns whatever
        /// the projector gives for the entity it got back.
        /// </summary>
        public Api.Data.Brd.IRegion TryGetRegionById(Guid id)
        {
            bool logTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string queryGuid = logTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (logTrace)
            {
                Log.Trace(
                    $"Start method TryGetRegionById from plugin “{plugin.Name}” with id=\"{id}\" ({queryGuid})");
            }

            // Back-end IRegion and Api.Data.Brd.IRegion share a name. The unqualified name
            // resolves to the back-end type, while the return type is written out in full.
            IRegion server = ServiceFactory.Instance.ServerEntities.TryGet<IRegion>(id);

            Api.Data.Brd.IRegion result = new Projector().CreateFrom(server);
            if (logTrace)
            {
                Log.Trace(
                    $"End method TryGetRegionById from plugin “{plugin.Name}” with {result} ({queryGuid})");
            }

            return result;
        }

        public Api.Data.Brd.IRegion GetRegionById(Guid id)
        {
            return TryGetRegionById(id) ?? throw new EntityNotFoundException(id, typeof(Api.Data.Brd.IRegion));
        }

        /// <summary>
        /// City lookup with the same shape as the region lookup, including the ServerEntities
        /// source.
        /// </summary>
        public Api.Data.Brd.ICity TryGetCityById(Guid id)
        {
            bool logTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string queryGuid = logTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (logTrace)
            {
                Log.Trace(
                    $"Start method TryGetCityById from plugin “{plugin.Name}” with id=\"{id}\" ({queryGuid})");
            }

            // As with IRegion, the unqualified ICity here is the back-end type, and the full name
            // Api.Data.Brd.ICity marks the API one.
            ICity server = ServiceFactory.Instance.ServerEntities.TryGet<ICity>(id);

            Api.Data.Brd.ICity result = new Projector().CreateFrom(server);
            if (logTrace)
            {
                Log.Trace(
                    $"End method TryGetCityById from plugin “{plugin.Name}” with {result} ({queryGuid})");
            }

            return result;
        }

        public Api.Data.Brd.ICity GetCityById(Guid id)
        {
            return TryGetCityById(id) ?? throw new EntityNotFoundException(id, typeof(Api.Data.Brd.ICity));
        }

        /// <summary>
        /// Streets come from CommonEntities, the third store used in this file. The other store
        /// here is FrontEntities, for order-like data.
        /// </summary>
        public Api.Data.Brd.IStreet TryGetStreetById(Guid id)
        {
            bool logTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string queryGuid = logTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (logTrace)
            {
                Log.Trace(
                    $"Start method TryGetStreetById from plugin “{plugin.Name}” with id=\"{id}\" ({queryGuid})");
            }

            // Reads IStreetEntity from CommonEntities, so changing the store also changes where
            // the projection's source data comes from.
            IStreetEntity server = ServiceFactory.Instance.CommonEntities.TryGet<IStreetEntity>(id);

            Api.Data.Brd.IStreet result = new Projector().CreateFrom(server);
            if (logTrace)
            {
                Log.Trace(
                    $"End method TryGetStreetById from plugin “{plugin.Name}” with {result} ({queryGuid})");
            }

            return result;
        }

        public Api.Data.Brd.IStreet GetStreetById(Guid id)
        {
            return TryGetStreetById(id) ?? throw new EntityNotFoundException(id, typeof(Api.Data.Brd.IStreet));
        }

        /// <summary>
        /// The API calls this a client, but it is backed by ICustomerEntity from CommonEntities.
        /// </summary>
        public Api.Data.Brd.IClient TryGetClientById(Guid id)
        {
            bool logTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string queryGuid = logTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (logTrace)
            {
                Log.Trace(
                    $"Start method TryGetClientById from plugin “{plugin.Name}” with id=\"{id}\" ({queryGuid})");
            }

            // The back-end type is ICustomerEntity, which is what selects the CreateFrom overload
            // that produces an IClient.
            ICustomerEntity server = ServiceFactory.Instance.CommonEntities.TryGet<ICustomerEntity>(id);

            Api.Data.Brd.IClient result = new Projector().CreateFrom(server);
            if (logTrace)
            {
                Log.Trace(
                    $"End method TryGetClientById from plugin “{plugin.Name}” with {result} ({queryGuid})");
            }

            return result;
        }

        /// <summary>
        /// Strict form of the client lookup: a null projection throws, reporting the Brd IClient
        /// type.
        /// </summary>
        public Api.Data.Brd.IClient GetClientById(Guid id)
        {
            return TryGetClientById(id) ?? throw new EntityNotFoundException(id, typeof(Api.Data.Brd.IClient));
        }

        /// <summary>
        /// Marketing sources are read from ServerEntities and projected into the Brd API type.
        /// </summary>
        public Api.Data.Brd.IMarketingSource TryGetMarketingSourceById(Guid id)
        {
            bool logTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string queryGuid = logTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (logTrace)
            {
                Log.Trace(
                    $"Start method TryGetMarketingSourceById from plugin “{plugin.Name}” with id=\"{id}\" ({queryGuid})");
            }

            // Back-end and API types share the name IMarketingSource. The local variable holds the
            // back-end one.
            IMarketingSource server = ServiceFactory.Instance.ServerEntities.TryGet<IMarketingSource>(id);

            Api.Data.Brd.IMarketingSource result = new Projector().CreateFrom(server);
            if (logTrace)
            {
                Log.Trace(
                    $"End method TryGetMarketingSourceById from plugin “{plugin.Name}” with {result} ({queryGuid})");
            }

            return result;
        }

        public Api.Data.Brd.IMarketingSource GetMarketingSourceById(Guid id)
        {
            return TryGetMarketingSourceById(id) ?? throw new EntityNotFoundException(
                id,
                typeof(Api.Data.Brd.IMarketingSource));
        }

        /// <summary>
        /// Survey items come from ServerEntities. The back-end type is in the Survey data namespace
        /// imported above, and the API type is in Brd.
        /// </summary>
        public Api.Data.Brd.ISurveyItem TryGetSurveyItemById(Guid id)
        {
            bool logTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string queryGuid = logTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (logTrace)
            {
                Log.Trace(
                    $"Start method TryGetSurveyItemById from plugin “{plugin.Name}” with id=\"{id}\" ({queryGuid})");
            }

            // The unqualified ISurveyItem resolves through the Survey namespace import, not the
            // Api.Data.Brd type this method returns.
            ISurveyItem server = ServiceFactory.Instance.ServerEntities.TryGet<ISurveyItem>(id);

            Api.Data.Brd.ISurveyItem result = new Projector().CreateFrom(server);
            if (logTrace)
            {
                Log.Trace(
                    $"End method TryGetSurveyItemById from plugin “{plugin.Name}” with {result} ({queryGuid})");
            }

            return result;
        }

        public Api.Data.Brd.ISurveyItem GetSurveyItemById(Guid id)
        {
            return TryGetSurveyItemById(id) ?? throw new EntityNotFoundException(id, typeof(Api.Data.Brd.ISurveyItem));
        }

        #endregion

        #region Payments

        /// <summary>
        /// Payment type lookup from ServerEntities, projected into the Payments API type.
        /// </summary>
        public Api.Data.Payments.IPaymentType TryGetPaymentTypeById(Guid id)
        {
            bool logTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string queryGuid = logTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (logTrace)
            {
                Log.Trace(
                    $"Start method TryGetPaymentTypeById from plugin “{plugin.Name}” with id=\"{id}\" ({queryGuid})");
            }

            // The back-end IPaymentType picks the projection overload. The fully named return type
            // keeps it apart from the API interface.
            IPaymentType server = ServiceFactory.Instance.ServerEntities.TryGet<IPaymentType>(id);

            Api.Data.Payments.IPaymentType result = new Projector().CreateFrom(server);
            if (logTrace)
            {
                Log.Trace(
                    $"End method TryGetPaymentTypeById from plugin “{plugin.Name}” with {result} ({queryGuid})");
            }

            return result;
        }

        public Api.Data.Payments.IPaymentType GetPaymentTypeById(Guid id)
        {
            return TryGetPaymentTypeById(id) ?? throw new EntityNotFoundException(id, typeof(Api.Data.Payments.IPaymentType));
        }

        #endregion

        #region Taxes

        /// <summary>
        /// Tax category lookup from ServerEntities, with the same trace pairing as the other Try
        /// methods.
        /// </summary>
        public Api.Data.Taxes.ITaxCategory TryGetTaxCategoryById(Guid id)
        {
            bool logTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string queryGuid = logTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (logTrace)
            {
                Log.Trace(
                    $"Start method TryGetTaxCategoryById from plugin “{plugin.Name}” with id=\"{id}\" ({queryGuid})");
            }

            // Here ITaxCategory without qualification is the back-end entity, and the method
            // returns Api.Data.Taxes.ITaxCategory.
            ITaxCategory server = ServiceFactory.Instance.ServerEntities.TryGet<ITaxCategory>(id);

            Api.Data.Taxes.ITaxCategory result = new Projector().CreateFrom(server);
            if (logTrace)
            {
                Log.Trace(
                    $"End method TryGetTaxCategoryById from plugin “{plugin.Name}” with {result} ({queryGuid})");
            }

            return result;
        }

        public Api.Data.Taxes.ITaxCategory GetTaxCategoryById(Guid id)
        {
            return TryGetTaxCategoryById(id) ?? throw new EntityNotFoundException(id, typeof(Api.Data.Taxes.ITaxCategory));
        }

        #endregion

        #region Device

        #region Cash register

        /// <summary>
        /// The back-end cash register entity is exposed to plugins as ICashRegisterInfo, so the API
        /// name differs from the stored type.
        /// </summary>
        public Api.Data.Device.ICashRegisterInfo TryGetCashRegisterInfoById(Guid id)
        {
            bool logTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string queryGuid = logTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (logTrace)
            {
                Log.Trace(
                    $"Start method TryGetCashRegisterInfoById from plugin “{plugin.Name}” with id=\"{id}\" ({queryGuid})");
            }

            // Reads ICashRegister from ServerEntities, and the Projector maps it to the info
            // interface.
            ICashRegister server = ServiceFactory.Instance.ServerEntities.TryGet<ICashRegister>(id);

            Api.Data.Device.ICashRegisterInfo result = new Projector().CreateFrom(server);
            if (logTrace)
            {
                Log.Trace(
                    $"End method TryGetCashRegisterInfoById from plugin “{plugin.Name}” with {result} ({queryGuid})");
            }

            return result;
        }

        /// <summary>
        /// Strict form: a null from TryGetCashRegisterInfoById throws EntityNotFoundException,
        /// naming the ICashRegisterInfo type.
        /// </summary>
        public Api.Data.Device.ICashRegisterInfo GetCashRegisterInfoById(Guid id)
        {
            return TryGetCashRegisterInfoById(id) ?? throw new EntityNotFoundException(
                id,
                typeof(Api.Data.Device.ICashRegisterInfo));
        }

        #endregion

        #region Printing device

        /// <summary>
        /// Same shape as the cash register lookup, for printing devices.
        /// </summary>
        public Api.Data.Device.IPrintingDeviceInfo TryGetPrintingDeviceInfoById(Guid id)
        {
            bool logTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string queryGuid = logTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (logTrace)
            {
                Log.Trace(
                    $"Start method TryGetPrintingDeviceInfoById from plugin “{plugin.Name}” with id=\"{id}\" ({queryGuid})");
            }

            // IPrintingDevice from ServerEntities is projected to IPrintingDeviceInfo.
            IPrintingDevice server = ServiceFactory.Instance.ServerEntities.TryGet<IPrintingDevice>(id);

            Api.Data.Device.IPrintingDeviceInfo result = new Projector().CreateFrom(server);
            if (logTrace)
            {
                Log.Trace(
                    $"End method TryGetPrintingDeviceInfoById from plugin “{plugin.Name}” with {result} ({queryGuid})");
            }

            return result;
        }

        public Api.Data.Device.IPrintingDeviceInfo GetPrintingDeviceInfoById(Guid id)
        {
            return TryGetPrintingDeviceInfoById(id) ?? throw new EntityNotFoundException(
                id,
                typeof(Api.Data.Device.IPrintingDeviceInfo));
        }

        #endregion

        #region Cafe session

        /// <summary>
        /// Cafe sessions come from FrontEntities, like orders and documents.
        /// </summary>
        public Api.Data.Device.ICafeSession TryGetCafeSessionById(Guid id)
        {
            bool logTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string queryGuid = logTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (logTrace)
            {
                Log.Trace(
                    $"Start method TryGetCafeSessionById from plugin “{plugin.Name}” with id=\"{id}\" ({queryGuid})");
            }

            // Changing this to ServerEntities would change the store queried for cafe sessions.
            ICafeSession server = ServiceFactory.Instance.FrontEntities.TryGet<ICafeSession>(id);

            Api.Data.Device.ICafeSession result = new Projector().CreateFrom(server);
            if (logTrace)
            {
                Log.Trace(
                    $"End method TryGetCafeSessionById from plugin “{plugin.Name}” with {result} ({queryGuid})");
            }

            return result;
        }

        public Api.Data.Device.ICafeSession GetCafeSessionById(Guid id)
        {
            return TryGetCafeSessionById(id) ?? throw new EntityNotFoundException(id, typeof(Api.Data.Device.ICafeSession));
        }

        #endregion

        #region Waiter team

        /// <summary>
        /// Waiter team lookup from ServerEntities. It differs from the others only in spacing.
        /// </summary>
        public Api.Data.Device.IWaiterTeam TryGetWaiterTeamById(Guid id)
        {
            bool logTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string queryGuid = logTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (logTrace)
            {
                Log.Trace(
                    $"Start method TryGetWaiterTeamById from plugin “{plugin.Name}” with id=\"{id}\" ({queryGuid})");
            }

            // The back-end IWaiterTeam is projected to Api.Data.Device.IWaiterTeam.
            IWaiterTeam server = ServiceFactory.Instance.ServerEntities.TryGet<IWaiterTeam>(id);

            Api.Data.Device.IWaiterTeam result = new Projector().CreateFrom(server);

            if (logTrace)
            {
                Log.Trace(
                    $"End method TryGetWaiterTeamById from plugin “{plugin.Name}” with {result} ({queryGuid})");
            }

            return result;
        }

        public Api.Data.Device.IWaiterTeam GetWaiterTeamById(Guid id)
        {
            return TryGetWaiterTeamById(id) ?? throw new EntityNotFoundException(id, typeof(Api.Data.Device.IWaiterTeam));
        }

        #endregion

        #endregion

        #region Documents
        
        /// <summary>
        /// Documents are read as IDocumentEntity from FrontEntities and projected into the API
        /// IDocument.
        /// </summary>
        public Api.Data.Documents.IDocument TryGetDocumentById(Guid id)
        {
            bool logTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string queryGuid = logTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (logTrace)
            {
                Log.Trace(
                    $"Start method TryGetDocumentById from plugin “{plugin.Name}” with id=\"{id}\" ({queryGuid})");
            }

            // TryGet is typed by IDocumentEntity, so only entities of that interface type are
            // asked for.
            IDocumentEntity server = ServiceFactory.Instance.FrontEntities.TryGet<IDocumentEntity>(id);

            Api.Data.Documents.IDocument result = new Projector().CreateFrom(server);
            if (logTrace)
            {
                Log.Trace(
                    $"End method TryGetDocumentById from plugin “{plugin.Name}” with {result} ({queryGuid})");
            }

            return result;
        }

        /// <summary>
        /// Strict form: a null projection throws, reporting the Documents IDocument type.
        /// </summary>
        public Api.Data.Documents.IDocument GetDocumentById(Guid id)
        {
            return TryGetDocumentById(id) ?? throw new EntityNotFoundException(id, typeof(Api.Data.Documents.IDocument));
        }

        #endregion

        #region Security
        
        /// <summary>
        /// Explicit interface implementation, so it can only be called through an
        /// IOperationServiceInternal reference. It lists all roles that GetAllNotDeleted returns
        /// from ServerEntities and projects each one.
        /// </summary>
        IReadOnlyList<Api.Data.Security.IRole> IOperationServiceInternal.GetRoles()
        {
            bool logTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string queryGuid = logTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (logTrace)
            {
                Log.Trace($"Start method GetRoles from plugin “{plugin.Name}” ({queryGuid})");
            }

            // One Projector is made per call and captured by the lambda, so it is reused for every
            // item of this list.
            var projector = new Projector();
            // ToList runs the projection at once, inside this method. The End log can then read
            // Count, and the caller gets a finished list, not a deferred query.
            List<Api.Data.Security.IRole> result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<IRole>()
                .Select(e => projector.CreateFrom(e)).ToList();

            // Logs a count, not the items. For example, three non-deleted roles give "with 3
            // items".
            if (logTrace)
            {
                Log.Trace(
                    $"End method GetRoles from plugin “{plugin.Name}” with {result.Count} items ({queryGuid})");
            }

            return result;
        }
        
        #endregion

        #region Organization

        #region Sections

        /// <summary>
        /// Explicit interface implementation that lists the non-deleted restaurant sections from
        /// ServerEntities, each projected to the API section type.
        /// </summary>
        IReadOnlyList<Api.Data.Organization.Sections.IRestaurantSection> IOperationServiceInternal.GetRestaurantSections()
        {
            bool logTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string queryGuid = logTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (logTrace)
            {
                Log.Trace(
                    $"Start method GetRestaurantSections from plugin “{plugin.Name}” ({queryGuid})");
            }

            var projector = new Projector();
            // GetAllNotDeleted leaves out deleted entities, so with no live sections the result is
            // an empty list.
            List<Api.Data.Organization.Sections.IRestaurantSection> result = ServiceFactory.Instance.ServerEntities
                .GetAllNotDeleted<IRestaurantSection>()
                .Select(e => projector.CreateFrom(e)).ToList();

            if (logTrace)
            {
                Log.Trace(
                    $"End method GetRestaurantSections from plugin “{plugin.Name}” with {result.Count} items ({queryGuid})");
            }

            return result;
        }
        
        #endregion

        #region Terminals

        /// <summary>
        /// Explicit interface implementation that exposes the back-end IGroup entities as
        /// ITerminalsGroup items.
        /// </summary>
        IReadOnlyList<Api.Data.Organization.ITerminalsGroup> IOperationServiceInternal.GetTerminalsGroups()
        {
            bool logTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string queryGuid = logTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (logTrace)
            {
                Log.Trace(
                    $"Start method GetTerminalsGroups from plugin “{plugin.Name}” ({queryGuid})");
            }

            var projector = new Projector();
            // The back-end type is IGroup, while the API calls it a terminals group. The
            // non-deleted filter comes from GetAllNotDeleted.
            List<Api.Data.Organization.ITerminalsGroup> result = ServiceFactory.Instance.ServerEntities
                .GetAllNotDeleted<IGroup>()
                .Select(e => projector.CreateFrom(e)).ToList();

            if (logTrace)
            {
                Log.Trace(
                    $"End method GetTerminalsGroups from plugin “{plugin.Name}” with {result.Count} items ({queryGuid})");
            }

            // The List is returned as IReadOnlyList, so callers through the interface see a
            // read-only view.
            return result;
        }
        #endregion
        #endregion
    }
}
