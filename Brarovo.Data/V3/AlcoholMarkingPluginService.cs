/*
 * Client-side proxy for the remote AlcoholMarkingPluginService. Its one getNomenclature operation
 * takes no arguments and yields a List of nomenclature item DTOs, offered in CreateCall, callback
 * and Task forms.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using System.Runtime.Serialization; using System.Xml;

using System.Threading.Tasks;
using Brarovo.Framework.Common.Streams;namespace Brarovo.Data.V3
{
    internal class AlcoholMarkingPluginService : IAlcoholMarkingPluginService{

        private readonly RemoteMethodCaller getNomenclatureCaller;

        internal AlcoholMarkingPluginService()
        {
            // No AddArg calls follow because the remote method is registered with no arguments.
            this.getNomenclatureCaller = new RemoteMethodCaller("AlcoholMarkingPluginService", "getNomenclature");
        }

        public IServiceMethodCall<System.Collections.Generic.List<AlcoholMarkingPluginNomenclatureItemDto>> GetNomenclature()
        {
            // An explicit empty object array stands for the missing arguments. The callback and
            // Task forms pass the same empty array.
            return this.getNomenclatureCaller.CreateCall<System.Collections.Generic.List<AlcoholMarkingPluginNomenclatureItemDto>>(new object[0]);
        }

        public void GetNomenclature(AsyncErrorHandler errorHandler, Action<System.Collections.Generic.List<AlcoholMarkingPluginNomenclatureItemDto>> resultHandler)
        {
            getNomenclatureCaller.CallAsync<System.Collections.Generic.List<AlcoholMarkingPluginNomenclatureItemDto>>(new object[0], resultHandler, errorHandler, null);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<AlcoholMarkingPluginNomenclatureItemDto>> GetNomenclature(object asyncState, TimeSpan? requestTimeout = default)
        {
            return getNomenclatureCaller.Call<System.Collections.Generic.List<AlcoholMarkingPluginNomenclatureItemDto>>(new object[0], asyncState, requestTimeout);
        }

    }
}
