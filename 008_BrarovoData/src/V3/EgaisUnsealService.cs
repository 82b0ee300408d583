/*
 * Client-side wrappers for six remote methods that the constructor registers under the
 * "EgaisUnsealService" name. The constructor builds one readonly RemoteMethodCaller per remote
 * method and registers each argument's name and CLR type in order. These callers are the class's
 * only state, and all three public forms of each method share the same caller. Every method comes
 * in three forms: a call object from CreateCall, a callback form through CallAsync, and a Task
 * form through Call. Each form passes its values by position, in the same order as the AddArg
 * registrations.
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
    /// <summary>
    /// Both the class and its constructor are internal, so code outside this assembly can only
    /// reach an instance through IEgaisUnsealService.
    /// </summary>
    internal class EgaisUnsealService : IEgaisUnsealService
    {
        
        /// <summary>
        /// These fields are readonly and are set only in the constructor. As a result, the remote
        /// name and argument list set up for each caller cannot be swapped out later.
        /// </summary>
        private readonly RemoteMethodCaller canBeCancelledNowCaller;
        private readonly RemoteMethodCaller deleteUnsealEventsCaller;
        private readonly RemoteMethodCaller getEgaisMarkStateUpdateCaller;
        private readonly RemoteMethodCaller getUnsealEventsCaller;
        private readonly RemoteMethodCaller renewUnsealEventsCaller;
        private readonly RemoteMethodCaller unDeleteUnsealEventsCaller;
        
        /// <summary>
        /// The argument arrays built below carry only positions, not names, so they depend on this
        /// registration order. For example, canBeCancelledNow registers fsRarId, egaisAlcCode and
        /// egaisMarkCode in that order. Every CanBeCancelledNow overload then sends a three-element
        /// array in exactly that order.
        /// </summary>
        internal EgaisUnsealService()
        {
            this.canBeCancelledNowCaller = new RemoteMethodCaller("EgaisUnsealService", "canBeCancelledNow");
            this.canBeCancelledNowCaller.AddArg("fsRarId", typeof(string));
            this.canBeCancelledNowCaller.AddArg("egaisAlcCode", typeof(string));
            this.canBeCancelledNowCaller.AddArg("egaisMarkCode", typeof(string));
            this.deleteUnsealEventsCaller = new RemoteMethodCaller("EgaisUnsealService", "deleteUnsealEvents");
            this.deleteUnsealEventsCaller.AddArg("ids", typeof(System.Collections.Generic.ICollection<System.Guid>));
            this.getEgaisMarkStateUpdateCaller = new RemoteMethodCaller("EgaisUnsealService", "getEgaisMarkStateUpdate");
            // knownRevision is registered as System.Int32, so the int parameter is boxed into the
            // object array unchanged.
            this.getEgaisMarkStateUpdateCaller.AddArg("knownRevision", typeof(System.Int32));
            this.getEgaisMarkStateUpdateCaller.AddArg("fsRarIds", typeof(System.Collections.Generic.ICollection<string>));
            this.getUnsealEventsCaller = new RemoteMethodCaller("EgaisUnsealService", "getUnsealEvents");
            // The registered name fsRarId is singular, yet its type is a string collection. The
            // public GetUnsealEvents overloads use the same name for that parameter.
            this.getUnsealEventsCaller.AddArg("fsRarId", typeof(System.Collections.Generic.ICollection<string>));
            this.getUnsealEventsCaller.AddArg("dateFrom", typeof(System.Nullable<System.DateTime>));
            this.getUnsealEventsCaller.AddArg("dateTo", typeof(System.Nullable<System.DateTime>));
            this.renewUnsealEventsCaller = new RemoteMethodCaller("EgaisUnsealService", "renewUnsealEvents");
            this.renewUnsealEventsCaller.AddArg("ids", typeof(System.Collections.Generic.ICollection<System.Guid>));
            this.unDeleteUnsealEventsCaller = new RemoteMethodCaller("EgaisUnsealService", "unDeleteUnsealEvents");
            this.unDeleteUnsealEventsCaller.AddArg("ids", typeof(System.Collections.Generic.ICollection<System.Guid>));
        }

        
        /// <summary>
        /// Returns a call object typed to bool and supplies no handlers or timeout. The three
        /// values go to CreateCall as separate arguments, in registration order.
        /// </summary>
        public IServiceMethodCall<bool> CanBeCancelledNow(string fsRarId, string egaisAlcCode, string egaisMarkCode)
        {
            return this.canBeCancelledNowCaller.CreateCall<bool>(
                fsRarId,
                egaisAlcCode,
                egaisMarkCode);
        }
        
        /// <summary>
        /// The whole id collection is one argument, and the reply is read as an int.
        /// </summary>
        public IServiceMethodCall<int> DeleteUnsealEvents(System.Collections.Generic.ICollection<System.Guid> ids)
        {
            return this.deleteUnsealEventsCaller.CreateCall<int>(
                ids);
        }
        
        /// <summary>
        /// Both values are passed on unchanged, and fsRarIds is not checked for null or emptiness
        /// here.
        /// </summary>
        public IServiceMethodCall<EgaisMarkStateUpdate> GetEgaisMarkStateUpdate(int knownRevision, System.Collections.Generic.ICollection<string> fsRarIds)
        {
            return this.getEgaisMarkStateUpdateCaller.CreateCall<EgaisMarkStateUpdate>(
                knownRevision,
                fsRarIds);
        }
        
        /// <summary>
        /// A null dateFrom or dateTo is forwarded as a null Nullable&lt;DateTime&gt;. This method
        /// fills in neither bound itself.
        /// </summary>
        public IServiceMethodCall<System.Collections.Generic.List<EgaisUnsealEvent>> GetUnsealEvents(System.Collections.Generic.ICollection<string> fsRarId, System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo)
        {
            return this.getUnsealEventsCaller.CreateCall<System.Collections.Generic.List<EgaisUnsealEvent>>(
                fsRarId,
                dateFrom,
                dateTo);
        }
        
        public IServiceMethodCall<int> RenewUnsealEvents(System.Collections.Generic.ICollection<System.Guid> ids)
        {
            return this.renewUnsealEventsCaller.CreateCall<int>(
                ids);
        }
        
        public IServiceMethodCall<int> UnDeleteUnsealEvents(System.Collections.Generic.ICollection<System.Guid> ids)
        {
            return this.unDeleteUnsealEventsCaller.CreateCall<int>(
                ids);
        }
        
        /// <summary>
        /// The signature lists errorHandler before resultHandler, but CallAsync receives the result
        /// handler first. The method returns void, so any outcome reaches the caller only through
        /// the handlers it passed in.
        /// </summary>
        public void CanBeCancelledNow(string fsRarId, string egaisAlcCode, string egaisMarkCode, AsyncErrorHandler errorHandler, System.Action<bool> resultHandler)
        {
            this.canBeCancelledNowCaller.CallAsync(
                    new object[] { fsRarId, egaisAlcCode, egaisMarkCode },
                    resultHandler, errorHandler);
        }
        
        /// <summary>
        /// Wraps the collection in a one-element array, so the collection itself fills the single
        /// registered ids slot rather than being spread into separate items.
        /// </summary>
        public void DeleteUnsealEvents(System.Collections.Generic.ICollection<System.Guid> ids, AsyncErrorHandler errorHandler, System.Action<int> resultHandler)
        {
            this.deleteUnsealEventsCaller.CallAsync(
                    new object[] { ids },
                    resultHandler, errorHandler);
        }
        
        /// <summary>
        /// knownRevision is boxed ahead of fsRarIds, matching the constructor's registration order.
        /// </summary>
        public void GetEgaisMarkStateUpdate(int knownRevision, System.Collections.Generic.ICollection<string> fsRarIds, AsyncErrorHandler errorHandler, System.Action<EgaisMarkStateUpdate> resultHandler)
        {
            this.getEgaisMarkStateUpdateCaller.CallAsync(
                    new object[] { knownRevision, fsRarIds },
                    resultHandler, errorHandler);
        }
        
        /// <summary>
        /// Three positions are sent even when both dates are null, because the array length must
        /// match the three registered arguments.
        /// </summary>
        public void GetUnsealEvents(System.Collections.Generic.ICollection<string> fsRarId, System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.List<EgaisUnsealEvent>> resultHandler)
        {
            this.getUnsealEventsCaller.CallAsync(
                    new object[] { fsRarId, dateFrom, dateTo },
                    resultHandler, errorHandler);
        }
        
        public void RenewUnsealEvents(System.Collections.Generic.ICollection<System.Guid> ids, AsyncErrorHandler errorHandler, System.Action<int> resultHandler)
        {
            this.renewUnsealEventsCaller.CallAsync(
                    new object[] { ids },
                    resultHandler, errorHandler);
        }
        
        public void UnDeleteUnsealEvents(System.Collections.Generic.ICollection<System.Guid> ids, AsyncErrorHandler errorHandler, System.Action<int> resultHandler)
        {
            this.unDeleteUnsealEventsCaller.CallAsync(
                    new object[] { ids },
                    resultHandler, errorHandler);
        }

        
        /// <summary>
        /// asyncState and requestTimeout go straight to Call. If requestTimeout is omitted, null is
        /// passed, and this class applies no timeout of its own.
        /// </summary>
        public System.Threading.Tasks.Task<bool> CanBeCancelledNow(string fsRarId, string egaisAlcCode, string egaisMarkCode, object asyncState, System.TimeSpan? requestTimeout = null)
        {
            return this.canBeCancelledNowCaller.Call<bool>(
                new object[] { fsRarId, egaisAlcCode, egaisMarkCode }, asyncState, requestTimeout);
        }
        
        public System.Threading.Tasks.Task<int> DeleteUnsealEvents(System.Collections.Generic.ICollection<System.Guid> ids, object asyncState, System.TimeSpan? requestTimeout = null)
        {
            return this.deleteUnsealEventsCaller.Call<int>(
                new object[] { ids }, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// Same argument order as the other two GetEgaisMarkStateUpdate forms. Only the delivery of
        /// the result differs.
        /// </summary>
        public System.Threading.Tasks.Task<EgaisMarkStateUpdate> GetEgaisMarkStateUpdate(int knownRevision, System.Collections.Generic.ICollection<string> fsRarIds, object asyncState, System.TimeSpan? requestTimeout = null)
        {
            return this.getEgaisMarkStateUpdateCaller.Call<EgaisMarkStateUpdate>(
                new object[] { knownRevision, fsRarIds }, asyncState, requestTimeout);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<EgaisUnsealEvent>> GetUnsealEvents(System.Collections.Generic.ICollection<string> fsRarId, System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, object asyncState, System.TimeSpan? requestTimeout = null)
        {
            return this.getUnsealEventsCaller.Call<System.Collections.Generic.List<EgaisUnsealEvent>>(
                new object[] { fsRarId, dateFrom, dateTo }, asyncState, requestTimeout);
        }
        
        public System.Threading.Tasks.Task<int> RenewUnsealEvents(System.Collections.Generic.ICollection<System.Guid> ids, object asyncState, System.TimeSpan? requestTimeout = null)
        {
            return this.renewUnsealEventsCaller.Call<int>(
                new object[] { ids }, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// Shares unDeleteUnsealEventsCaller with the call-object and callback forms above, so all
        /// three reach the same remote method name.
        /// </summary>
        public System.Threading.Tasks.Task<int> UnDeleteUnsealEvents(System.Collections.Generic.ICollection<System.Guid> ids, object asyncState, System.TimeSpan? requestTimeout = null)
        {
            return this.unDeleteUnsealEventsCaller.Call<int>(
                new object[] { ids }, asyncState, requestTimeout);
        }
    }
}
