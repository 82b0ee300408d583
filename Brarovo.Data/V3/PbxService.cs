/*
 * Client-side proxy for five remote methods of "PbxService" whose names differ only by the call
 * event: Accepted, HungUp, Incoming, Outcoming and Rejected. All five take the same four
 * arguments: a call id, two account strings and a PbxRmsClient value. The constructor builds one
 * RemoteMethodCaller per method with identical AddArg lists. Each method is exposed as a
 * CreateCall overload, a callback overload and a Task overload, and all three forward the same
 * four values. None declares a specific result, so results are typed Object or signalled through a
 * plain Action.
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
    internal class PbxService : IPbxService
    {
        /// <summary>
        /// All five callers register callId, accountRms, accountClient and rmsSoftware in that
        /// order, and every overload below builds its array in the same order. Changing one event's
        /// arguments means editing its AddArg list and all three of its overloads together.
        /// </summary>
        internal PbxService()
        {
            firePbxCallAcceptedCaller = new RemoteMethodCaller ( "PbxService", "firePbxCallAccepted" ) ;
            firePbxCallAcceptedCaller.AddArg ( "callId", typeof ( string ) ) ;
            firePbxCallAcceptedCaller.AddArg ( "accountRms", typeof ( string ) ) ;
            firePbxCallAcceptedCaller.AddArg ( "accountClient", typeof ( string ) ) ;
            // rmsSoftware is registered as PbxRmsClient, the only argument of the four that is not
            // a string.
            firePbxCallAcceptedCaller.AddArg ( "rmsSoftware", typeof ( PbxRmsClient ) ) ;

            firePbxCallHungUpCaller = new RemoteMethodCaller ( "PbxService", "firePbxCallHungUp" ) ;
            firePbxCallHungUpCaller.AddArg ( "callId", typeof ( string ) ) ;
            firePbxCallHungUpCaller.AddArg ( "accountRms", typeof ( string ) ) ;
            firePbxCallHungUpCaller.AddArg ( "accountClient", typeof ( string ) ) ;
            firePbxCallHungUpCaller.AddArg ( "rmsSoftware", typeof ( PbxRmsClient ) ) ;

            firePbxCallIncomingCaller = new RemoteMethodCaller ( "PbxService", "firePbxCallIncoming" ) ;
            firePbxCallIncomingCaller.AddArg ( "callId", typeof ( string ) ) ;
            firePbxCallIncomingCaller.AddArg ( "accountRms", typeof ( string ) ) ;
            firePbxCallIncomingCaller.AddArg ( "accountClient", typeof ( string ) ) ;
            firePbxCallIncomingCaller.AddArg ( "rmsSoftware", typeof ( PbxRmsClient ) ) ;

            firePbxCallOutcomingCaller = new RemoteMethodCaller ( "PbxService", "firePbxCallOutcoming" ) ;
            firePbxCallOutcomingCaller.AddArg ( "callId", typeof ( string ) ) ;
            firePbxCallOutcomingCaller.AddArg ( "accountRms", typeof ( string ) ) ;
            firePbxCallOutcomingCaller.AddArg ( "accountClient", typeof ( string ) ) ;
            firePbxCallOutcomingCaller.AddArg ( "rmsSoftware", typeof ( PbxRmsClient ) ) ;

            firePbxCallRejectedCaller = new RemoteMethodCaller ( "PbxService", "firePbxCallRejected" ) ;
            firePbxCallRejectedCaller.AddArg ( "callId", typeof ( string ) ) ;
            firePbxCallRejectedCaller.AddArg ( "accountRms", typeof ( string ) ) ;
            firePbxCallRejectedCaller.AddArg ( "accountClient", typeof ( string ) ) ;
            firePbxCallRejectedCaller.AddArg ( "rmsSoftware", typeof ( PbxRmsClient ) ) ;
        }


        /// <summary>
        /// In the CreateCall style, the four values go straight to the caller, and the returned
        /// IServiceMethodCall&lt;Object&gt; has Object as its result type because no specific
        /// result is declared.
        /// </summary>
        public IServiceMethodCall<Object> FirePbxCallAccepted ( string callId, string accountRms, string accountClient, PbxRmsClient rmsSoftware )
        {
            return firePbxCallAcceptedCaller.CreateCall<Object>( callId, accountRms, accountClient, rmsSoftware );
        }


        public IServiceMethodCall<Object> FirePbxCallHungUp ( string callId, string accountRms, string accountClient, PbxRmsClient rmsSoftware )
        {
            return firePbxCallHungUpCaller.CreateCall<Object>( callId, accountRms, accountClient, rmsSoftware );
        }


        /// <summary>
        /// No argument is checked here, so a null callId or account string is forwarded to the
        /// caller as given.
        /// </summary>
        public IServiceMethodCall<Object> FirePbxCallIncoming ( string callId, string accountRms, string accountClient, PbxRmsClient rmsSoftware )
        {
            return firePbxCallIncomingCaller.CreateCall<Object>( callId, accountRms, accountClient, rmsSoftware );
        }


        public IServiceMethodCall<Object> FirePbxCallOutcoming ( string callId, string accountRms, string accountClient, PbxRmsClient rmsSoftware )
        {
            return firePbxCallOutcomingCaller.CreateCall<Object>( callId, accountRms, accountClient, rmsSoftware );
        }


        public IServiceMethodCall<Object> FirePbxCallRejected ( string callId, string accountRms, string accountClient, PbxRmsClient rmsSoftware )
        {
            return firePbxCallRejectedCaller.CreateCall<Object>( callId, accountRms, accountClient, rmsSoftware );
        }


        /// <summary>
        /// In the callback style, the non-generic CallAsync receives the four values as an
        /// Object[], then resultHandler, errorHandler and a trailing null. resultHandler is a
        /// parameterless Action, so completion is reported without a value.
        /// </summary>
        public void FirePbxCallAccepted ( string callId, string accountRms, string accountClient, PbxRmsClient rmsSoftware, AsyncErrorHandler errorHandler, Action resultHandler )
        {
            firePbxCallAcceptedCaller.CallAsync ( new Object[] { callId, accountRms, accountClient, rmsSoftware }, resultHandler, errorHandler, null );
        }


        public void FirePbxCallHungUp ( string callId, string accountRms, string accountClient, PbxRmsClient rmsSoftware, AsyncErrorHandler errorHandler, Action resultHandler )
        {
            firePbxCallHungUpCaller.CallAsync ( new Object[] { callId, accountRms, accountClient, rmsSoftware }, resultHandler, errorHandler, null );
        }


        public void FirePbxCallIncoming ( string callId, string accountRms, string accountClient, PbxRmsClient rmsSoftware, AsyncErrorHandler errorHandler, Action resultHandler )
        {
            firePbxCallIncomingCaller.CallAsync ( new Object[] { callId, accountRms, accountClient, rmsSoftware }, resultHandler, errorHandler, null );
        }


        /// <summary>
        /// The five events differ only in which caller field they use. Pointing an overload at the
        /// wrong field would invoke a different remote method with identical arguments, and nothing
        /// here would detect it.
        /// </summary>
        public void FirePbxCallOutcoming ( string callId, string accountRms, string accountClient, PbxRmsClient rmsSoftware, AsyncErrorHandler errorHandler, Action resultHandler )
        {
            firePbxCallOutcomingCaller.CallAsync ( new Object[] { callId, accountRms, accountClient, rmsSoftware }, resultHandler, errorHandler, null );
        }


        public void FirePbxCallRejected ( string callId, string accountRms, string accountClient, PbxRmsClient rmsSoftware, AsyncErrorHandler errorHandler, Action resultHandler )
        {
            firePbxCallRejectedCaller.CallAsync ( new Object[] { callId, accountRms, accountClient, rmsSoftware }, resultHandler, errorHandler, null );
        }


        /// <summary>
        /// In the Task style, the array is the same, and asyncState and requestTimeout are
        /// forwarded to Call&lt;Object&gt;. Leaving requestTimeout at its default passes null on.
        /// </summary>
        public Task<Object> FirePbxCallAccepted ( string callId, string accountRms, string accountClient, PbxRmsClient rmsSoftware, Object asyncState, TimeSpan? requestTimeout = null )
        {
            return firePbxCallAcceptedCaller.Call<Object> ( new Object[] { callId, accountRms, accountClient, rmsSoftware }, asyncState, requestTimeout );
        }


        public Task<Object> FirePbxCallHungUp ( string callId, string accountRms, string accountClient, PbxRmsClient rmsSoftware, Object asyncState, TimeSpan? requestTimeout = null )
        {
            return firePbxCallHungUpCaller.Call<Object> ( new Object[] { callId, accountRms, accountClient, rmsSoftware }, asyncState, requestTimeout );
        }


        public Task<Object> FirePbxCallIncoming ( string callId, string accountRms, string accountClient, PbxRmsClient rmsSoftware, Object asyncState, TimeSpan? requestTimeout = null )
        {
            return firePbxCallIncomingCaller.Call<Object> ( new Object[] { callId, accountRms, accountClient, rmsSoftware }, asyncState, requestTimeout );
        }


        public Task<Object> FirePbxCallOutcoming ( string callId, string accountRms, string accountClient, PbxRmsClient rmsSoftware, Object asyncState, TimeSpan? requestTimeout = null )
        {
            return firePbxCallOutcomingCaller.Call<Object> ( new Object[] { callId, accountRms, accountClient, rmsSoftware }, asyncState, requestTimeout );
        }


        public Task<Object> FirePbxCallRejected ( string callId, string accountRms, string accountClient, PbxRmsClient rmsSoftware, Object asyncState, TimeSpan? requestTimeout = null )
        {
            return firePbxCallRejectedCaller.Call<Object> ( new Object[] { callId, accountRms, accountClient, rmsSoftware }, asyncState, requestTimeout );
        }


        /// <summary>
        /// Five readonly callers, one per event, each assigned once in the constructor and shared
        /// by that event's three overloads.
        /// </summary>
        private readonly RemoteMethodCaller firePbxCallAcceptedCaller;
        private readonly RemoteMethodCaller firePbxCallHungUpCaller;
        private readonly RemoteMethodCaller firePbxCallIncomingCaller;
        private readonly RemoteMethodCaller firePbxCallOutcomingCaller;
        private readonly RemoteMethodCaller firePbxCallRejectedCaller;
    }
}
