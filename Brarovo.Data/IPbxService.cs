/*
 * Declares the operations for reporting Pbx call events: accepted, hung up, incoming, outcoming
 * and rejected. Each event takes the same four arguments: a call id, two account strings and a
 * PbxRmsClient. Every event comes in three overloads that differ in how the caller learns of
 * completion: a returned IServiceMethodCall<object>, a pair of error and result callbacks, or a
 * Task<object>. None of the events carries a result value, so the typed forms use object and the
 * callback form takes a plain Action.
 */
using System;
using System.Threading.Tasks;

namespace Brarovo.Data
{
    public interface IPbxService
    {
        /// <summary>
        /// Call-object forms take only the event arguments and hand back an
        /// IServiceMethodCall&lt;object&gt; instead of a result.
        /// </summary>
        IServiceMethodCall<object> FirePbxCallAccepted(string callId, string accountRms, string accountClient, PbxRmsClient rmsSoftware);
        IServiceMethodCall<object> FirePbxCallHungUp(string callId, string accountRms, string accountClient, PbxRmsClient rmsSoftware);
        IServiceMethodCall<object> FirePbxCallIncoming(string callId, string accountRms, string accountClient, PbxRmsClient rmsSoftware);
        IServiceMethodCall<object> FirePbxCallOutcoming(string callId, string accountRms, string accountClient, PbxRmsClient rmsSoftware);
        IServiceMethodCall<object> FirePbxCallRejected(string callId, string accountRms, string accountClient, PbxRmsClient rmsSoftware);
        /// <summary>
        /// Callback forms take errorHandler and resultHandler in place of a return value.
        /// resultHandler is a parameterless Action because the event has no payload to deliver.
        /// </summary>
        void FirePbxCallAccepted(string callId, string accountRms, string accountClient, PbxRmsClient rmsSoftware, AsyncErrorHandler errorHandler, Action resultHandler);
        void FirePbxCallHungUp(string callId, string accountRms, string accountClient, PbxRmsClient rmsSoftware, AsyncErrorHandler errorHandler, Action resultHandler);
        void FirePbxCallIncoming(string callId, string accountRms, string accountClient, PbxRmsClient rmsSoftware, AsyncErrorHandler errorHandler, Action resultHandler);
        void FirePbxCallOutcoming(string callId, string accountRms, string accountClient, PbxRmsClient rmsSoftware, AsyncErrorHandler errorHandler, Action resultHandler);
        void FirePbxCallRejected(string callId, string accountRms, string accountClient, PbxRmsClient rmsSoftware, AsyncErrorHandler errorHandler, Action resultHandler);
        /// <summary>
        /// Task forms add an asyncState object and an optional requestTimeout, which is null when
        /// the caller leaves it out.
        /// </summary>
        Task<object> FirePbxCallAccepted(string callId, string accountRms, string accountClient, PbxRmsClient rmsSoftware, object asyncState, TimeSpan? requestTimeout = null);
        Task<object> FirePbxCallHungUp(string callId, string accountRms, string accountClient, PbxRmsClient rmsSoftware, object asyncState, TimeSpan? requestTimeout = null);
        Task<object> FirePbxCallIncoming(string callId, string accountRms, string accountClient, PbxRmsClient rmsSoftware, object asyncState, TimeSpan? requestTimeout = null);
        Task<object> FirePbxCallOutcoming(string callId, string accountRms, string accountClient, PbxRmsClient rmsSoftware, object asyncState, TimeSpan? requestTimeout = null);
        Task<object> FirePbxCallRejected(string callId, string accountRms, string accountClient, PbxRmsClient rmsSoftware, object asyncState, TimeSpan? requestTimeout = null);
    }
}
