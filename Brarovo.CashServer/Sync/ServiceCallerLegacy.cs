/*
 * Calls operations on remote WCF services over net.tcp and manages the channel factories those
 * calls use. CallRemoteService compiles the caller's expression and passes it to
 * CallRemoteServiceInternal. That method, on a thread-pool thread, gets a channel from
 * CreateChannel, opens it, invokes the delegate, then closes or aborts the channel, turning WCF
 * communication errors into the framework's own exceptions. CreateChannel keeps one opened factory
 * per contract type in a cache guarded by a lock. Dispose also runs when the host application
 * stops; it aborts the cached factories and makes later CreateChannel calls fail.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reactive;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Brarovo.CashServer.Helpers;
using IxteMex.Api.Exceptions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Exceptions;

namespace Brarovo.CashServer.Sync;

public class ServiceCallerLegacy: Services.IServiceCaller
{
    private readonly ILogger<ServiceCallerLegacy> logger;
    /// <summary>
    /// The path segment is "v" plus the entry assembly's version, and ServiceHoster also hosts on
    /// BaseAddress, so a caller only reaches hosts listening under the same version path.
    /// </summary>
    private static readonly string BaseAddressVersion =
        string.Format("v{0}", AssemblyHelper.GetAssemblyVersion(Assembly.GetEntryAssembly()));
    internal static readonly Uri BaseAddress =
        new UriBuilder("net.tcp", "localhost", 8506, BaseAddressVersion).Uri;

    public ServiceCallerLegacy(ILogger<ServiceCallerLegacy> logger, IHostApplicationLifetime hostApplicationLifetime)
    {
        this.logger = logger;
        
        // Aborts the cached factories once the host starts shutting down; the token passed as
        // callback state is not used.
        hostApplicationLifetime.ApplicationStopping.Register(_ =>
        {
            Dispose();
        }, hostApplicationLifetime.ApplicationStopping);
    }

    /// <summary>
    /// Создаёт канал для взаимодействия с фронтом.
    /// </summary>
    /// <typeparam name="TServiceContract">Связываемый контракт.</typeparam>
    /// <param name="serverAddress">IP-адрес сервера, на котором работает фронт.</param>
    /// <returns></returns>
    /// <exception cref="ArgumentNullException">Если передан пустой адрес.</exception>
    public TServiceContract CreateChannel<TServiceContract>(string serverAddress) where TServiceContract : class
    {
        if (serverAddress == null)
            throw new ArgumentNullException(nameof(serverAddress));

        if (disposed)
            throw new BrarovoCommunicationException("Service caller disposing");

        // Lookup and insertion happen under one lock, so two threads asking for a new contract
        // type don't each create and open a factory.
        lock (ChannelFactoriesCacheGate)
        {
            var channelFactory = GetChannelFactory<TServiceContract>();
            return channelFactory.CreateChannel(CreateEndpointAddress(serverAddress, channelFactory.Endpoint.Address));
        }
    }

    /// <summary>
    /// Callers must hold ChannelFactoriesCacheGate. A new factory is built from the client endpoint
    /// configuration named after the contract type's simple name, so IFoo uses the endpoint "IFoo".
    /// </summary>
    private ChannelFactory<TServiceContract> GetChannelFactory<TServiceContract>() where TServiceContract : class
    {
        if (ChannelFactoriesCache.TryGetValue(typeof (TServiceContract), out var existingFactory))
            return (ChannelFactory<TServiceContract>) existingFactory;

        var channelFactory = new ChannelFactory<TServiceContract>(typeof (TServiceContract).Name);
        channelFactory.Open();
        ChannelFactoriesCache.Add(typeof (TServiceContract), channelFactory);
        return channelFactory;
    }

    private EndpointAddress CreateEndpointAddress(string endpointHost, EndpointAddress defaultAddress)
    {
        var uriBuilder = new UriBuilder(BaseAddress)
            {
                Host = endpointHost, 
                Path = BaseAddress.AbsolutePath + defaultAddress.Uri.AbsolutePath
            };
        return new EndpointAddress(uriBuilder.Uri, defaultAddress.Identity, defaultAddress.Headers,
            defaultAddress.GetReaderAtMetadata(), defaultAddress.GetReaderAtExtensions());
    }

    /// <summary>
    /// Выполняет вызов метода удаленного сервиса и возвращает результат.
    /// </summary>
    /// <param name="serverAddress">Адрес сервера.</param>
    /// <param name="serviceExpression">Выражение вызываемого метода.</param>
    /// <param name="cancellationToken">Токен для отмены вызова метода.</param>
    /// <typeparam name="TService">Тип вызываемого сервиса.</typeparam>
    /// <typeparam name="TResult">Тип результата, который возвращает метод.</typeparam>
    /// <returns></returns>
    public async Task<TResult> CallRemoteService<TService, TResult>(
        string serverAddress,
        Expression<Func<TService, TResult>> serviceExpression,
        CancellationToken cancellationToken = default)
        where TService : class
    {
        if (serverAddress == null)
            throw new ArgumentNullException(nameof(serverAddress));

        if (serviceExpression == null)
            throw new ArgumentNullException(nameof(serviceExpression));

        var serviceMethod = serviceExpression.Compile();


        var result = await CallRemoteServiceInternal(serverAddress, serviceMethod, cancellationToken);

        return result;
    }

    /// <summary>
    /// Выполняет вызов метода удаленного сервиса и возвращает результат.
    /// </summary>
    /// <param name="serverAddress">Адрес сервера.</param>
    /// <param name="serviceExpression">Выражение вызываемого метода.</param>
    /// <param name="cancellationToken">Токен для отмены вызова метода.</param>
    /// <typeparam name="TService">Тип вызываемого сервиса.</typeparam>
    /// <returns></returns>
    public async Task CallRemoteService<TService>(
        string serverAddress, 
        Expression<Action<TService>> serviceExpression,
        CancellationToken cancellationToken = default)
        where TService : class
    {
        if (serverAddress == null)
            throw new ArgumentNullException(nameof(serverAddress));

        if (serviceExpression == null)
            throw new ArgumentNullException(nameof(serviceExpression));

        var serviceMethod = serviceExpression.Compile();

        // Wrapping the action to return Unit.Default lets the void overload share the
        // result-returning open, invoke and close path.
        await CallRemoteServiceInternal(serverAddress,
            (TService service) =>
            {
                serviceMethod(service);
                return Unit.Default;
            }, cancellationToken);
    }

    private Task<TResult> CallRemoteServiceInternal<TService, TResult>(string serverAddress,
        Func<TService, TResult> serviceMethod, CancellationToken cancellationToken) where TService : class
    {
        if (serverAddress == null)
            throw new ArgumentNullException(nameof(serverAddress));

        if (serviceMethod == null)
            throw new ArgumentNullException(nameof(serviceMethod));

        cancellationToken.ThrowIfCancellationRequested();

        return Task.Run(() =>
        {
            cancellationToken.ThrowIfCancellationRequested();

            var serviceContract = CreateChannel<TService>(serverAddress);
            var channel = (IChannel) serviceContract;
            // Cancelling aborts the channel, so a blocked Open or service call fails instead of
            // waiting for its timeout.
            using (cancellationToken.Register(() => { channel.Abort(); }))
            {
                try
                {
                    // EndpointNotFoundException derives from CommunicationException, so its catch
                    // must come first to map it to BrarovoEndpointNotFoundException. A channel
                    // that failed to open is aborted, not closed.
                    channel.Open();
                }
                catch (EndpointNotFoundException e)
                {
                    channel.Abort();
                    throw new BrarovoEndpointNotFoundException(e.Message, e);
                }
                catch (CommunicationException e)
                {
                    channel.Abort();
                    throw new BrarovoCommunicationException(e.Message, e);
                }
                catch (TimeoutException)
                {
                    channel.Abort();
                    throw;
                }

                // If cancellation came during Open, the registration has already aborted the
                // channel, and throwing here skips the call.
                cancellationToken.ThrowIfCancellationRequested();

                TResult result;
                try
                {
                    // FaultException also derives from CommunicationException and is caught first.
                    // A fault is a reply from the service, so the channel is still closed normally
                    // before the fault is converted. Other failures abort the channel.
                    result = serviceMethod.Invoke(serviceContract);
                }
                catch (FaultException e)
                {
                    CloseChannel(channel);
                    throw e.AsOperationFaultException();
                }
                catch (CommunicationException e)
                {
                    channel.Abort();
                    throw new BrarovoCommunicationException(e.Message, e);
                }
                catch (Exception)
                {
                    channel.Abort();
                    throw;
                }

                CloseChannel(channel);
                return result;
            }
        }, cancellationToken);
    }

    /// <summary>
    /// Falls back to Abort when closing fails with a communication or timeout error, so those
    /// errors never reach the caller.
    /// </summary>
    private void CloseChannel(IChannel channel)
    {
        try
        {
            channel.Close();
        }
        catch (CommunicationException)
        {
            channel.Abort();
        }
        catch (TimeoutException)
        {
            channel.Abort();
        }
    }

            /// <summary>
            /// Guards ChannelFactoriesCache, which holds factories as IChannelFactory that
            /// GetChannelFactory casts back to the contract's type.
            /// </summary>
            private readonly object ChannelFactoriesCacheGate = new object();
            private readonly Dictionary<Type, IChannelFactory> ChannelFactoriesCache = new Dictionary<Type, IChannelFactory>();

            private bool disposed;

    /// <summary>
    /// Later calls return at once. Each factory is aborted, not closed, and its exception is logged
    /// and swallowed so the rest are still aborted.
    /// </summary>
    public void Dispose()
    {
        if (disposed)
            return;
        disposed = true;

        foreach (var pair in ChannelFactoriesCache)
        {
            logger.LogDebug("Closing factory {0}", pair.Key);
            try
            {
                pair.Value.Abort();
            }
            catch (Exception e)
            {
                logger.LogWarning(e, "Got exeption while closing factory: {0}", e.Message);
            }
        }
    }
}
