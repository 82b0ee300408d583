/*
 * Sends two MarketingSourceService operations to the remote side: saving a MarketingSource wrapped
 * in ByValue, and setting a source's deleted flag by id. One caller per operation is built in the
 * constructor, and each operation has three overloads over it. Neither operation has a typed
 * result, so the call-object and Task forms use object and the callback forms use a parameterless
 * Action.
 */
#pragma warning disable 1591

namespace Brarovo.Data.V3 {
    using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
    using System;
    using System.Threading.Tasks;

    internal class MarketingSourceService : IMarketingSourceService {

        private readonly RemoteMethodCaller saveMarketingSourceCaller;
        private readonly RemoteMethodCaller setMarketingSourceDeletedCaller;

        internal MarketingSourceService() {
            saveMarketingSourceCaller = new RemoteMethodCaller("MarketingSourceService", "saveMarketingSource");
            saveMarketingSourceCaller.AddArg("marketingSource", typeof(Brarovo.Framework.Data.ByValue<MarketingSource>));
            setMarketingSourceDeletedCaller = new RemoteMethodCaller("MarketingSourceService", "setMarketingSourceDeleted");
            setMarketingSourceDeletedCaller.AddArg("marketingSourceId", typeof(System.Nullable<System.Guid>));
            // setMarketingSourceDeleted takes the id, then the flag, so one remote method serves
            // both values of deleted. The arrays below follow that order.
            setMarketingSourceDeletedCaller.AddArg("deleted", typeof(bool));
        }

        public IServiceMethodCall<object> SaveMarketingSource(Brarovo.Framework.Data.ByValue<MarketingSource> marketingSource) {
            return saveMarketingSourceCaller.CreateCall<object>(new object[] { marketingSource });
        }

        public IServiceMethodCall<object> SetMarketingSourceDeleted(Nullable<Guid> marketingSourceId, bool deleted) {
            return setMarketingSourceDeletedCaller.CreateCall<object>(new object[] { marketingSourceId, deleted });
        }

        /// <summary>
        /// Non-generic CallAsync with a parameterless resultHandler, passed ahead of errorHandler
        /// even though the signature lists them the other way round.
        /// </summary>
        public void SaveMarketingSource(Brarovo.Framework.Data.ByValue<MarketingSource> marketingSource, AsyncErrorHandler errorHandler, System.Action resultHandler) {
            saveMarketingSourceCaller.CallAsync(new object[] { marketingSource }, resultHandler, errorHandler);
        }

        public void SetMarketingSourceDeleted(Nullable<Guid> marketingSourceId, bool deleted, AsyncErrorHandler errorHandler, System.Action resultHandler) {
            setMarketingSourceDeletedCaller.CallAsync(new object[] { marketingSourceId, deleted }, resultHandler, errorHandler);
        }

        public Task<object> SaveMarketingSource(Brarovo.Framework.Data.ByValue<MarketingSource> marketingSource, object asyncState, TimeSpan? requestTimeout = default) {
            return saveMarketingSourceCaller.Call<object>(new object[] { marketingSource }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Task&lt;object&gt; form. marketingSourceId may be null and is forwarded as is, together
        /// with asyncState and the optional timeout.
        /// </summary>
        public Task<object> SetMarketingSourceDeleted(Nullable<Guid> marketingSourceId, bool deleted, object asyncState, TimeSpan? requestTimeout = default) {
            return setMarketingSourceDeletedCaller.Call<object>(new object[] { marketingSourceId, deleted }, asyncState, requestTimeout);
        }
    }
}

#pragma warning restore 1591
