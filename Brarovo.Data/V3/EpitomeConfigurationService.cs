/*
 * Client side of EpitomeConfigurationService's updateMapping operation, sent through a single
 * caller that three overloads share. The constructor registers one argument, mapping, of type
 * ByValue<EpitomeMapping>. Each overload passes that value as the only array entry and returns a
 * call object, invokes callbacks, or returns a task.
 */
namespace Brarovo.Data.V3
{
    using System;
    using System.Reactive;
    using System.Reactive.Linq;
    using System.Reactive.Subjects;
    using System.Threading.Tasks;
    using Brarovo.Common.ServiceModel.Client;
    using Brarovo.Framework;
    using Brarovo.Framework.Common;
    using Brarovo.Framework.Common.XmlSerialization;
    using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
    using Brarovo.Framework.Data;
    using Brarovo.Framework.Data.RelationServices;
    using Brarovo.Framework.Data.SpecialEntities;

    internal class EpitomeConfigurationService : IEpitomeConfigurationService
    {
        private readonly RemoteMethodCaller updateMappingCaller;

        internal EpitomeConfigurationService()
        {
            this.updateMappingCaller = new RemoteMethodCaller("EpitomeConfigurationService", "updateMapping");
            // The overloads below take the same ByValue<EpitomeMapping> type registered here and
            // place it as the array's single value.
            this.updateMappingCaller.AddArg("mapping", typeof(ByValue<EpitomeMapping>));
        }

        public IServiceMethodCall<object> UpdateMapping(ByValue<EpitomeMapping> mapping)
        {
            return this.updateMappingCaller.CreateCall<object>(new object[] { mapping });
        }


        public void UpdateMapping(ByValue<EpitomeMapping> mapping, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.updateMappingCaller.CallAsync(
                new object[] { mapping }, 
                resultHandler, 
                errorHandler, 
                null);
        }

        /// <summary>
        /// The task carries object because there is no typed result; asyncState and the optional
        /// timeout, which is null when omitted, go to Call.
        /// </summary>
        public Task<object> UpdateMapping(ByValue<EpitomeMapping> mapping, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.updateMappingCaller.Call<object>(
                new object[] { mapping }, 
                asyncState, 
                requestTimeout);
        }
    }
}
