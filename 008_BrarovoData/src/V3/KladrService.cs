/*
 * Client-side wrappers for four remote methods registered under "KladrService": two that take a
 * nullable city id and a kladrCityId string, one that takes a city name, and one that takes no
 * arguments. The constructor creates one readonly RemoteMethodCaller per method and registers its
 * arguments by name and type. getAllCities is the only one registered with no arguments. Each
 * method is offered as a call object, a callback form and a Task form, and all of them send values
 * in the registered order.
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
    internal class KladrService : IKladrService
    {
        
        /// <summary>
        /// confirmSynchronizeCityWithKladrCaller and synchronizeCityWithKladrCaller register
        /// identical argument lists and differ only in the remote method name they target.
        /// </summary>
        private readonly RemoteMethodCaller confirmSynchronizeCityWithKladrCaller;
        private readonly RemoteMethodCaller getAllCitiesCaller;
        private readonly RemoteMethodCaller getCitiesByNameCaller;
        private readonly RemoteMethodCaller synchronizeCityWithKladrCaller;
        
        internal KladrService()
        {
            this.confirmSynchronizeCityWithKladrCaller = new RemoteMethodCaller("KladrService", "confirmSynchronizeCityWithKladr");
            // cityId is registered as Nullable<Guid>, so a null id can be placed in the array.
            this.confirmSynchronizeCityWithKladrCaller.AddArg("cityId", typeof(System.Nullable<System.Guid>));
            this.confirmSynchronizeCityWithKladrCaller.AddArg("kladrCityId", typeof(string));
            // No AddArg follows this caller, so its argument list stays empty. Its overloads send
            // either no values or new object[0].
            this.getAllCitiesCaller = new RemoteMethodCaller("KladrService", "getAllCities");
            this.getCitiesByNameCaller = new RemoteMethodCaller("KladrService", "getCitiesByName");
            this.getCitiesByNameCaller.AddArg("cityName", typeof(string));
            this.synchronizeCityWithKladrCaller = new RemoteMethodCaller("KladrService", "synchronizeCityWithKladr");
            this.synchronizeCityWithKladrCaller.AddArg("cityId", typeof(System.Nullable<System.Guid>));
            this.synchronizeCityWithKladrCaller.AddArg("kladrCityId", typeof(string));
        }
        
        /// <summary>
        /// Takes the same parameters and result type as SynchronizeCityWithKladr. Choosing the
        /// wrong one of the two therefore reaches the other remote method without any compile-time
        /// error.
        /// </summary>
        public IServiceMethodCall<KladrSynchronizationResult> ConfirmSynchronizeCityWithKladr(System.Nullable<System.Guid> cityId, string kladrCityId)
        {
            return this.confirmSynchronizeCityWithKladrCaller.CreateCall<KladrSynchronizationResult>(
                cityId,
                kladrCityId);
        }
        
        /// <summary>
        /// CreateCall gets no values, which matches the empty registration. The reply is read as a
        /// dictionary keyed by string.
        /// </summary>
        public IServiceMethodCall<System.Collections.Generic.Dictionary<string,KladrObject>> GetAllCities()
        {
            return this.getAllCitiesCaller.CreateCall<System.Collections.Generic.Dictionary<string, KladrObject>>();
        }
        
        /// <summary>
        /// cityName is forwarded as given, without trimming or a null check in this class.
        /// </summary>
        public IServiceMethodCall<System.Collections.Generic.Dictionary<string,KladrObject>> GetCitiesByName(string cityName)
        {
            return this.getCitiesByNameCaller.CreateCall<System.Collections.Generic.Dictionary<string, KladrObject>>(
                cityName);
        }
        
        /// <summary>
        /// Uses the separate synchronizeCityWithKladr caller, even though its signature is
        /// identical to ConfirmSynchronizeCityWithKladr.
        /// </summary>
        public IServiceMethodCall<KladrSynchronizationResult> SynchronizeCityWithKladr(System.Nullable<System.Guid> cityId, string kladrCityId)
        {
            return this.synchronizeCityWithKladrCaller.CreateCall<KladrSynchronizationResult>(
                cityId,
                kladrCityId);
        }
        
        /// <summary>
        /// The callback receives the same KladrSynchronizationResult type that the other forms
        /// return. CallAsync takes resultHandler before errorHandler.
        /// </summary>
        public void ConfirmSynchronizeCityWithKladr(System.Nullable<System.Guid> cityId, string kladrCityId, AsyncErrorHandler errorHandler, System.Action<KladrSynchronizationResult> resultHandler)
        {
            this.confirmSynchronizeCityWithKladrCaller.CallAsync(
                    new object[] { cityId, kladrCityId },
                    resultHandler, errorHandler);
        }

        /// <summary>
        /// An empty array, not null, fills the argument position, which is consistent with zero
        /// registered arguments.
        /// </summary>
        public void GetAllCities(AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<string,KladrObject>> resultHandler)
        {
            this.getAllCitiesCaller.CallAsync(
                    new object[0],
                    resultHandler, errorHandler);
        }

        /// <summary>
        /// A single-element array carries cityName into the one registered slot.
        /// </summary>
        public void GetCitiesByName(string cityName, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.Dictionary<string,KladrObject>> resultHandler)
        {
            this.getCitiesByNameCaller.CallAsync(
                    new object[] { cityName },
                    resultHandler, errorHandler);
        }

        public void SynchronizeCityWithKladr(System.Nullable<System.Guid> cityId, string kladrCityId, AsyncErrorHandler errorHandler, System.Action<KladrSynchronizationResult> resultHandler)
        {
            this.synchronizeCityWithKladrCaller.CallAsync(
                    new object[] { cityId, kladrCityId },
                    resultHandler, errorHandler);
        }

        
        /// <summary>
        /// A requestTimeout left at its null default is passed on to Call as null.
        /// </summary>
        public System.Threading.Tasks.Task<KladrSynchronizationResult> ConfirmSynchronizeCityWithKladr(System.Nullable<System.Guid> cityId, string kladrCityId, object asyncState, System.TimeSpan? requestTimeout = null)
        {
            return this.confirmSynchronizeCityWithKladrCaller.Call<KladrSynchronizationResult>(
                new object[] { cityId, kladrCityId }, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// The empty array matches getAllCities having no registered arguments. Only asyncState and
        /// the timeout vary between calls.
        /// </summary>
        public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<string,KladrObject>> GetAllCities(object asyncState, System.TimeSpan? requestTimeout = null)
        {
            return this.getAllCitiesCaller.Call<System.Collections.Generic.Dictionary<string, KladrObject>>(
                new object[0], asyncState, requestTimeout);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<string,KladrObject>> GetCitiesByName(string cityName, object asyncState, System.TimeSpan? requestTimeout = null)
        {
            return this.getCitiesByNameCaller.Call<System.Collections.Generic.Dictionary<string, KladrObject>>(
                new object[] { cityName }, asyncState, requestTimeout);
        }

        /// <summary>
        /// The Task form of the synchronize method sends the same two-element array as the other
        /// forms, city id first.
        /// </summary>
        public System.Threading.Tasks.Task<KladrSynchronizationResult> SynchronizeCityWithKladr(System.Nullable<System.Guid> cityId, string kladrCityId, object asyncState, System.TimeSpan? requestTimeout = null)
        {
            return this.synchronizeCityWithKladrCaller.Call<KladrSynchronizationResult>(
                new object[] { cityId, kladrCityId }, asyncState, requestTimeout);
        }
    }
}
