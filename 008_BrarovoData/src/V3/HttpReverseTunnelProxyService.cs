/*
 * Client-side proxy for the two remote methods "reportHttpResponse" and "waitHttpRequest" of
 * "HttpReverseTunnelProxyService", each offered in three calling styles. The constructor builds
 * one RemoteMethodCaller per remote method and registers each argument's name and type on it.
 * Every public overload then forwards its values to that caller. The CreateCall style returns an
 * IServiceMethodCall<T>, the CallAsync style reports through an error handler and a result
 * handler, and the Call style returns a Task<T>.
 */
using System;
using System.Reactive.Disposables;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Brarovo.Framework.Common.DependencyInjection;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Common.Events;

namespace Brarovo.Data.V3
{
    internal class HttpReverseTunnelProxyService : IHttpReverseTunnelProxyService
    {
        /// <summary>
        /// Each AddArg here fixes the position of that argument, and every overload below sends its
        /// values in the same order. A new parameter therefore needs a new AddArg and a matching
        /// slot in each Object[] built from this caller.
        /// </summary>
        internal HttpReverseTunnelProxyService()
        {
            reportHttpResponseCaller = new RemoteMethodCaller ( "HttpReverseTunnelProxyService", "reportHttpResponse" ) ;
            reportHttpResponseCaller.AddArg ( "httpResponse", typeof ( ProxiedResponseDto ) ) ;

            waitHttpRequestCaller = new RemoteMethodCaller ( "HttpReverseTunnelProxyService", "waitHttpRequest" ) ;
            waitHttpRequestCaller.AddArg ( "timeoutMillis", typeof ( int ) ) ;
        }


        public IServiceMethodCall<Object> ReportHttpResponse ( ProxiedResponseDto httpResponse )
        {
            return reportHttpResponseCaller.CreateCall<Object>( httpResponse );
        }


        public IServiceMethodCall<ProxiedRequestDto> WaitHttpRequest ( int timeoutMillis )
        {
            return waitHttpRequestCaller.CreateCall<ProxiedRequestDto>( timeoutMillis );
        }


        public void ReportHttpResponse ( ProxiedResponseDto httpResponse, AsyncErrorHandler errorHandler, Action resultHandler )
        {
            reportHttpResponseCaller.CallAsync ( new Object[] { httpResponse }, resultHandler, errorHandler, null );
        }


        public void WaitHttpRequest ( int timeoutMillis, AsyncErrorHandler errorHandler, Action<ProxiedRequestDto> resultHandler )
        {
            waitHttpRequestCaller.CallAsync<ProxiedRequestDto> ( new Object[] { timeoutMillis }, resultHandler, errorHandler, null );
        }


        public Task<Object> ReportHttpResponse ( ProxiedResponseDto httpResponse, Object asyncState, TimeSpan? requestTimeout = null )
        {
            return reportHttpResponseCaller.Call<Object> ( new Object[] { httpResponse }, asyncState, requestTimeout );
        }


        /// <summary>
        /// timeoutMillis is sent to the remote method as an argument, while requestTimeout is
        /// passed to Call separately. requestTimeout defaults to null and is forwarded as given, so
        /// the two timeouts are independent values.
        /// </summary>
        public Task<ProxiedRequestDto> WaitHttpRequest ( int timeoutMillis, Object asyncState, TimeSpan? requestTimeout = null )
        {
            return waitHttpRequestCaller.Call<ProxiedRequestDto> ( new Object[] { timeoutMillis }, asyncState, requestTimeout );
        }


        private readonly RemoteMethodCaller reportHttpResponseCaller;
        private readonly RemoteMethodCaller waitHttpRequestCaller;
    }
}
