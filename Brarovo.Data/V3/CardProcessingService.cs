/*
 * Client side of CardProcessingService's updateMapping operation, reached through a single caller
 * that the constructor creates with one argument, mapping, wrapped in ByValue. The three overloads
 * all send that mapping as the only array entry. They differ only in how the outcome comes back: a
 * call object, error and result callbacks, or a task.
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

    internal class CardProcessingService : ICardProcessingService
    {
        private readonly RemoteMethodCaller updateMappingCaller;

        internal CardProcessingService()
        {
            this.updateMappingCaller = new RemoteMethodCaller("CardProcessingService", "updateMapping");
            // The argument name mapping is passed to the caller as written, and the array in each
            // overload supplies its value.
            this.updateMappingCaller.AddArg("mapping", typeof(ByValue<CardProcessingMapping>));
        }

        public IServiceMethodCall<object> UpdateMapping(ByValue<CardProcessingMapping> mapping)
        {
            return this.updateMappingCaller.CreateCall<object>(new object[] { mapping });
        }


        public void UpdateMapping(ByValue<CardProcessingMapping> mapping, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            // The final null fills the last CallAsync parameter, so no state object is passed on
            // the callback path.
            this.updateMappingCaller.CallAsync(
                new object[] { mapping }, 
                resultHandler, 
                errorHandler, 
                null);
        }

        public Task<object> UpdateMapping(ByValue<CardProcessingMapping> mapping, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.updateMappingCaller.Call<object>(
                new object[] { mapping }, 
                asyncState, 
                requestTimeout);
        }
    }
}
