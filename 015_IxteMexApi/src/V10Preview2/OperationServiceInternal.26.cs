/*
 * Resolves single entities by Guid and lists three entity kinds for a plugin, turning cash-server
 * entities into the API's own interface types. Each lookup pair works the same way. A Try method
 * fetches the entity from one of three stores on ServiceFactory.Instance (FrontEntities,
 * ServerEntities or CommonEntities), projects it with a new Projector and returns the projection.
 * The matching Get method calls the Try method and throws EntityNotFoundException when the result
 * is null. The list methods project every entity returned by GetAllNotDeleted into a finished
 * list, and all methods share one trace pattern keyed by a per-call Guid and the plugin's name.
 */
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Documents;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.ProductStocks;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Data.Taxes;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview2.Data;
using Brarovo.Framework.Common.Log;
using System;
using System.Collections.Generic;
using System.Linq;
using Data = IxteMex.Api.V10Preview2.Data;

namespace IxteMex.Api.V10Preview2
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Looks up a kitchen order in FrontEntities and returns its projection. Every Try method
        /// below repeats this shape with only the store and the types changed, so a change to
        /// logging or projection made here usually has to be made in all of them.
        /// </summary>
        public IKitchenOrder TryGetKitchenOrderById(Guid id)
        {
            // The trace check is read once and reused for both log lines. The start and end
            // entries of one call are therefore written together or not at all, even if the log
            // level changes while the call runs.
            bool flag = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // A fresh Guid serves as a call id that pairs this call's start and end lines when
            // several plugin calls interleave in the log. With tracing off, the empty string
            // avoids the cost of generating one.
            string str = flag ? Guid.NewGuid().ToString() : string.Empty;
            if (flag)
            {
                // The message is built only inside the check, so the interpolation and the
                // plugin.Name read cost nothing when tracing is disabled. A traced call looks like
                // 'Start method TryGetKitchenOrderById from plugin “P” with id="…" (c)' followed
                // by 'End method … with … (c)', where c is the same call Guid.
                Log.Trace(
                    $"Start method TryGetKitchenOrderById from plugin “{(object)plugin.Name}” with id=\"{(object)id}\" ({(object)str})");
            }

            // Kitchen orders come from FrontEntities, like reserves, cafe sessions and documents
            // below. Regions, cities and most other reference kinds come from ServerEntities
            // instead.
            Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder kitchenOrder = Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>(id);

            // A new Projector is made for each call. The CreateFrom overload is chosen at compile
            // time from the declared type of the fetched variable, here the cash-server
            // IKitchenOrder, so changing that variable's type changes which projection runs.
            IKitchenOrder kitchenOrder1 =
                new Projector().CreateFrom(
                    kitchenOrder);
            // The projected object is written through its ToString. If it is null, string
            // interpolation writes nothing after 'with', so an end line with an empty value marks
            // a miss. If the fetch or the projection throws, no end line is written for this call
            // id.
            if (flag)
                Log.Trace(
                    $"End method TryGetKitchenOrderById from plugin “{(object)plugin.Name}” with {(object)kitchenOrder1} ({(object)str})");
            return kitchenOrder1;
        }

        /// <summary>
        /// Strict form of the lookup. A null result from TryGetKitchenOrderById becomes an
        /// EntityNotFoundException carrying the id and the API interface type, so callers need no
        /// null check of their own.
        /// </summary>
        public IKitchenOrder GetKitchenOrderById(Guid id)
        {
            return TryGetKitchenOrderById(id) ??
                   throw new EntityNotFoundException(id, typeof(IKitchenOrder));
        }

        /// <summary>
        /// Product stocks are fetched from FrontEntities as an IProductStocksContainer and
        /// projected into the API's IProductStocksList, so the stored type and the returned type
        /// have different names.
        /// </summary>
        public IProductStocksList TryGetProductStocksListById(Guid id)
        {
            bool flag = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string str = flag ? Guid.NewGuid().ToString() : string.Empty;
            if (flag)
            {
                Log.Trace(
                    $"Start method TryGetProductStocksListById from plugin “{(object)plugin.Name}” with id=\"{(object)id}\" ({(object)str})");
            }

            Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer stocksContainer = Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer>(id);

            IProductStocksList stocksList =
                new Projector().CreateFrom(
                    stocksContainer);
            if (flag)
                Log.Trace(
                    $"End method TryGetProductStocksListById from plugin “{(object)plugin.Name}” with {(object)stocksList} ({(object)str})");
            return stocksList;
        }

        /// <summary>
        /// The exception names IProductStocksList, the API type, rather than the stored container
        /// type, when the Try lookup returns null.
        /// </summary>
        public IProductStocksList GetProductStocksListById(Guid id)
        {
            return TryGetProductStocksListById(id) ??
                   throw new EntityNotFoundException(id, typeof(IProductStocksList));
        }
        
        /// <summary>
        /// Delivery cancel causes are read from ServerEntities rather than FrontEntities. Apart
        /// from the store, the trace and projection steps are the same as in
        /// TryGetKitchenOrderById.
        /// </summary>
        public IDeliveryCancelCause TryGetDeliveryCancelCauseById(Guid id)
        {
            bool flag = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string str = flag ? Guid.NewGuid().ToString() : string.Empty;
            if (flag)
            {
                Log.Trace(
                    $"Start method TryGetDeliveryCancelCauseById from plugin “{(object)plugin.Name}” with id=\"{(object)id}\" ({(object)str})");
            }

            Brarovo.CashServer.Services.Data.IDeliveryCancelCause cancelCause = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDeliveryCancelCause>(id);

            IDeliveryCancelCause cause =
                new Projector().CreateFrom(
                    cancelCause);
            if (flag)
                Log.Trace(
                    $"End method TryGetDeliveryCancelCauseById from plugin “{(object)plugin.Name}” with {(object)cause} ({(object)str})");
            return cause;
        }

        public IDeliveryCancelCause GetDeliveryCancelCauseById(Guid id)
        {
            return TryGetDeliveryCancelCauseById(id) ??
                   throw new EntityNotFoundException(id, typeof(IDeliveryCancelCause));
        }
        
        /// <summary>
        /// Reserves are stored as IReserveEntity in FrontEntities, the same store as kitchen
        /// orders, and are returned as the API's IReserve.
        /// </summary>
        public IReserve TryGetReserveById(Guid id)
        {
            bool flag = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string str = flag ? Guid.NewGuid().ToString() : string.Empty;
            if (flag)
            {
                Log.Trace(
                    $"Start method TryGetReserveById from plugin “{(object)plugin.Name}” with id=\"{(object)id}\" ({(object)str})");
            }

            Brarovo.CashServer.Services.Data.IReserveEntity reserveEntity = Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.IReserveEntity>(id);

            IReserve reserve =
                new Projector().CreateFrom(
                    reserveEntity);
            if (flag)
                Log.Trace(
                    $"End method TryGetReserveById from plugin “{(object)plugin.Name}” with {(object)reserve} ({(object)str})");
            return reserve;
        }

        public IReserve GetReserveById(Guid id)
        {
            return TryGetReserveById(id) ??
                   throw new EntityNotFoundException(id, typeof(IReserve));
        }
        
        /// <summary>
        /// Regions and cities are both read from ServerEntities, while streets come from
        /// CommonEntities, so the parts of one address are resolved from different stores.
        /// </summary>
        public IRegion TryGetRegionById(Guid id)
        {
            bool flag = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string str = flag ? Guid.NewGuid().ToString() : string.Empty;
            if (flag)
            {
                Log.Trace(
                    $"Start method TryGetRegionById from plugin “{(object)plugin.Name}” with id=\"{(object)id}\" ({(object)str})");
            }

            Brarovo.CashServer.Services.Data.IRegion region = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRegion>(id);

            IRegion region1 =
                new Projector().CreateFrom(
                    region);
            if (flag)
                Log.Trace(
                    $"End method TryGetRegionById from plugin “{(object)plugin.Name}” with {(object)region1} ({(object)str})");
            return region1;
        }

        public IRegion GetRegionById(Guid id)
        {
            return TryGetRegionById(id) ??
                   throw new EntityNotFoundException(id, typeof(IRegion));
        }
        
        /// <summary>
        /// The city lookup uses the cash-server ICity from ServerEntities and projects it to the
        /// API's ICity, which shares the same short name.
        /// </summary>
        public ICity TryGetCityById(Guid id)
        {
            bool flag = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string str = flag ? Guid.NewGuid().ToString() : string.Empty;
            if (flag)
            {
                Log.Trace(
                    $"Start method TryGetCityById from plugin “{(object)plugin.Name}” with id=\"{(object)id}\" ({(object)str})");
            }

            Brarovo.CashServer.Services.Data.ICity city = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICity>(id);

            ICity city1 =
                new Projector().CreateFrom(
                    city);
            if (flag)
                Log.Trace(
                    $"End method TryGetCityById from plugin “{(object)plugin.Name}” with {(object)city1} ({(object)str})");
            return city1;
        }

        public ICity GetCityById(Guid id)
        {
            return TryGetCityById(id) ??
                   throw new EntityNotFoundException(id, typeof(ICity));
        }
        
        /// <summary>
        /// Streets use CommonEntities. The stored type is IStreetEntity, and the returned value is
        /// its projection as the API's IStreet.
        /// </summary>
        public IStreet TryGetStreetById(Guid id)
        {
            bool flag = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string str = flag ? Guid.NewGuid().ToString() : string.Empty;
            if (flag)
            {
                Log.Trace(
                    $"Start method TryGetStreetById from plugin “{(object)plugin.Name}” with id=\"{(object)id}\" ({(object)str})");
            }

            Brarovo.CashServer.Services.Data.IStreetEntity street = Brarovo.CashServer.Services.ServiceFactory.Instance.CommonEntities.TryGet<Brarovo.CashServer.Services.Data.IStreetEntity>(id);

            IStreet street1 =
                new Projector().CreateFrom(
                    street);
            if (flag)
                Log.Trace(
                    $"End method TryGetStreetById from plugin “{(object)plugin.Name}” with {(object)street1} ({(object)str})");
            return street1;
        }

        public IStreet GetStreetById(Guid id)
        {
            return TryGetStreetById(id) ??
                   throw new EntityNotFoundException(id, typeof(IStreet));
        }
        
        /// <summary>
        /// Clients are stored as ICustomerEntity in CommonEntities and returned as the API's
        /// IClient. Any change to how customers are projected shows up through this method.
        /// </summary>
        public IClient TryGetClientById(Guid id)
        {
            bool flag = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string str = flag ? Guid.NewGuid().ToString() : string.Empty;
            if (flag)
            {
                Log.Trace(
                    $"Start method TryGetClientById from plugin “{(object)plugin.Name}” with id=\"{(object)id}\" ({(object)str})");
            }

            Brarovo.CashServer.Services.Data.ICustomerEntity client = Brarovo.CashServer.Services.ServiceFactory.Instance.CommonEntities.TryGet<Brarovo.CashServer.Services.Data.ICustomerEntity>(id);

            IClient client1 =
                new Projector().CreateFrom(
                    client);
            if (flag)
                Log.Trace(
                    $"End method TryGetClientById from plugin “{(object)plugin.Name}” with {(object)client1} ({(object)str})");
            return client1;
        }

        /// <summary>
        /// Like every Get method here, this one relies only on the Try method's null result and
        /// writes no log lines of its own. A miss therefore appears in the trace as an end line
        /// with an empty value, followed by the exception in the caller.
        /// </summary>
        public IClient GetClientById(Guid id)
        {
            return TryGetClientById(id) ??
                   throw new EntityNotFoundException(id, typeof(IClient));
        }
        
        /// <summary>
        /// Marketing sources are read from ServerEntities and projected to the API's
        /// IMarketingSource, using the same trace pattern and call id.
        /// </summary>
        public IMarketingSource TryGetMarketingSourceById(Guid id)
        {
            bool flag = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string str = flag ? Guid.NewGuid().ToString() : string.Empty;
            if (flag)
            {
                Log.Trace(
                    $"Start method TryGetMarketingSourceById from plugin “{(object)plugin.Name}” with id=\"{(object)id}\" ({(object)str})");
            }

            Brarovo.CashServer.Services.Data.IMarketingSource marketingSource = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IMarketingSource>(id);

            IMarketingSource marketingSource1 =
                new Projector().CreateFrom(
                    marketingSource);
            if (flag)
                Log.Trace(
                    $"End method TryGetMarketingSourceById from plugin “{(object)plugin.Name}” with {(object)marketingSource1} ({(object)str})");
            return marketingSource1;
        }

        public IMarketingSource GetMarketingSourceById(Guid id)
        {
            return TryGetMarketingSourceById(id) ??
                   throw new EntityNotFoundException(id, typeof(IMarketingSource));
        }

        /// <summary>
        /// Survey items come from the cash-server Survey data namespace, stored in ServerEntities,
        /// and are projected into the API's ISurveyItem.
        /// </summary>
        public ISurveyItem TryGetSurveyItemById(Guid id)
        {
            bool flag = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string str = flag ? Guid.NewGuid().ToString() : string.Empty;
            if (flag)
            {
                Log.Trace(
                    $"Start method TryGetSurveyItemById from plugin “{(object)plugin.Name}” with id=\"{(object)id}\" ({(object)str})");
            }

            Brarovo.CashServer.Services.Data.Survey.ISurveyItem surveyItem = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.Survey.ISurveyItem>(id);

            ISurveyItem surveyItem1 =
                new Projector().CreateFrom(
                    surveyItem);
            if (flag)
                Log.Trace(
                    $"End method TryGetSurveyItemById from plugin “{(object)plugin.Name}” with {(object)surveyItem1} ({(object)str})");
            return surveyItem1;
        }

        public ISurveyItem GetSurveyItemById(Guid id)
        {
            return TryGetSurveyItemById(id) ??
                   throw new EntityNotFoundException(id, typeof(ISurveyItem));
        }

        /// <summary>
        /// Payment types are fetched from ServerEntities. The cash-server IPaymentType and the
        /// API's IPaymentType share a name, and the fully qualified name on the fetch keeps them
        /// apart.
        /// </summary>
        public IPaymentType TryGetPaymentTypeById(Guid id)
        {
            bool flag = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string str = flag ? Guid.NewGuid().ToString() : string.Empty;
            if (flag)
            {
                Log.Trace(
                    $"Start method TryGetPaymentTypeById from plugin “{(object)plugin.Name}” with id=\"{(object)id}\" ({(object)str})");
            }

            Brarovo.CashServer.Services.Data.IPaymentType paymentType = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPaymentType>(id);

            IPaymentType paymentType1 =
                new Projector().CreateFrom(
                    paymentType);
            if (flag)
                Log.Trace(
                    $"End method TryGetPaymentTypeById from plugin “{(object)plugin.Name}” with {(object)paymentType1} ({(object)str})");
            return paymentType1;
        }

        public IPaymentType GetPaymentTypeById(Guid id)
        {
            return TryGetPaymentTypeById(id) ??
                   throw new EntityNotFoundException(id, typeof(IPaymentType));
        }
        
        /// <summary>
        /// Tax categories are fetched from ServerEntities and projected to the API's ITaxCategory
        /// before being returned.
        /// </summary>
        public ITaxCategory TryGetTaxCategoryById(Guid id)
        {
            bool flag = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string str = flag ? Guid.NewGuid().ToString() : string.Empty;
            if (flag)
            {
                Log.Trace(
                    $"Start method TryGetTaxCategoryById from plugin “{(object)plugin.Name}” with id=\"{(object)id}\" ({(object)str})");
            }

            Brarovo.CashServer.Services.Data.ITaxCategory taxCategory = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITaxCategory>(id);

            ITaxCategory taxCategory1 =
                new Projector().CreateFrom(
                    taxCategory);
            if (flag)
                Log.Trace(
                    $"End method TryGetTaxCategoryById from plugin “{(object)plugin.Name}” with {(object)taxCategory1} ({(object)str})");
            return taxCategory1;
        }

        public ITaxCategory GetTaxCategoryById(Guid id)
        {
            return TryGetTaxCategoryById(id) ??
                   throw new EntityNotFoundException(id, typeof(ITaxCategory));
        }
        
        /// <summary>
        /// The stored type is ICashRegister, and the returned ICashRegisterInfo is its projection.
        /// The plugin sees only what that projection exposes, not the stored register itself.
        /// </summary>
        public ICashRegisterInfo TryGetCashRegisterInfoById(Guid id)
        {
            bool flag = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string str = flag ? Guid.NewGuid().ToString() : string.Empty;
            if (flag)
            {
                Log.Trace(
                    $"Start method TryGetCashRegisterInfoById from plugin “{(object)plugin.Name}” with id=\"{(object)id}\" ({(object)str})");
            }

            Brarovo.CashServer.Services.Data.ICashRegister cashRegister = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICashRegister>(id);

            ICashRegisterInfo cashRegisterInfo =
                new Projector().CreateFrom(
                    cashRegister);
            if (flag)
                Log.Trace(
                    $"End method TryGetCashRegisterInfoById from plugin “{(object)plugin.Name}” with {(object)cashRegisterInfo} ({(object)str})");
            return cashRegisterInfo;
        }

        public ICashRegisterInfo GetCashRegisterInfoById(Guid id)
        {
            return TryGetCashRegisterInfoById(id) ??
                   throw new EntityNotFoundException(id, typeof(ICashRegisterInfo));
        }
        
        /// <summary>
        /// Printing devices follow the same split as cash registers: IPrintingDevice is stored in
        /// ServerEntities, and IPrintingDeviceInfo is returned.
        /// </summary>
        public IPrintingDeviceInfo TryGetPrintingDeviceInfoById(Guid id)
        {
            bool flag = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string str = flag ? Guid.NewGuid().ToString() : string.Empty;
            if (flag)
            {
                Log.Trace(
                    $"Start method TryGetPrintingDeviceInfoById from plugin “{(object)plugin.Name}” with id=\"{(object)id}\" ({(object)str})");
            }

            Brarovo.CashServer.Services.Data.IPrintingDevice printingDevice = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPrintingDevice>(id);

            IPrintingDeviceInfo printingDeviceInfo =
                new Projector().CreateFrom(
                    printingDevice);
            if (flag)
                Log.Trace(
                    $"End method TryGetPrintingDeviceInfoById from plugin “{(object)plugin.Name}” with {(object)printingDeviceInfo} ({(object)str})");
            return printingDeviceInfo;
        }

        public IPrintingDeviceInfo GetPrintingDeviceInfoById(Guid id)
        {
            return TryGetPrintingDeviceInfoById(id) ??
                   throw new EntityNotFoundException(id, typeof(IPrintingDeviceInfo));
        }
        
        /// <summary>
        /// Cafe sessions are read from FrontEntities, the same store as kitchen orders and
        /// documents, rather than from ServerEntities.
        /// </summary>
        public ICafeSession TryGetCafeSessionById(Guid id)
        {
            bool flag = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string str = flag ? Guid.NewGuid().ToString() : string.Empty;
            if (flag)
            {
                Log.Trace(
                    $"Start method TryGetCafeSessionById from plugin “{(object)plugin.Name}” with id=\"{(object)id}\" ({(object)str})");
            }

            Brarovo.CashServer.Services.Data.ICafeSession cafeSession = Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.ICafeSession>(id);

            ICafeSession cafeSession1 =
                new Projector().CreateFrom(
                    cafeSession);
            if (flag)
                Log.Trace(
                    $"End method TryGetCafeSessionById from plugin “{(object)plugin.Name}” with {(object)cafeSession1} ({(object)str})");
            return cafeSession1;
        }

        public ICafeSession GetCafeSessionById(Guid id)
        {
            return TryGetCafeSessionById(id) ??
                   throw new EntityNotFoundException(id, typeof(ICafeSession));
        }
        
        /// <summary>
        /// Waiter teams are read from ServerEntities and projected to the API's IWaiterTeam.
        /// </summary>
        public IWaiterTeam TryGetWaiterTeamById(Guid id)
        {
            bool flag = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string str = flag ? Guid.NewGuid().ToString() : string.Empty;
            if (flag)
            {
                Log.Trace(
                    $"Start method TryGetWaiterTeamById from plugin “{(object)plugin.Name}” with id=\"{(object)id}\" ({(object)str})");
            }

            Brarovo.CashServer.Services.Data.IWaiterTeam waiterTeam = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IWaiterTeam>(id);

            IWaiterTeam waiterTeam1 =
                new Projector().CreateFrom(
                    waiterTeam);
            if (flag)
                Log.Trace(
                    $"End method TryGetWaiterTeamById from plugin “{(object)plugin.Name}” with {(object)waiterTeam1} ({(object)str})");
            return waiterTeam1;
        }

        public IWaiterTeam GetWaiterTeamById(Guid id)
        {
            return TryGetWaiterTeamById(id) ??
                   throw new EntityNotFoundException(id, typeof(IWaiterTeam));
        }
        
        /// <summary>
        /// Documents are stored as IDocumentEntity in FrontEntities and returned as the API's
        /// IDocument.
        /// </summary>
        public IDocument TryGetDocumentById(Guid id)
        {
            bool flag = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string str = flag ? Guid.NewGuid().ToString() : string.Empty;
            if (flag)
            {
                Log.Trace(
                    $"Start method TryGetDocumentById from plugin “{(object)plugin.Name}” with id=\"{(object)id}\" ({(object)str})");
            }

            Brarovo.CashServer.Services.Data.Documents.IDocumentEntity document = Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Documents.IDocumentEntity>(id);

            IDocument document1 =
                new Projector().CreateFrom(
                    document);
            if (flag)
                Log.Trace(
                    $"End method TryGetDocumentById from plugin “{(object)plugin.Name}” with {(object)document1} ({(object)str})");
            return document1;
        }

        public IDocument GetDocumentById(Guid id)
        {
            return TryGetDocumentById(id) ??
                   throw new EntityNotFoundException(id, typeof(IDocument));
        }


        /// <summary>
        /// Explicit interface implementation, so it can be called only through an
        /// IOperationServiceInternal reference, not on the class directly. It projects every role
        /// returned by ServerEntities.GetAllNotDeleted.
        /// </summary>
        IReadOnlyList<IRole> IOperationServiceInternal.GetRoles()
        {
            bool flag = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string str = flag ? Guid.NewGuid().ToString() : string.Empty;
            // The list methods build their messages by concatenation and log no argument, because
            // they take none. Only the plugin name and the call id tag the start line.
            if (flag)
                Log.Trace("Start method GetRoles from plugin “" + plugin.Name + "” (" + str + ")");
            // One projector is shared by every element of this call instead of one per entity,
            // unlike the single-entity lookups, which create one per call.
            Data.Projector projector = new Data.Projector();
            // ToList runs the query and the projection at once. The end log can then report Count,
            // and the caller gets a finished list rather than a deferred Select that would project
            // again each time it is enumerated.
            var result =
                Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IRole>()
                    .Select(e =>
                    {
                        return projector.CreateFrom(e);
                    })
                    .ToList();
            // The end line reports only the item count, not the items. With no entities it reads
            // 'with 0 items', and the empty list is still returned rather than null.
            if (flag)
                Log.Trace("End method GetRoles from plugin “" + plugin.Name + "” with " + result.Count +
                             " items (" + str + ")");
            return result;
        }

        /// <summary>
        /// Restaurant sections are listed from ServerEntities in the same way as roles, with one
        /// shared projector and a materialized result.
        /// </summary>
        IReadOnlyList<IRestaurantSection> IOperationServiceInternal.GetRestaurantSections()
        {
            bool flag = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string str = flag ? Guid.NewGuid().ToString() : string.Empty;
            if (flag)
                Log.Trace("Start method GetRestaurantSections from plugin “" + plugin.Name + "” (" + str + ")");
            Data.Projector projector = new Data.Projector();
            var result =
                Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IRestaurantSection>()
                    .Select(e =>
                    {
                        return projector.CreateFrom(e);
                    })
                    .ToList();
            if (flag)
                Log.Trace("End method GetRestaurantSections from plugin “" + plugin.Name + "” with " +
                             result.Count + " items (" + str + ")");
            return result;
        }

        /// <summary>
        /// Terminals groups are stored as IGroup in ServerEntities and projected to the API's
        /// ITerminalsGroup, so the stored type and the returned type have different names.
        /// </summary>
        IReadOnlyList<ITerminalsGroup> IOperationServiceInternal.GetTerminalsGroups()
        {
            bool flag = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string str = flag ? Guid.NewGuid().ToString() : string.Empty;
            if (flag)
                Log.Trace("Start method GetTerminalsGroups from plugin “" + plugin.Name + "” (" + str + ")");
            Data.Projector projector = new Data.Projector();
            var result =
                Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IGroup>()
                    .Select(e =>
                    {
                        return projector.CreateFrom(e);
                    })
                    .ToList();
            if (flag)
                Log.Trace("End method GetTerminalsGroups from plugin “" + plugin.Name + "” with " + result.Count +
                             " items (" + str + ")");
            // The list is returned through the IReadOnlyList<ITerminalsGroup> signature, so a
            // caller holding only that interface cannot add or remove items without casting.
            return result;
        }
    }
}
