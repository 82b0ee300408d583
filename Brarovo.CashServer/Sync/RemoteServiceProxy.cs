using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using log4net;
using Microsoft.Extensions.Hosting;
using Brarovo.CashServer.Helpers;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.Framework.Common;
using Brarovo.Framework.Exceptions;

namespace Brarovo.CashServer.Sync
{
    /// <summary>
    /// What in-process callers get for a redirected service: the contract's operations
    /// (OperationContract members) run on the main cash, locally there and through the service
    /// caller on any other terminal; the in-process members always run on the local instance.
    /// A main cash that can't be reached is a <see cref="FrontConnectionException"/>.
    /// With wrapFaultExceptions, a service fault reaches the caller as OperationFaultException,
    /// otherwise as the FaultException the service threw.
    /// </summary>
    public class RemoteServiceProxy<T> : DispatchProxy where T : class
    {
        private static readonly ILog Log = LogFactory.Instance.GetLogger<RemoteServiceProxy<T>>();

        private IMainCashService mainCashService;
        private INetworkingService networkingService;
        private IServiceCaller serviceCaller;
        private CancellationToken applicationStopping;
        private bool wrapFaultExceptions;
        private T service;

        public static T Decorate(IMainCashService mainCashService, INetworkingService networkingService,
            IConfigService configService, IServiceCaller serviceCaller, IServiceLocator serviceLocator,
            IHostApplicationLifetime hostApplicationLifetime, bool wrapFaultExceptions, T service)
        {
            var proxy = Create<T, RemoteServiceProxy<T>>() as RemoteServiceProxy<T>;
            proxy.mainCashService = mainCashService;
            proxy.networkingService = networkingService;
            proxy.serviceCaller = serviceCaller;
            proxy.applicationStopping = hostApplicationLifetime.ApplicationStopping;
            proxy.wrapFaultExceptions = wrapFaultExceptions;
            proxy.service = service;
            return proxy as T;
        }

        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            if (mainCashService.IsMainCash || targetMethod.GetCustomAttribute<OperationContractAttribute>() == null)
            {
                try
                {
                    return targetMethod.Invoke(service, args);
                }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    throw TranslateFault(e.InnerException).PrepareForRethrow();
                }
            }

            var mainCashAgent = mainCashService.MainCashAgent;
            if (mainCashAgent == null)
                throw new FrontConnectionException($"{typeof(T).Name}.{targetMethod.Name}: no main cash is known.");
            var address = networkingService.GetAgentAddress(mainCashAgent);
            if (address == null)
                throw new FrontConnectionException($"{typeof(T).Name}.{targetMethod.Name}: the main cash address is unknown.");

            var parameter = Expression.Parameter(typeof(T), "service");
            var call = Expression.Call(parameter, targetMethod,
                targetMethod.GetParameters().Select((p, i) => (Expression)Expression.Constant(args[i], p.ParameterType)));
            try
            {
                if (targetMethod.ReturnType == typeof(void))
                {
                    serviceCaller.CallRemoteService(address, Expression.Lambda<Action<T>>(call, parameter), applicationStopping)
                        .GetAwaiter().GetResult();
                    return null;
                }
                return serviceCaller.CallRemoteService(address,
                        Expression.Lambda<Func<T, object>>(Expression.Convert(call, typeof(object)), parameter), applicationStopping)
                    .GetAwaiter().GetResult();
            }
            catch (OperationFaultException e)
            {
                if (wrapFaultExceptions)
                    throw;
                throw e.AsFaultException();
            }
            catch (Exception e) when (e is BrarovoCommunicationException || e is TimeoutException)
            {
                Log.Warn($"{typeof(T).Name}.{targetMethod.Name} failed on the main cash at {address}", e);
                if (e is BrarovoEndpointNotFoundException)
                    networkingService.InvalidateAgentAddress(mainCashAgent, address);
                throw new FrontConnectionException(e);
            }
        }

        private Exception TranslateFault(Exception exception)
        {
            return wrapFaultExceptions && exception is FaultException fault ? fault.AsOperationFaultException() : exception;
        }
    }
}
