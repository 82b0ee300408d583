/*
 * Wraps four remote methods of the "franchise" group in RemoteMethodCaller fields that the
 * constructor creates and describes with AddArg. Two of them yield values:
 * CreateOrUpdateConnectionGroup returns a ConnectionGroup, and GetPingMessages returns a list of
 * PingMessageRecord for an optional date range. DeleteOrRestoreConnectionGroup and Ping yield
 * nothing, so they use object as the result type and a plain Action callback. Each method is
 * offered three ways: as an IServiceMethodCall<T> from CreateCall, as a callback call through
 * CallAsync, and as a Task<T> from Call with an async state and a timeout.
 */
using System;

using System.Collections.Generic;

using Brarovo.Framework.Data;

using Brarovo.Framework.Serialization.JsonNet;

namespace Brarovo.Data
{
    class FranchiseService : IFranchiseService
    {
        /// <summary>
        /// Each caller is set once in the constructor and shared by all overloads of its method.
        /// </summary>
        private readonly RemoteMethodCaller createOrUpdateConnectionGroupCaller;

        private readonly RemoteMethodCaller deleteOrRestoreConnectionGroupCaller;

        private readonly RemoteMethodCaller getPingMessagesCaller;

        private readonly RemoteMethodCaller pingCaller;

        /// <summary>
        /// The positions in each object array below follow the AddArg order here, so change both
        /// together.
        /// </summary>
        internal FranchiseService()
        {
            this.createOrUpdateConnectionGroupCaller = new RemoteMethodCaller("franchise", "createOrUpdateConnectionGroup");
            // The connection group argument is registered as ByValue<ConnectionGroup>, the same
            // wrapper type the public methods take.
            this.createOrUpdateConnectionGroupCaller.AddArg("connectionGroup", typeof(ByValue<ConnectionGroup>));
            this.deleteOrRestoreConnectionGroupCaller = new RemoteMethodCaller("franchise", "deleteOrRestoreConnectionGroup");
            this.deleteOrRestoreConnectionGroupCaller.AddArg("connectionGroupId", typeof(Nullable<Guid>));
            // One method covers both directions: the delete flag is sent alongside the nullable
            // id, and nothing on this side branches on its value.
            this.deleteOrRestoreConnectionGroupCaller.AddArg("delete", typeof(bool));
            this.getPingMessagesCaller = new RemoteMethodCaller("franchise", "getPingMessages");
            this.getPingMessagesCaller.AddArg("dateFrom", typeof(Nullable<DateTime>));
            this.getPingMessagesCaller.AddArg("dateTo", typeof(Nullable<DateTime>));
            this.pingCaller = new RemoteMethodCaller("franchise", "ping");
            // ping takes only the nullable source group id.
            this.pingCaller.AddArg("sourceConnectionGroupId", typeof(Nullable<Guid>));
        }

        public IServiceMethodCall<ConnectionGroup> CreateOrUpdateConnectionGroup(Brarovo.Framework.Data.ByValue<ConnectionGroup> connectionGroup)
        {
            return this.createOrUpdateConnectionGroupCaller.CreateCall<ConnectionGroup>(new object[] {
                        connectionGroup});
        }

        public IServiceMethodCall<object> DeleteOrRestoreConnectionGroup(Nullable<Guid> connectionGroupId, bool delete)
        {
            return this.deleteOrRestoreConnectionGroupCaller.CreateCall<object>(new object[] {
                        connectionGroupId,
                        delete});
        }

        public IServiceMethodCall<System.Collections.Generic.List<PingMessageRecord>> GetPingMessages(Nullable<DateTime> dateFrom, Nullable<DateTime> dateTo)
        {
            return this.getPingMessagesCaller.CreateCall<System.Collections.Generic.List<PingMessageRecord>>(new object[] {
                        dateFrom,
                        dateTo});
        }

        public IServiceMethodCall<object> Ping(Nullable<Guid> sourceConnectionGroupId)
        {
            return this.pingCaller.CreateCall<object>(new object[] {
                        sourceConnectionGroupId});
        }

        /// <summary>
        /// The returned ConnectionGroup goes to resultHandler through the generic
        /// CallAsync&lt;T&gt;. resultHandler comes before errorHandler in the call, the reverse of
        /// the parameter list.
        /// </summary>
        public void CreateOrUpdateConnectionGroup(Brarovo.Framework.Data.ByValue<ConnectionGroup> connectionGroup, AsyncErrorHandler errorHandler, Action<ConnectionGroup> resultHandler)
        {
            this.createOrUpdateConnectionGroupCaller.CallAsync<ConnectionGroup>(new object[] {
                        connectionGroup}, resultHandler, errorHandler);
        }

        /// <summary>
        /// There is no result, so the non-generic CallAsync with a plain Action is used.
        /// </summary>
        public void DeleteOrRestoreConnectionGroup(Nullable<Guid> connectionGroupId, bool delete, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.deleteOrRestoreConnectionGroupCaller.CallAsync(new object[] {
                        connectionGroupId,
                        delete}, resultHandler, errorHandler);
        }

        public void GetPingMessages(Nullable<DateTime> dateFrom, Nullable<DateTime> dateTo, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.List<PingMessageRecord>> resultHandler)
        {
            this.getPingMessagesCaller.CallAsync<System.Collections.Generic.List<PingMessageRecord>>(new object[] {
                        dateFrom,
                        dateTo}, resultHandler, errorHandler);
        }

        /// <summary>
        /// resultHandler is a plain Action because Ping yields no value.
        /// </summary>
        public void Ping(Nullable<Guid> sourceConnectionGroupId, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.pingCaller.CallAsync(new object[] {
                        sourceConnectionGroupId}, resultHandler, errorHandler);
        }

        /// <summary>
        /// Task form: the ConnectionGroup arrives as the Task&lt;ConnectionGroup&gt; result.
        /// requestTimeout defaults to null and is passed on unchanged.
        /// </summary>
        public System.Threading.Tasks.Task<ConnectionGroup> CreateOrUpdateConnectionGroup(Brarovo.Framework.Data.ByValue<ConnectionGroup> connectionGroup, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.createOrUpdateConnectionGroupCaller.Call<ConnectionGroup>(new object[] {
                        connectionGroup}, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<object> DeleteOrRestoreConnectionGroup(Nullable<Guid> connectionGroupId, bool delete, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.deleteOrRestoreConnectionGroupCaller.Call<object>(new object[] {
                        connectionGroupId,
                        delete}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Both dates are nullable and forwarded as given, so an open-ended range is sent as null.
        /// </summary>
        public System.Threading.Tasks.Task<System.Collections.Generic.List<PingMessageRecord>> GetPingMessages(Nullable<DateTime> dateFrom, Nullable<DateTime> dateTo, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.getPingMessagesCaller.Call<System.Collections.Generic.List<PingMessageRecord>>(new object[] {
                        dateFrom,
                        dateTo}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Returns Task&lt;object&gt; because ping has no result value.
        /// </summary>
        public System.Threading.Tasks.Task<object> Ping(Nullable<Guid> sourceConnectionGroupId, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.pingCaller.Call<object>(new object[] {
                        sourceConnectionGroupId}, asyncState, requestTimeout);
        }
    }
}
