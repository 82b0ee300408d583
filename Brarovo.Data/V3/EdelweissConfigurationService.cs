/*
 * Client side of EdelweissConfigurationService's updateMapping operation, using one caller that
 * the constructor creates with a single ByValue<EdelweissMapping> argument named mapping. Every
 * overload sends the mapping as the only array entry. They differ only in whether a call object,
 * callbacks or a task reports the outcome.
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

    internal class EdelweissConfigurationService : IEdelweissConfigurationService
    {
        private readonly RemoteMethodCaller updateMappingCaller;

        internal EdelweissConfigurationService()
        {
            // The service and method names go to RemoteMethodCaller as literal strings, so
            // renaming the C# method does not change what is requested.
            this.updateMappingCaller = new RemoteMethodCaller("EdelweissConfigurationService", "updateMapping");
            this.updateMappingCaller.AddArg("mapping", typeof(ByValue<EdelweissMapping>));
        }

        public IServiceMethodCall<object> UpdateMapping(ByValue<EdelweissMapping> mapping)
        {
            return this.updateMappingCaller.CreateCall<object>(new object[] { mapping });
        }


        public void UpdateMapping(ByValue<EdelweissMapping> mapping, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            // There is no typed result, so the non-generic CallAsync with a parameterless Action
            // is used; the trailing null fills its last parameter.
            this.updateMappingCaller.CallAsync(
                new object[] { mapping }, 
                resultHandler, 
                errorHandler, 
                null);
        }

        public Task<object> UpdateMapping(ByValue<EdelweissMapping> mapping, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.updateMappingCaller.Call<object>(
                new object[] { mapping }, 
                asyncState, 
                requestTimeout);
        }
    }
}
