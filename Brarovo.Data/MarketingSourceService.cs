/*
 * Sends marketing source changes to the remote marketingSource service: saving a source, and
 * setting its deleted flag. Each of the two remote methods has a RemoteMethodCaller set up in the
 * constructor and is exposed through CreateCall, CallAsync and Call. Neither method has a typed
 * result, so the call objects and Tasks use object and the callback overloads take a plain Action.
 */
namespace Brarovo.Data
{
    using System;
    using System.Threading.Tasks;

    using NodaTime;

    using Brarovo.Framework.Common;
    using Brarovo.Framework.Data;

    class MarketingSourceService : IMarketingSourceService
    {
        readonly RemoteMethodCaller saveMarketingSourceCaller;
        readonly RemoteMethodCaller setMarketingSourceDeletedCaller;

        internal MarketingSourceService()
        {
            saveMarketingSourceCaller = new RemoteMethodCaller("marketingSource", "saveMarketingSource");
            saveMarketingSourceCaller.AddArg("marketingSource", typeof(Brarovo.Framework.Data.ByValue<MarketingSource >));
            setMarketingSourceDeletedCaller = new RemoteMethodCaller("marketingSource", "setMarketingSourceDeleted");
            setMarketingSourceDeletedCaller.AddArg("marketingSourceId", typeof(Guid?));
            // The id comes before the deleted flag, and every overload passes them in that order.
            // The flag is sent as given, whether true or false.
            setMarketingSourceDeletedCaller.AddArg("deleted", typeof(bool));
        }

        public IServiceMethodCall< object > SaveMarketingSource( Brarovo.Framework.Data.ByValue<MarketingSource > marketingSource)
        {
            return saveMarketingSourceCaller.CreateCall<object>(marketingSource);
        }

        public IServiceMethodCall< object > SetMarketingSourceDeleted( Guid? marketingSourceId, bool deleted)
        {
            return setMarketingSourceDeletedCaller.CreateCall<object>(marketingSourceId, deleted);
        }


        /// <summary>
        /// Callback overloads use the non-generic CallAsync, so resultHandler receives no value.
        /// </summary>
        public void SaveMarketingSource(Brarovo.Framework.Data.ByValue<MarketingSource > marketingSource, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            saveMarketingSourceCaller.CallAsync(new object[]{marketingSource}, resultHandler, errorHandler);
        }

        public void SetMarketingSourceDeleted(Guid? marketingSourceId, bool deleted, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            setMarketingSourceDeletedCaller.CallAsync(new object[]{marketingSourceId, deleted}, resultHandler, errorHandler);
        }



        public Task< object > SaveMarketingSource(Brarovo.Framework.Data.ByValue<MarketingSource > marketingSource, object asyncState, TimeSpan? requestTimeout = null)
        {
            return saveMarketingSourceCaller.Call< object >(new object[]{marketingSource}, asyncState, requestTimeout);
        }
        /// <summary>
        /// The nullable id is boxed into the array as is, so a null id becomes a null element.
        /// </summary>
        public Task< object > SetMarketingSourceDeleted(Guid? marketingSourceId, bool deleted, object asyncState, TimeSpan? requestTimeout = null)
        {
            return setMarketingSourceDeletedCaller.Call< object >(new object[]{marketingSourceId, deleted}, asyncState, requestTimeout);
        }
    }
}
