/*
 * Client-side wrappers for four remote methods registered under "CityService": one with no
 * arguments, one taking a City wrapped in ByValue, and two that set a deleted flag for one city id
 * or for a collection of ids. None of them asks for a typed reply: the call-object and Task forms
 * are typed to object, and the callback form takes a parameterless Action. One readonly
 * RemoteMethodCaller per method is built in the constructor and shared by that method's three
 * forms.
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
    internal class CityService : ICityService
    {
        
        private readonly RemoteMethodCaller forceCitiesExportToBraratroNetCaller;
        private readonly RemoteMethodCaller saveCityCaller;
        private readonly RemoteMethodCaller setCitiesDeletedCaller;
        private readonly RemoteMethodCaller setCityDeletedCaller;
        
        internal CityService()
        {
            // No arguments are registered, so every overload of this method sends an empty array.
            this.forceCitiesExportToBraratroNetCaller = new RemoteMethodCaller("CityService", "forceCitiesExportToBraratroNet");
            this.saveCityCaller = new RemoteMethodCaller("CityService", "saveCity");
            // The argument is registered as ByValue<City>, the same wrapper type that the SaveCity
            // overloads accept. Callers therefore pass a wrapped City, not a bare one.
            this.saveCityCaller.AddArg("city", typeof(Brarovo.Framework.Data.ByValue<City>));
            this.setCitiesDeletedCaller = new RemoteMethodCaller("CityService", "setCitiesDeleted");
            this.setCitiesDeletedCaller.AddArg("citiesIds", typeof(System.Collections.Generic.ICollection<System.Guid>));
            // The deleted flag is the second argument in both deletion methods. One remote method
            // receives both true and false values.
            this.setCitiesDeletedCaller.AddArg("deleted", typeof(System.Boolean));
            this.setCityDeletedCaller = new RemoteMethodCaller("CityService", "setCityDeleted");
            // cityId is a Nullable<Guid>, so a null id can be sent. No check for null is made
            // here.
            this.setCityDeletedCaller.AddArg("cityId", typeof(System.Nullable<System.Guid>));
            this.setCityDeletedCaller.AddArg("deleted", typeof(System.Boolean));
        }

        
        /// <summary>
        /// The call object is typed to object, and no narrower result type is requested.
        /// </summary>
        public IServiceMethodCall<object> ForceCitiesExportToBraratroNet()
        {
            return this.forceCitiesExportToBraratroNetCaller.CreateCall<object>();
        }
        
        public IServiceMethodCall<object> SaveCity(Brarovo.Framework.Data.ByValue<City> city)
        {
            return this.saveCityCaller.CreateCall<object>(
                city);
        }
        
        public IServiceMethodCall<object> SetCitiesDeleted(System.Collections.Generic.ICollection<System.Guid> citiesIds, bool deleted)
        {
            return this.setCitiesDeletedCaller.CreateCall<object>(
                citiesIds,
                deleted);
        }
        
        public IServiceMethodCall<object> SetCityDeleted(System.Nullable<System.Guid> cityId, bool deleted)
        {
            return this.setCityDeletedCaller.CreateCall<object>(
                cityId,
                deleted);
        }
        
        /// <summary>
        /// resultHandler is a parameterless Action, so the callback receives no value from the
        /// remote method.
        /// </summary>
        public void ForceCitiesExportToBraratroNet(AsyncErrorHandler errorHandler, System.Action resultHandler)
        {
            this.forceCitiesExportToBraratroNetCaller.CallAsync(
                    new object[0],
                    resultHandler, errorHandler);
        }
        
        public void SaveCity(Brarovo.Framework.Data.ByValue<City> city, AsyncErrorHandler errorHandler, System.Action resultHandler)
        {
            this.saveCityCaller.CallAsync(
                    new object[] { city },
                    resultHandler, errorHandler);
        }

        /// <summary>
        /// citiesIds goes over as a single collection argument ahead of the boxed deleted flag,
        /// matching the registration order.
        /// </summary>
        public void SetCitiesDeleted(System.Collections.Generic.ICollection<System.Guid> citiesIds, bool deleted, AsyncErrorHandler errorHandler, System.Action resultHandler)
        {
            this.setCitiesDeletedCaller.CallAsync(
                    new object[] { citiesIds, deleted },
                    resultHandler, errorHandler);
        }

        public void SetCityDeleted(System.Nullable<System.Guid> cityId, bool deleted, AsyncErrorHandler errorHandler, System.Action resultHandler)
        {
            this.setCityDeletedCaller.CallAsync(
                    new object[] { cityId, deleted },
                    resultHandler, errorHandler);
        }

        
        /// <summary>
        /// The Task is typed to object, mirroring the call-object form. A null requestTimeout is
        /// passed on unchanged.
        /// </summary>
        public System.Threading.Tasks.Task<object> ForceCitiesExportToBraratroNet(object asyncState, System.TimeSpan? requestTimeout = null)
        {
            return this.forceCitiesExportToBraratroNetCaller.Call<object>(
                new object[0], asyncState, requestTimeout);
        }
        
        public System.Threading.Tasks.Task<object> SaveCity(Brarovo.Framework.Data.ByValue<City> city, object asyncState, System.TimeSpan? requestTimeout = null)
        {
            return this.saveCityCaller.Call<object>(
                new object[] { city }, asyncState, requestTimeout);
        }
        
        public System.Threading.Tasks.Task<object> SetCitiesDeleted(System.Collections.Generic.ICollection<System.Guid> citiesIds, bool deleted, object asyncState, System.TimeSpan? requestTimeout = null)
        {
            return this.setCitiesDeletedCaller.Call<object>(
                new object[] { citiesIds, deleted }, asyncState, requestTimeout);
        }

        /// <summary>
        /// The array order here is cityId, then deleted, which must stay in step with the AddArg
        /// order in the constructor.
        /// </summary>
        public System.Threading.Tasks.Task<object> SetCityDeleted(System.Nullable<System.Guid> cityId, bool deleted, object asyncState, System.TimeSpan? requestTimeout = null)
        {
            return this.setCityDeletedCaller.Call<object>(
                new object[] { cityId, deleted }, asyncState, requestTimeout);
        }
    }
}
