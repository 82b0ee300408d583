/*
 * Looks up single entities by id and lists whole sets of entities from the ServiceFactory stores,
 * projecting each service entity into its V10Preview1 API interface. Each TryGet...ById method
 * reads one entity from ServerEntities, FrontEntities or CommonEntities and passes it through a
 * new Projector. The matching Get...ById method calls its Try counterpart and turns a null result
 * into EntityNotFoundException. The list methods are explicit IOperationServiceInternal
 * implementations: they enumerate a store, project every entry with one Projector per call, and
 * return a materialized list. Every method wraps its work in Start and End trace lines tagged with
 * a per-call Guid, and builds them only when log4net's Trace level is enabled.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Brarovo.CashServer.Services;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Documents;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Taxes;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.V10Preview1.Data;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region Public methods

        /// <summary>
        /// Получение причины аннулирования доставки по id
        /// </summary>
        /// <param name="id">Id причины аннулирования</param>
        /// <returns>Причина аннулирования доставки</returns>
        public IDeliveryCancelCause TryGetDeliveryCancelCauseById(Guid id)
        {
            // The level is checked once and kept in a local, so a call writes both its Start and
            // End lines or neither, even if the log configuration changes while the lookup runs.
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // The Guid string pairs this call's Start and End lines when calls from several
            // plugins interleave in the log. Both trace calls are guarded, so when tracing is off
            // this value is never written and no Guid is generated.
            var action = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            // The guard skips building the interpolated message, which reads plugin.Name and
            // formats the id, on every lookup while Trace output is off.
            if (isTraceEnabled)
            {
                // nameof keeps the logged method name in step with the code if the method is
                // renamed, and the quoted id lets the End line be matched to the request.
                Log.Trace($"Start method {nameof(TryGetDeliveryCancelCauseById)} from plugin “{plugin.Name}” with id=\"{id}\" ({action})");
            }

            // The delivery cancel cause is read from ServerEntities and mapped into the API's
            // IDeliveryCancelCause. The service type is fully qualified because the API data
            // namespaces imported above declare an interface with the same name.
            var result = new Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDeliveryCancelCause>(id));

            if (isTraceEnabled)
            {
                // result is formatted with its ToString. A null result formats as empty text, so a
                // missed lookup appears as "with  (" followed by the Guid, rather than throwing
                // inside the log call.
                Log.Trace($"End method {nameof(TryGetDeliveryCancelCauseById)} from plugin “{plugin.Name}” with {result} ({action})");
            }

            // The result is returned as is, including null, so callers that need a miss reported
            // as an error must use the Get variant.
            return result;
        }

        /// <summary>
        /// Получение причины аннулирования доставки по id
        /// </summary>
        /// <param name="id">Id причины аннулирования</param>
        /// <returns>Причина аннулирования доставки</returns>
        /// <exception cref="EntityNotFoundException">Если причины аннулирования доставки с идентификатором <paramref name="id"/> не существует</exception>
        public IDeliveryCancelCause GetDeliveryCancelCauseById(Guid id)
        {
            // The throw fires only when the Try method returns null, and by then its End trace
            // line has already been written. A missing id therefore leaves a complete Start/End
            // pair in the trace, followed by this exception carrying the id and the API interface
            // type.
            return TryGetDeliveryCancelCauseById(id) ?? throw new EntityNotFoundException(id, typeof(IDeliveryCancelCause));
        }

        /// <summary>
        /// Получение Предварительного заказа по id
        /// </summary>
        /// <param name="id">Id Предварительного заказа</param>
        /// <returns>Предварительный заказ</returns>
        public IReserve TryGetReserveById(Guid id)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var action = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isTraceEnabled)
            {
                // The message shape matches every other Start line in this class; keep it that way
                // if log readers group Start and End lines by method name and Guid.
                Log.Trace($"Start method {nameof(TryGetReserveById)} from plugin “{plugin.Name}” with id=\"{id}\" ({action})");
            }

            // Reserves are read from FrontEntities rather than ServerEntities, under the stored
            // type IReserveEntity. A lookup against another store or type would search a different
            // set of entities for this id.
            var result = new Projector().CreateFrom(ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.IReserveEntity>(id));

            if (isTraceEnabled)
            {
                Log.Trace($"End method {nameof(TryGetReserveById)} from plugin “{plugin.Name}” with {result} ({action})");
            }

            return result;
        }

        /// <summary>
        /// Получение Предварительного заказа по id
        /// </summary>
        /// <param name="id">Id Предварительного заказа</param>
        /// <returns>Предварительный заказ</returns>
        /// <exception cref="EntityNotFoundException">Если Предварительного заказа с идентификатором <paramref name="id"/> не существует</exception>
        public IReserve GetReserveById(Guid id)
        {
            // The exception is given typeof(IReserve), the API interface, not the IReserveEntity
            // type that was actually queried, so callers see the public type name.
            return TryGetReserveById(id) ?? throw new EntityNotFoundException(id, typeof(IReserve));
        }

        /// <summary>
        /// Получение области по id
        /// </summary>
        /// <param name="id">Id области</param>
        /// <returns>Область</returns>
        public IRegion TryGetRegionById(Guid id)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var action = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isTraceEnabled)
            {
                Log.Trace($"Start method {nameof(TryGetRegionById)} from plugin “{plugin.Name}” with id=\"{id}\" ({action})");
            }

            // Regions come from ServerEntities, the same store used for cities. The two lookups
            // differ only in the entity type requested and the API type returned.
            var result = new Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRegion>(id));

            if (isTraceEnabled)
            {
                Log.Trace($"End method {nameof(TryGetRegionById)} from plugin “{plugin.Name}” with {result} ({action})");
            }

            return result;
        }

        /// <summary>
        /// Получение области по id
        /// </summary>
        /// <param name="id">Id области</param>
        /// <returns>Область</returns>
        /// <exception cref="EntityNotFoundException">Если области с идентификатором <paramref name="id"/> не существует</exception>
        public IRegion GetRegionById(Guid id)
        {
            // When TryGetRegionById returns null, this method throws instead of returning.
            return TryGetRegionById(id) ?? throw new EntityNotFoundException(id, typeof(IRegion));
        }

        /// <summary>
        /// Получение города по id
        /// </summary>
        /// <param name="id">Id города</param>
        /// <returns>Город</returns>
        public ICity TryGetCityById(Guid id)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var action = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isTraceEnabled)
            {
                Log.Trace($"Start method {nameof(TryGetCityById)} from plugin “{plugin.Name}” with id=\"{id}\" ({action})");
            }

            // Cities are fetched from ServerEntities by id. The CreateFrom call chosen for the
            // ICity argument must yield something assignable to the API ICity, because result is
            // declared with var and returned as that type.
            var result = new Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICity>(id));

            if (isTraceEnabled)
            {
                Log.Trace($"End method {nameof(TryGetCityById)} from plugin “{plugin.Name}” with {result} ({action})");
            }

            return result;
        }

        /// <summary>
        /// Получение города по id
        /// </summary>
        /// <param name="id">Id города</param>
        /// <returns>Город</returns>
        /// <exception cref="EntityNotFoundException">Если города с идентификатором <paramref name="id"/> не существует</exception>
        public ICity GetCityById(Guid id)
        {
            // Same null-to-exception rule as the other Get methods, with ICity as the reported
            // type.
            return TryGetCityById(id) ?? throw new EntityNotFoundException(id, typeof(ICity));
        }

        /// <summary>
        /// Получение улицы по id
        /// </summary>
        /// <param name="id">Id улицы</param>
        /// <returns>Улица</returns>
        public IStreet TryGetStreetById(Guid id)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var action = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isTraceEnabled)
            {
                Log.Trace($"Start method {nameof(TryGetStreetById)} from plugin “{plugin.Name}” with id=\"{id}\" ({action})");
            }

            // Streets live in CommonEntities under the stored type IStreetEntity. The projection
            // must produce an IStreet for the return to compile, so adding a new entity type needs
            // a matching CreateFrom for it.
            var result = new Projector().CreateFrom(ServiceFactory.Instance.CommonEntities.TryGet<Brarovo.CashServer.Services.Data.IStreetEntity>(id));

            if (isTraceEnabled)
            {
                Log.Trace($"End method {nameof(TryGetStreetById)} from plugin “{plugin.Name}” with {result} ({action})");
            }

            return result;
        }

        /// <summary>
        /// Получение улицы по id
        /// </summary>
        /// <param name="id">Id улицы</param>
        /// <returns>Улица</returns>
        /// <exception cref="EntityNotFoundException">Если улицы с идентификатором <paramref name="id"/> не существует</exception>
        public IStreet GetStreetById(Guid id)
        {
            // Throws with typeof(IStreet) when no street is found, after TryGetStreetById has
            // logged its End line.
            return TryGetStreetById(id) ?? throw new EntityNotFoundException(id, typeof(IStreet));
        }

        /// <summary>
        /// Получение клиента по id
        /// </summary>
        /// <param name="id">Id клиента</param>
        /// <returns>Клиент</returns>
        public IClient TryGetClientById(Guid id)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var action = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isTraceEnabled)
            {
                Log.Trace($"Start method {nameof(TryGetClientById)} from plugin “{plugin.Name}” with id=\"{id}\" ({action})");
            }

            // Clients are looked up as ICustomerEntity in CommonEntities, so the id must identify
            // a customer entity there. The projection exposes it to plugins as IClient.
            var result = new Projector().CreateFrom(ServiceFactory.Instance.CommonEntities.TryGet<Brarovo.CashServer.Services.Data.ICustomerEntity>(id));

            if (isTraceEnabled)
            {
                Log.Trace($"End method {nameof(TryGetClientById)} from plugin “{plugin.Name}” with {result} ({action})");
            }

            return result;
        }

        /// <summary>
        /// Получение клиента по id
        /// </summary>
        /// <param name="id">Id клиента</param>
        /// <returns>Клиент</returns>
        /// <exception cref="EntityNotFoundException">Если клиента с идентификатором <paramref name="id"/> не существует</exception>
        public IClient GetClientById(Guid id)
        {
            // The exception names IClient even though the store was queried for ICustomerEntity,
            // so the reported type is the API one.
            return TryGetClientById(id) ?? throw new EntityNotFoundException(id, typeof(IClient));
        }

        /// <summary>
        /// Получение источника по id
        /// </summary>
        /// <param name="id">Id источника</param>
        /// <returns>Источник</returns>
        public IMarketingSource TryGetMarketingSourceById(Guid id)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var action = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isTraceEnabled)
            {
                Log.Trace($"Start method {nameof(TryGetMarketingSourceById)} from plugin “{plugin.Name}” with id=\"{id}\" ({action})");
            }

            // Marketing sources are read from ServerEntities and projected to the API's
            // IMarketingSource.
            var result = new Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IMarketingSource>(id));

            if (isTraceEnabled)
            {
                Log.Trace($"End method {nameof(TryGetMarketingSourceById)} from plugin “{plugin.Name}” with {result} ({action})");
            }

            return result;
        }

        /// <summary>
        /// Получение источника по id
        /// </summary>
        /// <param name="id">Id источника</param>
        /// <returns>Источник</returns>
        /// <exception cref="EntityNotFoundException">Если источника с идентификатором <paramref name="id"/> не существует</exception>
        public IMarketingSource GetMarketingSourceById(Guid id)
        {
            // Converts a null from TryGetMarketingSourceById into EntityNotFoundException for
            // IMarketingSource.
            return TryGetMarketingSourceById(id) ?? throw new EntityNotFoundException(id, typeof(IMarketingSource));
        }

        /// <summary>
        /// Получение вопроса опроса по id
        /// </summary>
        /// <param name="id">Id вопроса опроса</param>
        /// <returns>Вопрос опроса</returns>
        public ISurveyItem TryGetSurveyItemById(Guid id)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var action = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isTraceEnabled)
            {
                Log.Trace($"Start method {nameof(TryGetSurveyItemById)} from plugin “{plugin.Name}” with id=\"{id}\" ({action})");
            }

            // The service-side ISurveyItem sits in the Survey sub-namespace and is fully
            // qualified, because the return type ISurveyItem resolves to the API interface through
            // the usings. Writing the short name here would request the wrong type.
            var result = new Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.Survey.ISurveyItem>(id));

            if (isTraceEnabled)
            {
                Log.Trace($"End method {nameof(TryGetSurveyItemById)} from plugin “{plugin.Name}” with {result} ({action})");
            }

            return result;
        }

        /// <summary>
        /// Получение вопроса опроса по id
        /// </summary>
        /// <param name="id">Id вопроса опроса</param>
        /// <returns>Вопрос опроса</returns>
        /// <exception cref="EntityNotFoundException">Если вопроса опроса с идентификатором <paramref name="id"/> не существует</exception>
        public ISurveyItem GetSurveyItemById(Guid id)
        {
            // A null survey item becomes an exception that reports ISurveyItem, meaning the API
            // type.
            return TryGetSurveyItemById(id) ?? throw new EntityNotFoundException(id, typeof(ISurveyItem));
        }

        /// <summary>
        /// Получение вида оплаты по id
        /// </summary>
        /// <param name="id">Id вида оплаты</param>
        /// <returns>Вид оплаты</returns>
        public IPaymentType TryGetPaymentTypeById(Guid id)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var action = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isTraceEnabled)
            {
                Log.Trace($"Start method {nameof(TryGetPaymentTypeById)} from plugin “{plugin.Name}” with id=\"{id}\" ({action})");
            }

            // Payment types are read from ServerEntities; the entity and API interfaces share the
            // name IPaymentType, and only the namespace tells them apart.
            var result = new Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPaymentType>(id));

            if (isTraceEnabled)
            {
                Log.Trace($"End method {nameof(TryGetPaymentTypeById)} from plugin “{plugin.Name}” with {result} ({action})");
            }

            return result;
        }

        /// <summary>
        /// Получение вида оплаты по id
        /// </summary>
        /// <param name="id">Id вида оплаты</param>
        /// <returns>Вид оплаты</returns>
        /// <exception cref="EntityNotFoundException">Если вида оплаты с идентификатором <paramref name="id"/> не существует</exception>
        public IPaymentType GetPaymentTypeById(Guid id)
        {
            // Throws when TryGetPaymentTypeById returns null.
            return TryGetPaymentTypeById(id) ?? throw new EntityNotFoundException(id, typeof(IPaymentType));
        }
        
        /// <summary>
        /// Получение категории налогов по id
        /// </summary>
        /// <param name="id">Id категории</param>
        /// <returns>Категория налогов</returns>
        public ITaxCategory TryGetTaxCategoryById(Guid id)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var action = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isTraceEnabled)
            {
                Log.Trace($"Start method {nameof(TryGetTaxCategoryById)} from plugin “{plugin.Name}” with id=\"{id}\" ({action})");
            }

            // Tax categories come from ServerEntities and are projected to the API's ITaxCategory.
            var result = new Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITaxCategory>(id));

            if (isTraceEnabled)
            {
                Log.Trace($"End method {nameof(TryGetTaxCategoryById)} from plugin “{plugin.Name}” with {result} ({action})");
            }

            return result;
        }

        /// <summary>
        /// Получение категории налогов по id
        /// </summary>
        /// <param name="id">Id категории</param>
        /// <returns>Категория налогов</returns>
        /// <exception cref="EntityNotFoundException">Если категории налогов с идентификатором <paramref name="id"/> не существует</exception>
        public ITaxCategory GetTaxCategoryById(Guid id)
        {
            // A null tax category becomes an exception that carries the requested id.
            return TryGetTaxCategoryById(id) ?? throw new EntityNotFoundException(id, typeof(ITaxCategory));
        }

        /// <summary>
        /// Получение описания кассы по id
        /// </summary>
        /// <param name="id">Id кассы</param>
        /// <returns>Касса</returns>
        public ICashRegisterInfo TryGetCashRegisterInfoById(Guid id)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var action = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isTraceEnabled)
            {
                Log.Trace($"Start method {nameof(TryGetCashRegisterInfoById)} from plugin “{plugin.Name}” with id=\"{id}\" ({action})");
            }

            // The stored entity type is ICashRegister, but the result is the API's
            // ICashRegisterInfo. The lookup name describes the projected type, not the stored one.
            var result = new Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICashRegister>(id));

            if (isTraceEnabled)
            {
                Log.Trace($"End method {nameof(TryGetCashRegisterInfoById)} from plugin “{plugin.Name}” with {result} ({action})");
            }

            return result;
        }

        /// <summary>
        /// Получение описания кассы по id
        /// </summary>
        /// <param name="id">Id кассы</param>
        /// <returns>Касса</returns>
        /// <exception cref="EntityNotFoundException">Если кассы с идентификатором <paramref name="id"/> не существует</exception>
        public ICashRegisterInfo GetCashRegisterInfoById(Guid id)
        {
            // The exception reports ICashRegisterInfo, not the ICashRegister type that was
            // queried.
            return TryGetCashRegisterInfoById(id) ?? throw new EntityNotFoundException(id, typeof(ICashRegisterInfo));
        }

        /// <summary>
        /// Получение описания принтера по id
        /// </summary>
        /// <param name="id">Id принтера</param>
        /// <returns>Принтер</returns>
        public IPrintingDeviceInfo TryGetPrintingDeviceInfoById(Guid id)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var action = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isTraceEnabled)
            {
                Log.Trace($"Start method {nameof(TryGetPrintingDeviceInfoById)} from plugin “{plugin.Name}” with id=\"{id}\" ({action})");
            }

            // Printers are stored as IPrintingDevice in ServerEntities and returned as the API's
            // IPrintingDeviceInfo.
            var result = new Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPrintingDevice>(id));

            if (isTraceEnabled)
            {
                Log.Trace($"End method {nameof(TryGetPrintingDeviceInfoById)} from plugin “{plugin.Name}” with {result} ({action})");
            }

            return result;
        }

        /// <summary>
        /// Получение описания принтера по id
        /// </summary>
        /// <param name="id">Id принтера</param>
        /// <returns>Принтер</returns>
        /// <exception cref="EntityNotFoundException">Если принтера с идентификатором <paramref name="id"/> не существует</exception>
        public IPrintingDeviceInfo GetPrintingDeviceInfoById(Guid id)
        {
            // Throws with typeof(IPrintingDeviceInfo) when the printer lookup returns null.
            return TryGetPrintingDeviceInfoById(id) ?? throw new EntityNotFoundException(id, typeof(IPrintingDeviceInfo));
        }

        /// <summary>
        /// Получение кассовой смены по id
        /// </summary>
        /// <param name="id">Id кассовой смены</param>
        /// <returns>Кассовая смена</returns>
        public ICafeSession TryGetCafeSessionById(Guid id)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var action = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isTraceEnabled)
            {
                Log.Trace($"Start method {nameof(TryGetCafeSessionById)} from plugin “{plugin.Name}” with id=\"{id}\" ({action})");
            }

            // Cash sessions are read from FrontEntities, as reserves and documents are, under the
            // type ICafeSession.
            var result = new Projector().CreateFrom(ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.ICafeSession>(id));

            if (isTraceEnabled)
            {
                Log.Trace($"End method {nameof(TryGetCafeSessionById)} from plugin “{plugin.Name}” with {result} ({action})");
            }

            return result;
        }

        /// <summary>
        /// Получение кассовой смены по id
        /// </summary>
        /// <param name="id">Id кассовой смены</param>
        /// <returns>Кассовая смена</returns>
        /// <exception cref="EntityNotFoundException">Если кассовой смены с идентификатором <paramref name="id"/> не существует</exception>
        public ICafeSession GetCafeSessionById(Guid id)
        {
            // A null session becomes EntityNotFoundException for ICafeSession.
            return TryGetCafeSessionById(id) ?? throw new EntityNotFoundException(id, typeof(ICafeSession));
        }

        /// <summary>
        /// Получение бригады по id
        /// </summary>
        /// <param name="id">Id бригады</param>
        /// <returns>Бригада</returns>
        public IWaiterTeam TryGetWaiterTeamById(Guid id)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var action = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isTraceEnabled)
            {
                Log.Trace($"Start method {nameof(TryGetWaiterTeamById)} from plugin “{plugin.Name}” with id=\"{id}\" ({action})");
            }

            // Waiter teams come from ServerEntities and are projected to the API's IWaiterTeam.
            var result = new Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IWaiterTeam>(id));

            if (isTraceEnabled)
            {
                Log.Trace($"End method {nameof(TryGetWaiterTeamById)} from plugin “{plugin.Name}” with {result} ({action})");
            }

            return result;
        }

        /// <summary>
        /// Получение бригады по id
        /// </summary>
        /// <param name="id">Id бригады</param>
        /// <returns>Бригада</returns>
        /// <exception cref="EntityNotFoundException">Если бригады с идентификатором <paramref name="id"/> не существует</exception>
        public IWaiterTeam GetWaiterTeamById(Guid id)
        {
            // Throws when TryGetWaiterTeamById returns null.
            return TryGetWaiterTeamById(id) ?? throw new EntityNotFoundException(id, typeof(IWaiterTeam));
        }

        /// <summary>
        /// Получение документа по id
        /// </summary>
        /// <param name="id">id документа</param>
        /// <returns>Документ</returns>
        public IDocument TryGetDocumentById(Guid id)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var action = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isTraceEnabled)
            {
                Log.Trace($"Start method {nameof(TryGetDocumentById)} from plugin “{plugin.Name}” with id=\"{id}\" ({action})");
            }

            // Documents are read from FrontEntities as Documents.IDocumentEntity, which lives in a
            // sub-namespace of the service data types, and are projected to the API's IDocument.
            var result = new Projector().CreateFrom(ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Documents.IDocumentEntity>(id));

            if (isTraceEnabled)
            {
                Log.Trace($"End method {nameof(TryGetDocumentById)} from plugin “{plugin.Name}” with {result} ({action})");
            }

            return result;
        }

        /// <summary>
        /// Получение документа по id
        /// </summary>
        /// <param name="id">id документа</param>
        /// <returns>Документ</returns>
        /// <exception cref="Exceptions.EntityNotFoundException">Если документа с id <paramref name="id"/> не существует</exception>
        public IDocument GetDocumentById(Guid id)
        {
            // The thrown exception is the EntityNotFoundException brought in by the using
            // directives, given the id and typeof(IDocument).
            return TryGetDocumentById(id) ?? throw new EntityNotFoundException(id, typeof(IDocument));
        }

        #endregion

        #region IOperationServiceInternal members

        /// <summary>
        /// Роли
        /// </summary>
        IReadOnlyList<IRole> IOperationServiceInternal.GetRoles()
        {
            // This is an explicit interface implementation, so it can only be called through an
            // IOperationServiceInternal reference, not on the class directly.
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var action = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isTraceEnabled)
            {
                // The Start line has no argument section because the method takes no parameters.
                Log.Trace($"Start method {nameof(IOperationServiceInternal.GetRoles)} from plugin “{plugin.Name}” ({action})");
            }

            // One Projector is created per call and shared by every item the lambda below maps.
            var projector = new Projector();
            // Select is lazy; ToList forces every role to be projected inside this method, before
            // the End trace, so result.Count is known. If the store yields no roles, the result is
            // an empty list and the trace reads "with 0 items".
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IRole>().Select(e => projector.CreateFrom(e)).ToList();

            if (isTraceEnabled)
            {
                // Only the item count is logged, for example "with 12 items", so large lists do
                // not flood the trace.
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetRoles)} from plugin “{plugin.Name}” with {result.Count} items ({action})");
            }

            // List<T> implements IReadOnlyList<T>, so the freshly built list is returned without
            // another copy.
            return result;
        }

        /// <summary>
        /// Секции в ресторане
        /// </summary>
        IReadOnlyList<IRestaurantSection> IOperationServiceInternal.GetRestaurantSections()
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var action = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isTraceEnabled)
            {
                Log.Trace($"Start method {nameof(IOperationServiceInternal.GetRestaurantSections)} from plugin “{plugin.Name}” ({action})");
            }

            var projector = new Projector();
            // Restaurant sections not marked deleted are projected one by one, in the order the
            // store yields them.
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IRestaurantSection>().Select(e => projector.CreateFrom(e)).ToList();

            if (isTraceEnabled)
            {
                // Logs the section count; the count comes from the materialized list, so it is
                // exact.
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetRestaurantSections)} from plugin “{plugin.Name}” with {result.Count} items ({action})");
            }

            return result;
        }

        /// <summary>
        /// Группы терминалов
        /// </summary>
        IReadOnlyList<ITerminalsGroup> IOperationServiceInternal.GetTerminalsGroups()
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var action = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isTraceEnabled)
            {
                Log.Trace($"Start method {nameof(IOperationServiceInternal.GetTerminalsGroups)} from plugin “{plugin.Name}” ({action})");
            }

            var projector = new Projector();
            // Terminal groups are stored under the service type IGroup and exposed to plugins as
            // ITerminalsGroup.
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IGroup>().Select(e => projector.CreateFrom(e)).ToList();

            if (isTraceEnabled)
            {
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetTerminalsGroups)} from plugin “{plugin.Name}” with {result.Count} items ({action})");
            }

            return result;
        }

        /// <summary>
        /// Типы заказов
        /// </summary>
        IReadOnlyList<IOrderType> IOperationServiceInternal.GetOrderTypes()
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var action = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isTraceEnabled)
            {
                Log.Trace($"Start method {nameof(IOperationServiceInternal.GetOrderTypes)} from plugin “{plugin.Name}” ({action})");
            }

            var projector = new Projector();
            // Order types come from GetAllNotDeleted, so this list and GetDeletedOrderTypes use
            // different store queries for the same entity type.
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IOrderType>().Select(e => projector.CreateFrom(e)).ToList();

            if (isTraceEnabled)
            {
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetOrderTypes)} from plugin “{plugin.Name}” with {result.Count} items ({action})");
            }

            return result;
        }

        /// <summary>
        /// Удаленные типы заказов
        /// </summary>
        IReadOnlyList<IOrderType> IOperationServiceInternal.GetDeletedOrderTypes()
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var action = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isTraceEnabled)
            {
                Log.Trace($"Start method {nameof(IOperationServiceInternal.GetDeletedOrderTypes)} from plugin “{plugin.Name}” ({action})");
            }

            var projector = new Projector();
            // GetAll is filtered on each service entity's Deleted flag before projection. For
            // example, if GetAll yields five order types and two have Deleted set, this returns
            // those two projections in the order GetAll yields them.
            var result = ServiceFactory.Instance.ServerEntities.GetAll<Brarovo.CashServer.Services.Data.IOrderType>().Where(e => e.Deleted).Select(e => projector.CreateFrom(e)).ToList();

            if (isTraceEnabled)
            {
                // Logs how many deleted order types were found; zero is a normal result and
                // produces an empty list.
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetDeletedOrderTypes)} from plugin “{plugin.Name}” with {result.Count} items ({action})");
            }

            // Returns the deleted order types as a read-only list.
            return result;
        }

        #endregion
    }
}
