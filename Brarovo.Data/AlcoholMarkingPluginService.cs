/*
 * Wraps one remote method, named by the strings "alcoholMarkingPlugin" and "getNomenclature",
 * behind three entry points that differ only in how the result comes back: as an
 * IServiceMethodCall, through callbacks, or as a Task. All three use the one caller built in the
 * constructor. Each passes an empty argument array, because that caller registers no arguments.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brarovo.Data
{
    internal class AlcoholMarkingPluginService : IAlcoholMarkingPluginService
    {
        private readonly RemoteMethodCaller getNomenclatureCaller;

        internal AlcoholMarkingPluginService()
        {
            this.getNomenclatureCaller = new RemoteMethodCaller("alcoholMarkingPlugin", "getNomenclature");
        }
        public IServiceMethodCall<List<AlcoholMarkingPluginNomenclatureItemDto>> GetNomenclature()
        {
            return this.getNomenclatureCaller.CreateCall<List<AlcoholMarkingPluginNomenclatureItemDto>>(new object[0]);
        }
        public void GetNomenclature(AsyncErrorHandler errorHandler, Action<List<AlcoholMarkingPluginNomenclatureItemDto>> resultHandler)
        {
            this.getNomenclatureCaller.CallAsync<List<AlcoholMarkingPluginNomenclatureItemDto>>(new object[0], resultHandler, errorHandler);
        }
        public Task<List<AlcoholMarkingPluginNomenclatureItemDto>> GetNomenclature(object asyncState, TimeSpan? requestTimeout = null)
        {
            return this.getNomenclatureCaller.Call<List<AlcoholMarkingPluginNomenclatureItemDto>>(new object[0], asyncState, requestTimeout);
        }
    }
}
