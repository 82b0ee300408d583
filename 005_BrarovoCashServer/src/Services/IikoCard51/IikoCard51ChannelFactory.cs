/*
 * Builds and caches opened WCF channel factories for the POS service contracts, one per pair of
 * contract interface and POS server address, and hands out new opened channels from them. Each
 * factory is created from a named client endpoint in the config file, with its address host and
 * port replaced by the address from the iikoCard config or, if that is empty, the address passed
 * by the caller. The constructor warms the cache for three contracts, GetNewServiceChannel reuses
 * or creates a factory for each call, and Dispose closes every cached factory that is still open.
 */
using System;
using System.Linq;
using System.Collections.Concurrent;
using System.Net;
using System.ServiceModel;
using Quarimex.Pos.Contracts;
using JetBrains.Annotations;
using log4net;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.IikoCard51
{
    /// <summary>
    /// Создает каналы к веб-сервису iikoCard 
    /// </summary>
    public sealed class IikoCard51ChannelFactory : IDisposable
    {
        [NotNull]
        private static readonly ILog Log = LogFactory.Instance.GetLogger<IikoCard51ChannelFactory>();

        /// <summary>
        /// Keyed by contract type plus POS address, so the same contract pointed at two addresses
        /// gets two factories; values are stored as the non-generic base type and cast back by the
        /// caller.
        /// </summary>
        [NotNull]
        private readonly ConcurrentDictionary<Pair<Type, string>, ChannelFactory> channelFactories = new ConcurrentDictionary<Pair<Type, string>, ChannelFactory>();

        #region Constructor

        public IikoCard51ChannelFactory([CanBeNull] string posServerAddress)
        {
            // With no usable address nothing is preloaded; factories are then created lazily on
            // the first GetNewServiceChannel call.
            if (posServerAddress.IsNullOrWhiteSpace())
            {
                return;
            }

            GetChannelFactory<IQuarimexService>(posServerAddress);
            GetChannelFactory<IQuarimexGuestsService>(posServerAddress);
            GetChannelFactory<IQuarimexPosConfigurationService>(posServerAddress);
        }

        #endregion

        #region Methods

        [NotNull]
        private ChannelFactory<T> GetChannelFactory<T>([CanBeNull] string posServerAddress)
        {
            // A null address is a valid key part; the factory for it keeps the config address
            // unless the iikoCard config supplies one.
            var factoryKey = new Pair<Type, string>(typeof(T), posServerAddress);
            var channelFactory = channelFactories.GetOrAdd(
                factoryKey,
                type =>
                {
                    // The endpoint name comes from the interface name minus its first character,
                    // e.g. IQuarimexService gives "QuarimexServiceEndpoint"; it must match a client
                    // endpoint in the config file.
                    var nameEndpoint = type.First.Name.Substring(1) + "Endpoint";
                    var newChannelFactory = new ChannelFactory<T>(nameEndpoint);

                    // Переопределяем адрес.
                    var oldEndpointAddress = newChannelFactory.Endpoint.Address;
                    var oldUri = oldEndpointAddress.Uri;
                    var newUri = GetPosServerAddress(oldUri, type.Second);

                    // Only the URI changes; identity, headers and the metadata and extension
                    // readers of the configured address are carried over.
                    newChannelFactory.Endpoint.Address = new EndpointAddress(
                        newUri,
                        oldEndpointAddress.Identity,
                        oldEndpointAddress.Headers,
                        oldEndpointAddress.GetReaderAtMetadata(),
                        oldEndpointAddress.GetReaderAtExtensions());

                    // The factory is opened before it is stored, which is why Dispose can limit
                    // itself to factories in the Opened state.
                    newChannelFactory.Open();
                    return newChannelFactory;
                });
            // Safe because the key contains typeof(T), so the stored factory was built as
            // ChannelFactory<T>.
            return (ChannelFactory<T>)channelFactory;
        }

        private void CloseChannelFactorySafe([NotNull] ChannelFactory factory)
        {
            if (factory == null)
                throw new ArgumentNullException("factory");
            // Factories that are faulted, closing or already closed are skipped.
            if (factory.State != CommunicationState.Opened)
            {
                return;
            }

            try
            {
                factory.Close();
            }
            catch (CommunicationObjectFaultedException exc)
            {
                // A faulted factory cannot be closed; the failure is only logged at info level so
                // Dispose carries on with the remaining factories.
                Log.InfoFormat("Channel factory in fault state: {0}", exc.Message);
            }
        }

        public void Dispose()
        {
            // Factories stay in the dictionary after closing.
            channelFactories.Values.ForEach(CloseChannelFactorySafe);
        }

        /// <summary>
        /// The returned channel is opened and belongs to the caller, who must close or abort it.
        /// </summary>
        public T GetNewServiceChannel<T>([CanBeNull] string posServerAddress)
        {
            return GetNewServiceChannel(GetChannelFactory<T>(posServerAddress));
        }

        private static TChannel GetNewServiceChannel<TChannel>([NotNull] ChannelFactory<TChannel> channelFactory)
        {
            // The operation timeout is read from the iikoCard config for every new channel, so a
            // config change affects later channels only.
            var channel = channelFactory.CreateChannel();
            ((IClientChannel)channel).OperationTimeout = ServiceFactory.Instance.IikoCard51Config.OperationTimeout;
            try
            {
                ((IClientChannel)channel).Open();
            }
            catch (CommunicationException)
            {
                ((IClientChannel)channel).Abort();
                throw;
            }
            catch (TimeoutException)
            {
                ((IClientChannel)channel).Abort();
                throw;
            }
            return channel;
        }

        [NotNull]
        public static Uri GetPosServerAddress([NotNull] Uri uriFromConfig, [CanBeNull] string addressFromSettings)
        {
            if (uriFromConfig == null)
            {
                throw new ArgumentNullException(nameof(uriFromConfig));
            }

            // The address from the iikoCard config wins over the one from settings whenever it is
            // not blank.
            var addressFromConfig = ServiceFactory.Instance.IikoCard51Config.PosServerAddress;

            var destinationAddress = !addressFromConfig.IsNullOrWhiteSpace()
                                         ? addressFromConfig
                                         : addressFromSettings;

            if (destinationAddress.IsNullOrWhiteSpace())
            {
                return uriFromConfig;
            }

            // Scheme, path and query always come from the configured URI, and its port is kept
            // unless the destination is an absolute URL with a non-default port.
            var newPort = uriFromConfig.Port;

            string host;
            IPAddress ip;
            if (IPAddress.TryParse(destinationAddress, out ip))
            {
                host = ip.ToString();
            }
            else
            {
                var url = new Uri(destinationAddress, UriKind.RelativeOrAbsolute);
                if (url.IsAbsoluteUri)
                {
                    if (url.HostNameType == UriHostNameType.Unknown)
                    {
                        Log.ErrorFormat("Invalid POS address '{0}'.", destinationAddress);
                        return uriFromConfig;
                    }
                    if (!url.IsDefaultPort)
                    {
                        newPort = url.Port;
                    }
                    host = url.Host;
                }
                else
                {
                    // A bare host name such as poshost keeps the configured port; an invalid one
                    // is logged and the configured URI is used unchanged.
                    if (Uri.CheckHostName(destinationAddress) == UriHostNameType.Unknown)
                    {
                        Log.ErrorFormat("Invalid POS address '{0}'.", destinationAddress);
                        return uriFromConfig;
                    }
                    host = destinationAddress;
                }
            }
            var uriBuilder = new UriBuilder(uriFromConfig.Scheme, host, newPort, uriFromConfig.PathAndQuery);
            return uriBuilder.Uri;
        }

        #endregion
    }
}
