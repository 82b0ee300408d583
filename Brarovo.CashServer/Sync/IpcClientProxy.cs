/*
 * Makes any interface T callable over IPC: each call on the proxy is sent as a request and its
 * reply is returned. Decorate builds the proxy and attaches the client, and DispatchProxy routes
 * every method into Invoke. Invoke builds the request, waits for the reply, and maps failures to
 * fault, timeout or communication exceptions.
 */
using System;
using System.Reflection;
using System.ServiceModel;

using IpcServiceFramework.Client;
using IpcServiceFramework.Data.Dto;
using IpcServiceFramework.Data.Exceptions;

using Brarovo.CashServer.Helpers;
using Brarovo.Framework.Exceptions;

namespace Brarovo.CashServer.Sync
{
    public class IpcClientProxy<T> : DispatchProxy where T : class
    {
        private const int DefaultTimeoutMs = 10000;

        private IIpcClient IpcClient { get; set; }

        public static T Decorate(IIpcClient client)
        {
            // DispatchProxy.Create returns the generated T type, so it is cast back to the proxy
            // class to set the client before the caller gets it.
            var proxy = Create<T, IpcClientProxy<T>>() as IpcClientProxy<T>;
            proxy.IpcClient = client;
            return proxy as T;
        }

        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            try
            {
                using (IpcClient)
                {
                    var request = targetMethod.ToIpcRequest(typeof(T).Name, args);

                    // This blocks the calling thread until the reply arrives or 10000 ms pass,
                    // because Invoke must return synchronously.
                    return IpcClient.InvokeImmediateAsync<T, object>(request, DefaultTimeoutMs).GetAwaiter().GetResult();
                }
            }
            catch (TargetInvocationException ex)
            {
                throw TranslateException(ex.InnerException);
            }
            catch (AggregateException ex)
            {
                // Only a single flattened inner exception is translated; with several, the
                // original aggregate is rethrown unchanged.
                var exs = ex.Flatten();
                if (exs.InnerExceptions.Count == 1)
                {
                    throw TranslateException(exs.InnerException);
                }

                throw;
            }
            catch (FaultException)
            {
                throw;
            }
            catch (IpcFaultException faultException)
            {
                throw faultException.AsFaultException();
            }
            catch (TimeoutException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw TranslateException(ex);
            }
        }

        private Exception TranslateException(Exception exc)
        {
            if (exc is null)
                return new IpcCommunicationException("Unknown error occurred");

            // Fault and timeout exceptions pass through as they are; anything unrecognised is
            // wrapped in IpcCommunicationException, keeping the original as its inner exception.
            // Cases match from top to bottom.
            switch (exc)
            {
                case FaultException faultException:
                    return faultException;
                case IpcFaultException faultException:
                    return faultException.AsFaultException();
                case TimeoutException timeoutException:
                    return timeoutException;
                case IpcEndpointUnavailableException endpointUnavailableException:
                    return new BrarovoEndpointNotFoundException(exc.Message, exc);
                case IpcCommunicationException communicationException:
                    return new BrarovoCommunicationException(exc.Message, exc);
                default:
                    return new IpcCommunicationException(exc.Message, exc);
            }
        }
    }
}
