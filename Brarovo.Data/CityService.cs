/*
 * Exposes four remote methods of the "city" group as typed C# calls, each backed by one
 * RemoteMethodCaller that the constructor creates and describes once. Every method comes in three
 * forms that differ only in how the call is made: CreateCall returns an IServiceMethodCall<T>,
 * CallAsync takes an error handler and a result callback, and Call returns a Task<T> with an async
 * state and an optional timeout. All three forms pack their parameters into an object array in the
 * order the constructor registered them with AddArg. None of these methods yields a value, so
 * object is the result type throughout.
 */
using System;

using System.Collections.Generic;

using Brarovo.Framework.Data;

using Brarovo.Framework.Serialization.JsonNet;

namespace Brarovo.Data
{
    class CityService : ICityService
    {
        /// <summary>
        /// Set once in the constructor and shared by every overload of its method, so the class
        /// keeps no other state between calls.
        /// </summary>
        private readonly RemoteMethodCaller forceCitiesExportToBraratroNetCaller;

        private readonly RemoteMethodCaller saveCityCaller;

        private readonly RemoteMethodCaller setCitiesDeletedCaller;

        private readonly RemoteMethodCaller setCityDeletedCaller;

        /// <summary>
        /// Internal, so only code in this assembly creates the service. Each overload's object
        /// array lines up position by position with the argument names and types declared here, so
        /// adding a parameter means changing this list and all three overloads together.
        /// </summary>
        internal CityService()
        {
            // No AddArg follows, which is why every ForceCitiesExportToBraratroNet overload passes
            // an empty array.
            this.forceCitiesExportToBraratroNetCaller = new RemoteMethodCaller("city", "forceCitiesExportToBraratroNet");
            this.saveCityCaller = new RemoteMethodCaller("city", "saveCity");
            this.saveCityCaller.AddArg("city", typeof(ByValue<City>));
            this.setCitiesDeletedCaller = new RemoteMethodCaller("city", "setCitiesDeleted");
            // The batch form takes a collection of ids and then one deleted flag, registered in
            // that order; SetCityDeleted mirrors it with a single nullable id.
            this.setCitiesDeletedCaller.AddArg("citiesIds", typeof(System.Collections.Generic.ICollection<Guid>));
            this.setCitiesDeletedCaller.AddArg("deleted", typeof(bool));
            this.setCityDeletedCaller = new RemoteMethodCaller("city", "setCityDeleted");
            this.setCityDeletedCaller.AddArg("cityId", typeof(Nullable<Guid>));
            this.setCityDeletedCaller.AddArg("deleted", typeof(bool));
        }

        public IServiceMethodCall<object> ForceCitiesExportToBraratroNet()
        {
            return this.forceCitiesExportToBraratroNetCaller.CreateCall<object>(new object[] {
});
        }

        public IServiceMethodCall<object> SaveCity(Brarovo.Framework.Data.ByValue<City> city)
        {
            return this.saveCityCaller.CreateCall<object>(new object[] {
                        city});
        }

        public IServiceMethodCall<object> SetCitiesDeleted(System.Collections.Generic.ICollection<Guid> citiesIds, bool deleted)
        {
            return this.setCitiesDeletedCaller.CreateCall<object>(new object[] {
                        citiesIds,
                        deleted});
        }

        public IServiceMethodCall<object> SetCityDeleted(Nullable<Guid> cityId, bool deleted)
        {
            return this.setCityDeletedCaller.CreateCall<object>(new object[] {
                        cityId,
                        deleted});
        }

        /// <summary>
        /// CallAsync receives resultHandler before errorHandler, the reverse of this method's
        /// parameter order. The non-generic overload and a plain Action fit a call with no result.
        /// </summary>
        public void ForceCitiesExportToBraratroNet(AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.forceCitiesExportToBraratroNetCaller.CallAsync(new object[] {
}, resultHandler, errorHandler);
        }

        public void SaveCity(Brarovo.Framework.Data.ByValue<City> city, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.saveCityCaller.CallAsync(new object[] {
                        city}, resultHandler, errorHandler);
        }

        public void SetCitiesDeleted(System.Collections.Generic.ICollection<Guid> citiesIds, bool deleted, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.setCitiesDeletedCaller.CallAsync(new object[] {
                        citiesIds,
                        deleted}, resultHandler, errorHandler);
        }

        public void SetCityDeleted(Nullable<Guid> cityId, bool deleted, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.setCityDeletedCaller.CallAsync(new object[] {
                        cityId,
                        deleted}, resultHandler, errorHandler);
        }

        /// <summary>
        /// asyncState and requestTimeout pass straight through to Call; leaving the timeout out
        /// sends null.
        /// </summary>
        public System.Threading.Tasks.Task<object> ForceCitiesExportToBraratroNet(object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.forceCitiesExportToBraratroNetCaller.Call<object>(new object[] {
}, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<object> SaveCity(Brarovo.Framework.Data.ByValue<City> city, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.saveCityCaller.Call<object>(new object[] {
                        city}, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<object> SetCitiesDeleted(System.Collections.Generic.ICollection<Guid> citiesIds, bool deleted, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.setCitiesDeletedCaller.Call<object>(new object[] {
                        citiesIds,
                        deleted}, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<object> SetCityDeleted(Nullable<Guid> cityId, bool deleted, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.setCityDeletedCaller.Call<object>(new object[] {
                        cityId,
                        deleted}, asyncState, requestTimeout);
        }
    }
}
