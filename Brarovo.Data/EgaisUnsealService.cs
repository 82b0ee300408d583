/*
 * Wraps six remote methods of the "egaisUnseal" group, each held in its own RemoteMethodCaller
 * that the constructor builds and describes. Three of them take a collection of Guid ids and
 * return an int. One returns a bool for three strings, one returns an EgaisMarkStateUpdate for a
 * revision number and a set of string ids, and one returns a list of EgaisUnsealEvent for a string
 * collection and an optional date range. Each method is offered as a prepared
 * IServiceMethodCall<T>, as a callback call through CallAsync<T>, and as a Task<T> through Call,
 * all packing their arguments in registration order.
 */
using System;

using System.Collections.Generic;

using Brarovo.Framework.Serialization.JsonNet;

namespace Brarovo.Data
{
    class EgaisUnsealService : IEgaisUnsealService
    {
        /// <summary>
        /// Readonly and assigned only in the constructor; each field serves the three overloads of
        /// one remote method.
        /// </summary>
        private readonly RemoteMethodCaller canBeCancelledNowCaller;

        private readonly RemoteMethodCaller deleteUnsealEventsCaller;

        private readonly RemoteMethodCaller getEgaisMarkStateUpdateCaller;

        private readonly RemoteMethodCaller getUnsealEventsCaller;

        private readonly RemoteMethodCaller renewUnsealEventsCaller;

        private readonly RemoteMethodCaller unDeleteUnsealEventsCaller;

        /// <summary>
        /// For each method, the order of the AddArg calls fixes the positions used by the object
        /// arrays below. A reordered or added parameter has to change here and in all three
        /// overloads of that method.
        /// </summary>
        internal EgaisUnsealService()
        {
            this.canBeCancelledNowCaller = new RemoteMethodCaller("egaisUnseal", "canBeCancelledNow");
            // All three arguments of canBeCancelledNow are plain strings, so a swapped order would
            // still compile; keep fsRarId, egaisAlcCode and egaisMarkCode in this sequence.
            this.canBeCancelledNowCaller.AddArg("fsRarId", typeof(string));
            this.canBeCancelledNowCaller.AddArg("egaisAlcCode", typeof(string));
            this.canBeCancelledNowCaller.AddArg("egaisMarkCode", typeof(string));
            this.deleteUnsealEventsCaller = new RemoteMethodCaller("egaisUnseal", "deleteUnsealEvents");
            // deleteUnsealEvents, renewUnsealEvents and unDeleteUnsealEvents share the same single
            // argument: a collection of Guid ids under the name "ids".
            this.deleteUnsealEventsCaller.AddArg("ids", typeof(System.Collections.Generic.ICollection<Guid>));
            this.getEgaisMarkStateUpdateCaller = new RemoteMethodCaller("egaisUnseal", "getEgaisMarkStateUpdate");
            // knownRevision comes first and the string id collection second, and the overloads
            // pass them in that order.
            this.getEgaisMarkStateUpdateCaller.AddArg("knownRevision", typeof(int));
            this.getEgaisMarkStateUpdateCaller.AddArg("fsRarIds", typeof(System.Collections.Generic.ICollection<string>));
            this.getUnsealEventsCaller = new RemoteMethodCaller("egaisUnseal", "getUnsealEvents");
            // Here the name "fsRarId" is registered for a collection of strings, unlike
            // canBeCancelledNow, where the same name is a single string.
            this.getUnsealEventsCaller.AddArg("fsRarId", typeof(System.Collections.Generic.ICollection<string>));
            // Both dates are nullable, so either end of the range can be sent as null.
            this.getUnsealEventsCaller.AddArg("dateFrom", typeof(Nullable<DateTime>));
            this.getUnsealEventsCaller.AddArg("dateTo", typeof(Nullable<DateTime>));
            this.renewUnsealEventsCaller = new RemoteMethodCaller("egaisUnseal", "renewUnsealEvents");
            this.renewUnsealEventsCaller.AddArg("ids", typeof(System.Collections.Generic.ICollection<Guid>));
            this.unDeleteUnsealEventsCaller = new RemoteMethodCaller("egaisUnseal", "unDeleteUnsealEvents");
            this.unDeleteUnsealEventsCaller.AddArg("ids", typeof(System.Collections.Generic.ICollection<Guid>));
        }

        /// <summary>
        /// Returns IServiceMethodCall&lt;bool&gt;, the same bool result type that the callback and
        /// Task forms use.
        /// </summary>
        public IServiceMethodCall<bool> CanBeCancelledNow(string fsRarId, string egaisAlcCode, string egaisMarkCode)
        {
            return this.canBeCancelledNowCaller.CreateCall<bool>(new object[] {
                        fsRarId,
                        egaisAlcCode,
                        egaisMarkCode});
        }

        /// <summary>
        /// All three id-collection methods type their result as int in every overload.
        /// </summary>
        public IServiceMethodCall<int> DeleteUnsealEvents(System.Collections.Generic.ICollection<Guid> ids)
        {
            return this.deleteUnsealEventsCaller.CreateCall<int>(new object[] {
                        ids});
        }

        public IServiceMethodCall<EgaisMarkStateUpdate> GetEgaisMarkStateUpdate(int knownRevision, System.Collections.Generic.ICollection<string> fsRarIds)
        {
            return this.getEgaisMarkStateUpdateCaller.CreateCall<EgaisMarkStateUpdate>(new object[] {
                        knownRevision,
                        fsRarIds});
        }

        public IServiceMethodCall<System.Collections.Generic.List<EgaisUnsealEvent>> GetUnsealEvents(System.Collections.Generic.ICollection<string> fsRarId, Nullable<DateTime> dateFrom, Nullable<DateTime> dateTo)
        {
            return this.getUnsealEventsCaller.CreateCall<System.Collections.Generic.List<EgaisUnsealEvent>>(new object[] {
                        fsRarId,
                        dateFrom,
                        dateTo});
        }

        public IServiceMethodCall<int> RenewUnsealEvents(System.Collections.Generic.ICollection<Guid> ids)
        {
            return this.renewUnsealEventsCaller.CreateCall<int>(new object[] {
                        ids});
        }

        public IServiceMethodCall<int> UnDeleteUnsealEvents(System.Collections.Generic.ICollection<Guid> ids)
        {
            return this.unDeleteUnsealEventsCaller.CreateCall<int>(new object[] {
                        ids});
        }

        /// <summary>
        /// Results here flow through the generic CallAsync&lt;T&gt; into an Action&lt;T&gt;, unlike
        /// the void methods of CityService. The handlers go in as resultHandler, then errorHandler.
        /// </summary>
        public void CanBeCancelledNow(string fsRarId, string egaisAlcCode, string egaisMarkCode, AsyncErrorHandler errorHandler, Action<bool> resultHandler)
        {
            this.canBeCancelledNowCaller.CallAsync<bool>(new object[] {
                        fsRarId,
                        egaisAlcCode,
                        egaisMarkCode}, resultHandler, errorHandler);
        }

        public void DeleteUnsealEvents(System.Collections.Generic.ICollection<Guid> ids, AsyncErrorHandler errorHandler, Action<int> resultHandler)
        {
            this.deleteUnsealEventsCaller.CallAsync<int>(new object[] {
                        ids}, resultHandler, errorHandler);
        }

        /// <summary>
        /// The EgaisMarkStateUpdate result reaches resultHandler. knownRevision is sent as given,
        /// with no check on its value.
        /// </summary>
        public void GetEgaisMarkStateUpdate(int knownRevision, System.Collections.Generic.ICollection<string> fsRarIds, AsyncErrorHandler errorHandler, Action<EgaisMarkStateUpdate> resultHandler)
        {
            this.getEgaisMarkStateUpdateCaller.CallAsync<EgaisMarkStateUpdate>(new object[] {
                        knownRevision,
                        fsRarIds}, resultHandler, errorHandler);
        }

        /// <summary>
        /// The callback receives the whole List&lt;EgaisUnsealEvent&gt;. The nullable dates are
        /// forwarded without any check that dateFrom precedes dateTo.
        /// </summary>
        public void GetUnsealEvents(System.Collections.Generic.ICollection<string> fsRarId, Nullable<DateTime> dateFrom, Nullable<DateTime> dateTo, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.List<EgaisUnsealEvent>> resultHandler)
        {
            this.getUnsealEventsCaller.CallAsync<System.Collections.Generic.List<EgaisUnsealEvent>>(new object[] {
                        fsRarId,
                        dateFrom,
                        dateTo}, resultHandler, errorHandler);
        }

        /// <summary>
        /// Same shape as DeleteUnsealEvents and UnDeleteUnsealEvents; only the caller, and with it
        /// the remote method name, differs.
        /// </summary>
        public void RenewUnsealEvents(System.Collections.Generic.ICollection<Guid> ids, AsyncErrorHandler errorHandler, Action<int> resultHandler)
        {
            this.renewUnsealEventsCaller.CallAsync<int>(new object[] {
                        ids}, resultHandler, errorHandler);
        }

        public void UnDeleteUnsealEvents(System.Collections.Generic.ICollection<Guid> ids, AsyncErrorHandler errorHandler, Action<int> resultHandler)
        {
            this.unDeleteUnsealEventsCaller.CallAsync<int>(new object[] {
                        ids}, resultHandler, errorHandler);
        }

        /// <summary>
        /// Task form: asyncState and the optional requestTimeout, null by default, go unchanged to
        /// Call&lt;bool&gt;.
        /// </summary>
        public System.Threading.Tasks.Task<bool> CanBeCancelledNow(string fsRarId, string egaisAlcCode, string egaisMarkCode, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.canBeCancelledNowCaller.Call<bool>(new object[] {
                        fsRarId,
                        egaisAlcCode,
                        egaisMarkCode}, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<int> DeleteUnsealEvents(System.Collections.Generic.ICollection<Guid> ids, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.deleteUnsealEventsCaller.Call<int>(new object[] {
                        ids}, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<EgaisMarkStateUpdate> GetEgaisMarkStateUpdate(int knownRevision, System.Collections.Generic.ICollection<string> fsRarIds, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.getEgaisMarkStateUpdateCaller.Call<EgaisMarkStateUpdate>(new object[] {
                        knownRevision,
                        fsRarIds}, asyncState, requestTimeout);
        }

        /// <summary>
        /// The date range and the string collection are forwarded as given, and the Task is typed
        /// List&lt;EgaisUnsealEvent&gt;.
        /// </summary>
        public System.Threading.Tasks.Task<System.Collections.Generic.List<EgaisUnsealEvent>> GetUnsealEvents(System.Collections.Generic.ICollection<string> fsRarId, Nullable<DateTime> dateFrom, Nullable<DateTime> dateTo, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.getUnsealEventsCaller.Call<System.Collections.Generic.List<EgaisUnsealEvent>>(new object[] {
                        fsRarId,
                        dateFrom,
                        dateTo}, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<int> RenewUnsealEvents(System.Collections.Generic.ICollection<Guid> ids, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.renewUnsealEventsCaller.Call<int>(new object[] {
                        ids}, asyncState, requestTimeout);
        }

        /// <summary>
        /// ids is the only argument, and the Task's int result type matches DeleteUnsealEvents and
        /// RenewUnsealEvents.
        /// </summary>
        public System.Threading.Tasks.Task<int> UnDeleteUnsealEvents(System.Collections.Generic.ICollection<Guid> ids, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.unDeleteUnsealEventsCaller.Call<int>(new object[] {
                        ids}, asyncState, requestTimeout);
        }
    }
}
