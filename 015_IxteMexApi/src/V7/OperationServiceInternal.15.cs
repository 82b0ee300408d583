/*
 * Turns the plugin-facing V7 API objects that a plugin passes in back into the server-side
 * entities they stand for, matched by Id. Each method writes a Start trace, rejects a null
 * argument, and looks the Id up in one of three entity stores on ServiceFactory.Instance:
 * FrontEntities, ServerEntities or CommonEntities. The Get methods throw EntityNotFoundException
 * when the lookup finds nothing, while the TryGet methods hand the null back to the caller. Trace
 * output is gated by one level check per call and tagged with the plugin field's Name and a
 * per-call Guid. The extern alias keeps the V7 assembly's IxteMex.Api namespaces apart from the
 * unaliased IxteMex.Api.Extensions imported beside them.
 */
extern alias IxteMexApiV7;
using System;
using System.Reactive.Subjects;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.UI;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.ProductStocks;
using Brarovo.Framework.Common.Extensions;
using IxteMexApiV7::IxteMex.Api.Attributes.JetBrains;
using IxteMexApiV7::IxteMex.Api.Exceptions;

namespace IxteMex.Api.V7
{
    using IxteMexApiV7::IxteMex.Api;
    /// <summary>
    /// Не предназначен для использования в плагинах.
    /// </summary>
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Looks up the stock list's server-side container in FrontEntities by the argument's Id. A
        /// missing entry is returned as null rather than treated as an error, so the only failure
        /// this method raises itself is a null argument.
        /// </summary>
        internal IProductStocksContainer TryGetProductStocksListSource(IxteMexApiV7::IxteMex.Api.Data.ProductStocks.IProductStocksList productStocksList)
        {
            // The level is checked once and kept in a local, so when Trace is off neither trace
            // block formats a message. Both the Start and End blocks test this same flag.
            var loggingOn = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // A fresh Guid is created only when tracing is on. The same id goes into the Start and
            // End lines of this call, so the pair can be matched when calls from several plugins
            // interleave in the log. When tracing is off the value is never used.
            var loggingId = loggingOn ? Guid.NewGuid().ToString() : string.Empty;

            if (loggingOn)
            {
                // This trace runs before the null check, which is why the argument is read through
                // ?. here. A null argument is therefore still logged, and the throw that follows
                // leaves a Start line with no matching End line.
                Log.Trace(
                    "Start method TryGetProductStocksListSource from plugin “{0}” with productStocksList=\"{1}\" ({2})".FormatWith(
                        plugin.Name,
                        productStocksList?.Id,
                        loggingId));
            }

            if (productStocksList == null)
                throw new ArgumentNullException(nameof(productStocksList));
            // The generic argument picks the server-side interface to return, and the Id carried
            // by the API object is the only link between the two worlds. A result of null means
            // nothing with that Id exists in this store.
            var productStocksListSource = ServiceFactory.Instance.FrontEntities.TryGet<IProductStocksContainer>(productStocksList.Id);

            if (loggingOn)
            {
                // The found entity is formatted into the message through its string form. In this
                // TryGet variant it may be null.
                Log.Trace("End method TryGetProductStocksListSource from plugin “{0}” with {1} ({2})".FormatWith(plugin.Name, productStocksListSource, loggingId));
            }

            // The caller must be ready for null here.
            return productStocksListSource;
        }
        /// <summary>
        /// Same lookup pattern as the TryGet methods, but a delivery cancel cause that cannot be
        /// found is an error instead of a null result.
        /// </summary>
        internal IDeliveryCancelCause GetDeliveryCancelCauseSource(IxteMexApiV7::IxteMex.Api.Data.Brd.IDeliveryCancelCause deliveryCancelCause)
        {
            var loggingOn = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var loggingId = loggingOn ? Guid.NewGuid().ToString() : string.Empty;

            if (loggingOn)
            {
                Log.Trace(
                    "Start method GetDeliveryCancelCauseSource from plugin “{0}” with deliveryCancelCause=\"{1}\" ({2})".FormatWith(
                        plugin.Name,
                        deliveryCancelCause?.Id,
                        loggingId));
            }

            if (deliveryCancelCause == null)
                throw new ArgumentNullException(nameof(deliveryCancelCause));
            // Delivery cancel causes are looked up in ServerEntities, not in FrontEntities where
            // stock lists live. Changing the store here without changing
            // TryGetDeliveryCancelCauseSource would make the pair disagree.
            var deliveryCancelCauseSource = ServiceFactory.Instance.ServerEntities.TryGet<IDeliveryCancelCause>(deliveryCancelCause.Id);
            if (deliveryCancelCauseSource == null)
            {
                // The exception names the plugin-facing V7 interface, not the server type, so the
                // error refers to the kind of object the plugin passed in. Because it is thrown
                // before the End trace, a failed lookup shows up in the log as a lone Start line.
                throw new EntityNotFoundException(deliveryCancelCause.Id, typeof(IxteMexApiV7::IxteMex.Api.Data.Brd.IDeliveryCancelCause));
            }

            if (loggingOn)
            {
                Log.Trace("End method GetDeliveryCancelCauseSource from plugin “{0}” with {1} ({2})".FormatWith(plugin.Name, deliveryCancelCauseSource, loggingId));
            }

            return deliveryCancelCauseSource;
        }
        /// <summary>
        /// Tolerant counterpart of GetDeliveryCancelCauseSource. It searches the same
        /// ServerEntities store with the same Id, but returns null instead of throwing when the
        /// cause is absent.
        /// </summary>
        internal IDeliveryCancelCause TryGetDeliveryCancelCauseSource(IxteMexApiV7::IxteMex.Api.Data.Brd.IDeliveryCancelCause deliveryCancelCause)
        {
            var loggingOn = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var loggingId = loggingOn ? Guid.NewGuid().ToString() : string.Empty;

            if (loggingOn)
            {
                Log.Trace(
                    "Start method TryGetDeliveryCancelCauseSource from plugin “{0}” with deliveryCancelCause=\"{1}\" ({2})".FormatWith(
                        plugin.Name,
                        deliveryCancelCause?.Id,
                        loggingId));
            }

            if (deliveryCancelCause == null)
                throw new ArgumentNullException(nameof(deliveryCancelCause));
            // No check follows this lookup; a null result goes straight to the End trace and back
            // to the caller.
            var deliveryCancelCauseSource = ServiceFactory.Instance.ServerEntities.TryGet<IDeliveryCancelCause>(deliveryCancelCause.Id);

            if (loggingOn)
            {
                Log.Trace("End method TryGetDeliveryCancelCauseSource from plugin “{0}” with {1} ({2})".FormatWith(plugin.Name, deliveryCancelCauseSource, loggingId));
            }

            return deliveryCancelCauseSource;
        }
        /// <summary>
        /// Resolves a plugin's reserve to the server-side IReserveEntity. It throws
        /// ArgumentNullException for a null reserve and EntityNotFoundException when the Id is
        /// unknown.
        /// </summary>
        internal IReserveEntity GetReserveSource(IxteMexApiV7::IxteMex.Api.Data.Brd.IReserve reserve)
        {
            var loggingOn = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var loggingId = loggingOn ? Guid.NewGuid().ToString() : string.Empty;

            if (loggingOn)
            {
                Log.Trace(
                    "Start method GetReserveSource from plugin “{0}” with reserve=\"{1}\" ({2})".FormatWith(
                        plugin.Name,
                        reserve?.Id,
                        loggingId));
            }

            if (reserve == null)
                throw new ArgumentNullException(nameof(reserve));
            // Reserves come from FrontEntities, the same store used for stock lists, and not from
            // ServerEntities.
            var reserveSource = ServiceFactory.Instance.FrontEntities.TryGet<IReserveEntity>(reserve.Id);
            if (reserveSource == null)
            {
                // The type reported is the V7 IReserve interface the plugin works with, not
                // IReserveEntity.
                throw new EntityNotFoundException(reserve.Id, typeof(IxteMexApiV7::IxteMex.Api.Data.Brd.IReserve));
            }

            if (loggingOn)
            {
                Log.Trace("End method GetReserveSource from plugin “{0}” with {1} ({2})".FormatWith(plugin.Name, reserveSource, loggingId));
            }

            return reserveSource;
        }
        /// <summary>
        /// Same FrontEntities lookup as GetReserveSource, but an unknown Id yields null.
        /// </summary>
        internal IReserveEntity TryGetReserveSource(IxteMexApiV7::IxteMex.Api.Data.Brd.IReserve reserve)
        {
            var loggingOn = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var loggingId = loggingOn ? Guid.NewGuid().ToString() : string.Empty;

            if (loggingOn)
            {
                Log.Trace(
                    "Start method TryGetReserveSource from plugin “{0}” with reserve=\"{1}\" ({2})".FormatWith(
                        plugin.Name,
                        reserve?.Id,
                        loggingId));
            }

            if (reserve == null)
                throw new ArgumentNullException(nameof(reserve));
            var reserveSource = ServiceFactory.Instance.FrontEntities.TryGet<IReserveEntity>(reserve.Id);

            if (loggingOn)
            {
                Log.Trace("End method TryGetReserveSource from plugin “{0}” with {1} ({2})".FormatWith(plugin.Name, reserveSource, loggingId));
            }

            return reserveSource;
        }
        /// <summary>
        /// Resolves a region through ServerEntities. The API interface and the server interface
        /// share the name IRegion; the alias prefix on the parameter keeps them apart.
        /// </summary>
        internal IRegion GetRegionSource(IxteMexApiV7::IxteMex.Api.Data.Brd.IRegion region)
        {
            var loggingOn = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var loggingId = loggingOn ? Guid.NewGuid().ToString() : string.Empty;

            if (loggingOn)
            {
                Log.Trace(
                    "Start method GetRegionSource from plugin “{0}” with region=\"{1}\" ({2})".FormatWith(
                        plugin.Name,
                        region?.Id,
                        loggingId));
            }

            if (region == null)
                throw new ArgumentNullException(nameof(region));
            // The unprefixed IRegion here is the server-side type that this method returns.
            var regionSource = ServiceFactory.Instance.ServerEntities.TryGet<IRegion>(region.Id);
            if (regionSource == null)
            {
                throw new EntityNotFoundException(region.Id, typeof(IxteMexApiV7::IxteMex.Api.Data.Brd.IRegion));
            }

            if (loggingOn)
            {
                Log.Trace("End method GetRegionSource from plugin “{0}” with {1} ({2})".FormatWith(plugin.Name, regionSource, loggingId));
            }

            return regionSource;
        }
        /// <summary>
        /// Null-returning counterpart of GetRegionSource, using the same ServerEntities lookup.
        /// </summary>
        internal IRegion TryGetRegionSource(IxteMexApiV7::IxteMex.Api.Data.Brd.IRegion region)
        {
            var loggingOn = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var loggingId = loggingOn ? Guid.NewGuid().ToString() : string.Empty;

            if (loggingOn)
            {
                Log.Trace(
                    "Start method TryGetRegionSource from plugin “{0}” with region=\"{1}\" ({2})".FormatWith(
                        plugin.Name,
                        region?.Id,
                        loggingId));
            }

            if (region == null)
                throw new ArgumentNullException(nameof(region));
            var regionSource = ServiceFactory.Instance.ServerEntities.TryGet<IRegion>(region.Id);

            if (loggingOn)
            {
                Log.Trace("End method TryGetRegionSource from plugin “{0}” with {1} ({2})".FormatWith(plugin.Name, regionSource, loggingId));
            }

            return regionSource;
        }
        /// <summary>
        /// Resolves a city through ServerEntities and throws when the Id is unknown. A null
        /// argument is rejected before any lookup is made.
        /// </summary>
        internal ICity GetCitySource(IxteMexApiV7::IxteMex.Api.Data.Brd.ICity city)
        {
            var loggingOn = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var loggingId = loggingOn ? Guid.NewGuid().ToString() : string.Empty;

            if (loggingOn)
            {
                Log.Trace(
                    "Start method GetCitySource from plugin “{0}” with city=\"{1}\" ({2})".FormatWith(
                        plugin.Name,
                        city?.Id,
                        loggingId));
            }

            if (city == null)
                throw new ArgumentNullException(nameof(city));
            // The unprefixed ICity is the server-side interface. The V7 one is only named with the
            // alias prefix.
            var citySource = ServiceFactory.Instance.ServerEntities.TryGet<ICity>(city.Id);
            if (citySource == null)
            {
                throw new EntityNotFoundException(city.Id, typeof(IxteMexApiV7::IxteMex.Api.Data.Brd.ICity));
            }

            if (loggingOn)
            {
                Log.Trace("End method GetCitySource from plugin “{0}” with {1} ({2})".FormatWith(plugin.Name, citySource, loggingId));
            }

            return citySource;
        }
        /// <summary>
        /// Same ServerEntities lookup as GetCitySource, but a missing city is returned as null.
        /// </summary>
        internal ICity TryGetCitySource(IxteMexApiV7::IxteMex.Api.Data.Brd.ICity city)
        {
            var loggingOn = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var loggingId = loggingOn ? Guid.NewGuid().ToString() : string.Empty;

            if (loggingOn)
            {
                Log.Trace(
                    "Start method TryGetCitySource from plugin “{0}” with city=\"{1}\" ({2})".FormatWith(
                        plugin.Name,
                        city?.Id,
                        loggingId));
            }

            if (city == null)
                throw new ArgumentNullException(nameof(city));
            var citySource = ServiceFactory.Instance.ServerEntities.TryGet<ICity>(city.Id);

            if (loggingOn)
            {
                Log.Trace("End method TryGetCitySource from plugin “{0}” with {1} ({2})".FormatWith(plugin.Name, citySource, loggingId));
            }

            return citySource;
        }
        /// <summary>
        /// Streets are resolved to IStreetEntity through CommonEntities, the third store used in
        /// this class. The lookup is by the API street's Id.
        /// </summary>
        internal IStreetEntity GetStreetSource(IxteMexApiV7::IxteMex.Api.Data.Brd.IStreet street)
        {
            var loggingOn = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var loggingId = loggingOn ? Guid.NewGuid().ToString() : string.Empty;

            if (loggingOn)
            {
                Log.Trace(
                    "Start method GetStreetSource from plugin “{0}” with street=\"{1}\" ({2})".FormatWith(
                        plugin.Name,
                        street?.Id,
                        loggingId));
            }

            if (street == null)
                throw new ArgumentNullException(nameof(street));
            // CommonEntities, not ServerEntities, holds streets; TryGetStreetSource must keep
            // using the same store.
            var streetSource = ServiceFactory.Instance.CommonEntities.TryGet<IStreetEntity>(street.Id);
            if (streetSource == null)
            {
                throw new EntityNotFoundException(street.Id, typeof(IxteMexApiV7::IxteMex.Api.Data.Brd.IStreet));
            }

            if (loggingOn)
            {
                Log.Trace("End method GetStreetSource from plugin “{0}” with {1} ({2})".FormatWith(plugin.Name, streetSource, loggingId));
            }

            return streetSource;
        }
        /// <summary>
        /// Tolerant counterpart of GetStreetSource. It runs the identical CommonEntities lookup and
        /// lets null through.
        /// </summary>
        internal IStreetEntity TryGetStreetSource(IxteMexApiV7::IxteMex.Api.Data.Brd.IStreet street)
        {
            var loggingOn = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var loggingId = loggingOn ? Guid.NewGuid().ToString() : string.Empty;

            if (loggingOn)
            {
                Log.Trace(
                    "Start method TryGetStreetSource from plugin “{0}” with street=\"{1}\" ({2})".FormatWith(
                        plugin.Name,
                        street?.Id,
                        loggingId));
            }

            if (street == null)
                throw new ArgumentNullException(nameof(street));
            var streetSource = ServiceFactory.Instance.CommonEntities.TryGet<IStreetEntity>(street.Id);

            if (loggingOn)
            {
                Log.Trace("End method TryGetStreetSource from plugin “{0}” with {1} ({2})".FormatWith(plugin.Name, streetSource, loggingId));
            }

            return streetSource;
        }
        /// <summary>
        /// A plugin's client maps to a server-side ICustomerEntity, so the names differ between the
        /// two sides. The lookup is by Id in CommonEntities, and an unknown Id throws.
        /// </summary>
        internal ICustomerEntity GetClientSource(IxteMexApiV7::IxteMex.Api.Data.Brd.IClient client)
        {
            var loggingOn = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var loggingId = loggingOn ? Guid.NewGuid().ToString() : string.Empty;

            if (loggingOn)
            {
                Log.Trace(
                    "Start method GetClientSource from plugin “{0}” with client=\"{1}\" ({2})".FormatWith(
                        plugin.Name,
                        client?.Id,
                        loggingId));
            }

            if (client == null)
                throw new ArgumentNullException(nameof(client));
            // The client's Id is used as a customer Id in CommonEntities; no other key is
            // involved.
            var clientSource = ServiceFactory.Instance.CommonEntities.TryGet<ICustomerEntity>(client.Id);
            if (clientSource == null)
            {
                // The error reports IClient, the type the plugin knows, not ICustomerEntity.
                throw new EntityNotFoundException(client.Id, typeof(IxteMexApiV7::IxteMex.Api.Data.Brd.IClient));
            }

            if (loggingOn)
            {
                Log.Trace("End method GetClientSource from plugin “{0}” with {1} ({2})".FormatWith(plugin.Name, clientSource, loggingId));
            }

            return clientSource;
        }
        /// <summary>
        /// Same CommonEntities customer lookup as GetClientSource, returning null for an unknown
        /// client.
        /// </summary>
        internal ICustomerEntity TryGetClientSource(IxteMexApiV7::IxteMex.Api.Data.Brd.IClient client)
        {
            var loggingOn = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var loggingId = loggingOn ? Guid.NewGuid().ToString() : string.Empty;

            if (loggingOn)
            {
                Log.Trace(
                    "Start method TryGetClientSource from plugin “{0}” with client=\"{1}\" ({2})".FormatWith(
                        plugin.Name,
                        client?.Id,
                        loggingId));
            }

            if (client == null)
                throw new ArgumentNullException(nameof(client));
            var clientSource = ServiceFactory.Instance.CommonEntities.TryGet<ICustomerEntity>(client.Id);

            if (loggingOn)
            {
                Log.Trace("End method TryGetClientSource from plugin “{0}” with {1} ({2})".FormatWith(plugin.Name, clientSource, loggingId));
            }

            return clientSource;
        }
        /// <summary>
        /// The doubled "SourceSource" name follows the pattern used throughout: the entity type
        /// name, MarketingSource, plus the Source suffix. The lookup is in ServerEntities.
        /// </summary>
        internal IMarketingSource GetMarketingSourceSource(IxteMexApiV7::IxteMex.Api.Data.Brd.IMarketingSource marketingSource)
        {
            var loggingOn = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var loggingId = loggingOn ? Guid.NewGuid().ToString() : string.Empty;

            if (loggingOn)
            {
                Log.Trace(
                    "Start method GetMarketingSourceSource from plugin “{0}” with marketingSource=\"{1}\" ({2})".FormatWith(
                        plugin.Name,
                        marketingSource?.Id,
                        loggingId));
            }

            if (marketingSource == null)
                throw new ArgumentNullException(nameof(marketingSource));
            // The result is the server-side IMarketingSource; the parameter is the V7 interface of
            // the same name.
            var marketingSourceSource = ServiceFactory.Instance.ServerEntities.TryGet<IMarketingSource>(marketingSource.Id);
            if (marketingSourceSource == null)
            {
                throw new EntityNotFoundException(marketingSource.Id, typeof(IxteMexApiV7::IxteMex.Api.Data.Brd.IMarketingSource));
            }

            if (loggingOn)
            {
                Log.Trace("End method GetMarketingSourceSource from plugin “{0}” with {1} ({2})".FormatWith(plugin.Name, marketingSourceSource, loggingId));
            }

            return marketingSourceSource;
        }
        /// <summary>
        /// Tolerant counterpart of GetMarketingSourceSource, using the same ServerEntities lookup.
        /// </summary>
        internal IMarketingSource TryGetMarketingSourceSource(IxteMexApiV7::IxteMex.Api.Data.Brd.IMarketingSource marketingSource)
        {
            var loggingOn = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var loggingId = loggingOn ? Guid.NewGuid().ToString() : string.Empty;

            if (loggingOn)
            {
                Log.Trace(
                    "Start method TryGetMarketingSourceSource from plugin “{0}” with marketingSource=\"{1}\" ({2})".FormatWith(
                        plugin.Name,
                        marketingSource?.Id,
                        loggingId));
            }

            if (marketingSource == null)
                throw new ArgumentNullException(nameof(marketingSource));
            var marketingSourceSource = ServiceFactory.Instance.ServerEntities.TryGet<IMarketingSource>(marketingSource.Id);

            if (loggingOn)
            {
                Log.Trace("End method TryGetMarketingSourceSource from plugin “{0}” with {1} ({2})".FormatWith(plugin.Name, marketingSourceSource, loggingId));
            }

            return marketingSourceSource;
        }
        /// <summary>
        /// The server-side ISurveyItem is spelled out by its full namespace in the return type and
        /// the lookup, so it is kept apart from the V7 ISurveyItem parameter.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.Survey.ISurveyItem GetSurveyItemSource(IxteMexApiV7::IxteMex.Api.Data.Brd.ISurveyItem surveyItem)
        {
            var loggingOn = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var loggingId = loggingOn ? Guid.NewGuid().ToString() : string.Empty;

            if (loggingOn)
            {
                Log.Trace(
                    "Start method GetSurveyItemSource from plugin “{0}” with surveyItem=\"{1}\" ({2})".FormatWith(
                        plugin.Name,
                        surveyItem?.Id,
                        loggingId));
            }

            if (surveyItem == null)
                throw new ArgumentNullException(nameof(surveyItem));
            // Survey items are looked up in ServerEntities; the fully qualified generic argument
            // selects the server interface.
            var surveyItemSource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.Survey.ISurveyItem>(surveyItem.Id);
            if (surveyItemSource == null)
            {
                throw new EntityNotFoundException(surveyItem.Id, typeof(IxteMexApiV7::IxteMex.Api.Data.Brd.ISurveyItem));
            }

            if (loggingOn)
            {
                Log.Trace("End method GetSurveyItemSource from plugin “{0}” with {1} ({2})".FormatWith(plugin.Name, surveyItemSource, loggingId));
            }

            return surveyItemSource;
        }
        /// <summary>
        /// Same lookup as GetSurveyItemSource; an unknown survey item comes back as null instead of
        /// throwing.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.Survey.ISurveyItem TryGetSurveyItemSource(IxteMexApiV7::IxteMex.Api.Data.Brd.ISurveyItem surveyItem)
        {
            var loggingOn = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var loggingId = loggingOn ? Guid.NewGuid().ToString() : string.Empty;

            if (loggingOn)
            {
                Log.Trace(
                    "Start method TryGetSurveyItemSource from plugin “{0}” with surveyItem=\"{1}\" ({2})".FormatWith(
                        plugin.Name,
                        surveyItem?.Id,
                        loggingId));
            }

            if (surveyItem == null)
                throw new ArgumentNullException(nameof(surveyItem));
            var surveyItemSource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.Survey.ISurveyItem>(surveyItem.Id);

            if (loggingOn)
            {
                Log.Trace("End method TryGetSurveyItemSource from plugin “{0}” with {1} ({2})".FormatWith(plugin.Name, surveyItemSource, loggingId));
            }

            return surveyItemSource;
        }
        /// <summary>
        /// Resolves a payment type from the V7 Payments namespace, not Brd, to the server-side
        /// IPaymentType in ServerEntities, and throws when the Id is unknown.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IPaymentType GetPaymentTypeSource(IxteMexApiV7::IxteMex.Api.Data.Payments.IPaymentType paymentType)
        {
            var loggingOn = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var loggingId = loggingOn ? Guid.NewGuid().ToString() : string.Empty;

            if (loggingOn)
            {
                Log.Trace(
                    "Start method GetPaymentTypeSource from plugin “{0}” with paymentType=\"{1}\" ({2})".FormatWith(
                        plugin.Name,
                        paymentType?.Id,
                        loggingId));
            }

            if (paymentType == null)
                throw new ArgumentNullException(nameof(paymentType));
            // The full name Brarovo.CashServer.Services.Data.IPaymentType is used even though that
            // namespace is imported, so the lookup type cannot be confused with the V7
            // IPaymentType.
            var paymentTypeSource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPaymentType>(paymentType.Id);
            if (paymentTypeSource == null)
            {
                // As in the other Get methods, the exception carries the Id and the plugin-facing
                // interface type.
                throw new EntityNotFoundException(paymentType.Id, typeof(IxteMexApiV7::IxteMex.Api.Data.Payments.IPaymentType));
            }

            if (loggingOn)
            {
                Log.Trace("End method GetPaymentTypeSource from plugin “{0}” with {1} ({2})".FormatWith(plugin.Name, paymentTypeSource, loggingId));
            }

            // Never null here; the check above has already thrown for a missing payment type.
            return paymentTypeSource;
        }
    }
}
