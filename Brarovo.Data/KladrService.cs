/*
 * Wraps four remote methods of the "kladrService" group, one RemoteMethodCaller each, all built
 * and described in the constructor. getAllCities takes no arguments and getCitiesByName takes a
 * name, and both produce a Dictionary<string, KladrObject>. synchronizeCityWithKladr and
 * confirmSynchronizeCityWithKladr take the same nullable city id and string id, and both produce a
 * KladrSynchronizationResult. Every method has a CreateCall form returning IServiceMethodCall<T>,
 * a CallAsync<T> callback form and a Call<T> form returning Task<T>.
 */
using System;

using System.Collections.Generic;

using Brarovo.Framework.Serialization.JsonNet;

namespace Brarovo.Data
{
    class KladrService : IKladrService
    {
        /// <summary>
        /// The fields are readonly, assigned in the constructor and reused by every call.
        /// </summary>
        private readonly RemoteMethodCaller confirmSynchronizeCityWithKladrCaller;

        private readonly RemoteMethodCaller getAllCitiesCaller;

        private readonly RemoteMethodCaller getCitiesByNameCaller;

        private readonly RemoteMethodCaller synchronizeCityWithKladrCaller;

        /// <summary>
        /// The argument order declared here must line up with the object arrays in the overloads.
        /// The two synchronize methods register identical names and types.
        /// </summary>
        internal KladrService()
        {
            this.confirmSynchronizeCityWithKladrCaller = new RemoteMethodCaller("kladrService", "confirmSynchronizeCityWithKladr");
            this.confirmSynchronizeCityWithKladrCaller.AddArg("cityId", typeof(Nullable<Guid>));
            this.confirmSynchronizeCityWithKladrCaller.AddArg("kladrCityId", typeof(string));
            // getAllCities has no AddArg, so its overloads send an empty array.
            this.getAllCitiesCaller = new RemoteMethodCaller("kladrService", "getAllCities");
            this.getCitiesByNameCaller = new RemoteMethodCaller("kladrService", "getCitiesByName");
            this.getCitiesByNameCaller.AddArg("cityName", typeof(string));
            this.synchronizeCityWithKladrCaller = new RemoteMethodCaller("kladrService", "synchronizeCityWithKladr");
            this.synchronizeCityWithKladrCaller.AddArg("cityId", typeof(Nullable<Guid>));
            // cityId comes first as a nullable Guid and kladrCityId second as a string, the same
            // pair that confirmSynchronizeCityWithKladr declares.
            this.synchronizeCityWithKladrCaller.AddArg("kladrCityId", typeof(string));
        }

        /// <summary>
        /// Shares its argument list and result type with SynchronizeCityWithKladr; only the caller,
        /// and with it the remote method name, differs.
        /// </summary>
        public IServiceMethodCall<KladrSynchronizationResult> ConfirmSynchronizeCityWithKladr(Nullable<Guid> cityId, string kladrCityId)
        {
            return this.confirmSynchronizeCityWithKladrCaller.CreateCall<KladrSynchronizationResult>(new object[] {
                        cityId,
                        kladrCityId});
        }

        /// <summary>
        /// The result is keyed by string with KladrObject values, the same dictionary type as
        /// GetCitiesByName.
        /// </summary>
        public IServiceMethodCall<System.Collections.Generic.Dictionary<string, KladrObject>> GetAllCities()
        {
            return this.getAllCitiesCaller.CreateCall<System.Collections.Generic.Dictionary<string, KladrObject>>(new object[] {
});
        }

        /// <summary>
        /// cityName is forwarded as given; null and empty strings are not checked here.
        /// </summary>
        public IServiceMethodCall<System.Collections.Generic.Dictionary<string, KladrObject>> GetCitiesByName(string cityName)
        {
            return this.getCitiesByNameCaller.CreateCall<System.Collections.Generic.Dictionary<string, KladrObject>>(new object[] {
                        cityName});
        }

        public IServiceMethodCall<KladrSynchronizationResult> SynchronizeCityWithKladr(Nullable<Guid> cityId, string kladrCityId)
        {
            return this.synchronizeCityWithKladrCaller.CreateCall<KladrSynchronizationResult>(new object[] {
                        cityId,
                        kladrCityId});
        }

        /// <summary>
        /// resultHandler receives the KladrSynchronizationResult, and CallAsync takes it before
        /// errorHandler.
        /// </summary>
        public void ConfirmSynchronizeCityWithKladr(Nullable<Guid> cityId, string kladrCityId, AsyncErrorHandler errorHandler, Action<KladrSynchronizationResult> resultHandler)
        {
            this.confirmSynchronizeCityWithKladrCaller.CallAsync<KladrSynchronizationResult>(new object[] {
                        cityId,
                        kladrCityId}, resultHandler, errorHandler);
        }

        /// <summary>
        /// Sends an empty argument array, and the dictionary result is delivered to resultHandler.
        /// </summary>
        public void GetAllCities(AsyncErrorHandler errorHandler, Action<System.Collections.Generic.Dictionary<string, KladrObject>> resultHandler)
        {
            this.getAllCitiesCaller.CallAsync<System.Collections.Generic.Dictionary<string, KladrObject>>(new object[] {
}, resultHandler, errorHandler);
        }

        public void GetCitiesByName(string cityName, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.Dictionary<string, KladrObject>> resultHandler)
        {
            this.getCitiesByNameCaller.CallAsync<System.Collections.Generic.Dictionary<string, KladrObject>>(new object[] {
                        cityName}, resultHandler, errorHandler);
        }

        public void SynchronizeCityWithKladr(Nullable<Guid> cityId, string kladrCityId, AsyncErrorHandler errorHandler, Action<KladrSynchronizationResult> resultHandler)
        {
            this.synchronizeCityWithKladrCaller.CallAsync<KladrSynchronizationResult>(new object[] {
                        cityId,
                        kladrCityId}, resultHandler, errorHandler);
        }

        public System.Threading.Tasks.Task<KladrSynchronizationResult> ConfirmSynchronizeCityWithKladr(Nullable<Guid> cityId, string kladrCityId, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.confirmSynchronizeCityWithKladrCaller.Call<KladrSynchronizationResult>(new object[] {
                        cityId,
                        kladrCityId}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Task form of getAllCities: asyncState and an optional requestTimeout, null by default,
        /// pass straight to Call.
        /// </summary>
        public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<string, KladrObject>> GetAllCities(object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.getAllCitiesCaller.Call<System.Collections.Generic.Dictionary<string, KladrObject>>(new object[] {
}, asyncState, requestTimeout);
        }

        /// <summary>
        /// The Task yields the same dictionary type that GetAllCities does.
        /// </summary>
        public System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<string, KladrObject>> GetCitiesByName(string cityName, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.getCitiesByNameCaller.Call<System.Collections.Generic.Dictionary<string, KladrObject>>(new object[] {
                        cityName}, asyncState, requestTimeout);
        }

        /// <summary>
        /// cityId may be null, as its type allows, and it is passed to Call without a check.
        /// </summary>
        public System.Threading.Tasks.Task<KladrSynchronizationResult> SynchronizeCityWithKladr(Nullable<Guid> cityId, string kladrCityId, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.synchronizeCityWithKladrCaller.Call<KladrSynchronizationResult>(new object[] {
                        cityId,
                        kladrCityId}, asyncState, requestTimeout);
        }
    }
}
