/*
 * Client-side wrappers for four remote methods registered under "FranchiseService". They create or
 * update a ConnectionGroup sent as ByValue, send a nullable group id with a bool flag, fetch ping
 * message records for a nullable date range, and ping with a nullable source group id. The
 * constructor builds one readonly RemoteMethodCaller per method, registering each argument's name
 * and type in order. Each method has call-object, callback and Task forms that share that caller
 * and send values in that order. Only the first and third methods request a typed reply; the other
 * two use object or a parameterless Action.
 */
#pragma warning disable 1591

#region Using directives

using Brarovo.Framework.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Common.Licensing;
using Brarovo.Framework.Security;

#endregion

namespace Brarovo.Data.V3
{
    internal class FranchiseService : IFranchiseService
    {
        
        private readonly RemoteMethodCaller createOrUpdateConnectionGroupCaller;
        private readonly RemoteMethodCaller deleteOrRestoreConnectionGroupCaller;
        private readonly RemoteMethodCaller getPingMessagesCaller;
        private readonly RemoteMethodCaller pingCaller;
        
        internal FranchiseService()
        {
            this.createOrUpdateConnectionGroupCaller = new RemoteMethodCaller("FranchiseService", "createOrUpdateConnectionGroup");
            // The argument is registered as ByValue<ConnectionGroup>, matching the public
            // parameter type. The reply, however, is read as a plain ConnectionGroup.
            this.createOrUpdateConnectionGroupCaller.AddArg("connectionGroup", typeof(Brarovo.Framework.Data.ByValue<ConnectionGroup>));
            this.deleteOrRestoreConnectionGroupCaller = new RemoteMethodCaller("FranchiseService", "deleteOrRestoreConnectionGroup");
            this.deleteOrRestoreConnectionGroupCaller.AddArg("connectionGroupId", typeof(System.Nullable<System.Guid>));
            // delete is a plain bool, so one remote method and one argument list serve both values
            // of the flag.
            this.deleteOrRestoreConnectionGroupCaller.AddArg("delete", typeof(System.Boolean));
            this.getPingMessagesCaller = new RemoteMethodCaller("FranchiseService", "getPingMessages");
            this.getPingMessagesCaller.AddArg("dateFrom", typeof(System.Nullable<System.DateTime>));
            // Both date bounds are Nullable<DateTime>, so either bound may be sent as null.
            this.getPingMessagesCaller.AddArg("dateTo", typeof(System.Nullable<System.DateTime>));
            this.pingCaller = new RemoteMethodCaller("FranchiseService", "ping");
            this.pingCaller.AddArg("sourceConnectionGroupId", typeof(System.Nullable<System.Guid>));
        }

        
        /// <summary>
        /// Sends the group inside ByValue and returns a call object typed to the unwrapped
        /// ConnectionGroup.
        /// </summary>
        public IServiceMethodCall<ConnectionGroup> CreateOrUpdateConnectionGroup(Brarovo.Framework.Data.ByValue<ConnectionGroup> connectionGroup)
        {
            return this.createOrUpdateConnectionGroupCaller.CreateCall<ConnectionGroup>(
                connectionGroup);
        }
        
        /// <summary>
        /// No typed reply is requested, so the call object is typed to object.
        /// </summary>
        public IServiceMethodCall<object> DeleteOrRestoreConnectionGroup(System.Nullable<System.Guid> connectionGroupId, bool delete)
        {
            return this.deleteOrRestoreConnectionGroupCaller.CreateCall<object>(
                connectionGroupId,
                delete);
        }
        
        /// <summary>
        /// Null bounds are forwarded as is, and this class substitutes no default range.
        /// </summary>
        public IServiceMethodCall<System.Collections.Generic.List<PingMessageRecord>> GetPingMessages(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo)
        {
            return this.getPingMessagesCaller.CreateCall<System.Collections.Generic.List<PingMessageRecord>>(
                dateFrom,
                dateTo);
        }
        
        /// <summary>
        /// sourceConnectionGroupId fills the single registered slot, and a null id is not rejected
        /// here.
        /// </summary>
        public IServiceMethodCall<object> Ping(System.Nullable<System.Guid> sourceConnectionGroupId)
        {
            return this.pingCaller.CreateCall<object>(
                sourceConnectionGroupId);
        }
        
        /// <summary>
        /// The callback form receives the resulting ConnectionGroup through
        /// Action&lt;ConnectionGroup&gt;, unlike the two methods below whose handlers take no
        /// value.
        /// </summary>
        public void CreateOrUpdateConnectionGroup(Brarovo.Framework.Data.ByValue<ConnectionGroup> connectionGroup, AsyncErrorHandler errorHandler, System.Action<ConnectionGroup> resultHandler)
        {
            this.createOrUpdateConnectionGroupCaller.CallAsync(
                    new object[] { connectionGroup },
                    resultHandler, errorHandler);
        }
        
        /// <summary>
        /// Boxes the delete flag after the id, in registration order. The parameterless
        /// resultHandler receives no value.
        /// </summary>
        public void DeleteOrRestoreConnectionGroup(System.Nullable<System.Guid> connectionGroupId, bool delete, AsyncErrorHandler errorHandler, System.Action resultHandler)
        {
            this.deleteOrRestoreConnectionGroupCaller.CallAsync(
                    new object[] { connectionGroupId, delete },
                    resultHandler, errorHandler);
        }
        
        public void GetPingMessages(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.List<PingMessageRecord>> resultHandler)
        {
            this.getPingMessagesCaller.CallAsync(
                    new object[] { dateFrom, dateTo },
                    resultHandler, errorHandler);
        }
        
        /// <summary>
        /// A one-element array carries the possibly null id.
        /// </summary>
        public void Ping(System.Nullable<System.Guid> sourceConnectionGroupId, AsyncErrorHandler errorHandler, System.Action resultHandler)
        {
            this.pingCaller.CallAsync(
                    new object[] { sourceConnectionGroupId },
                    resultHandler, errorHandler);
        }

        
        /// <summary>
        /// requestTimeout defaults to null and is handed to Call together with asyncState
        /// unchanged.
        /// </summary>
        public System.Threading.Tasks.Task<ConnectionGroup> CreateOrUpdateConnectionGroup(Brarovo.Framework.Data.ByValue<ConnectionGroup> connectionGroup, object asyncState, System.TimeSpan? requestTimeout = null)
        {
            return this.createOrUpdateConnectionGroupCaller.Call<ConnectionGroup>(
                new object[] { connectionGroup }, asyncState, requestTimeout);
        }
        
        public System.Threading.Tasks.Task<object> DeleteOrRestoreConnectionGroup(System.Nullable<System.Guid> connectionGroupId, bool delete, object asyncState, System.TimeSpan? requestTimeout = null)
        {
            return this.deleteOrRestoreConnectionGroupCaller.Call<object>(
                new object[] { connectionGroupId, delete }, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// The two date bounds are sent in registration order, dateFrom first.
        /// </summary>
        public System.Threading.Tasks.Task<System.Collections.Generic.List<PingMessageRecord>> GetPingMessages(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, object asyncState, System.TimeSpan? requestTimeout = null)
        {
            return this.getPingMessagesCaller.Call<System.Collections.Generic.List<PingMessageRecord>>(
                new object[] { dateFrom, dateTo }, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// The Task is typed to object, matching the call-object form of Ping.
        /// </summary>
        public System.Threading.Tasks.Task<object> Ping(System.Nullable<System.Guid> sourceConnectionGroupId, object asyncState, System.TimeSpan? requestTimeout = null)
        {
            return this.pingCaller.Call<object>(
                new object[] { sourceConnectionGroupId }, asyncState, requestTimeout);
        }
    }
}
