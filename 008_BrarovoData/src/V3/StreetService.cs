/*
 * Client proxy for six StreetService operations: fetch one street by id, fetch streets for a
 * revision, save, search, and set the deleted flag on one or many streets. The constructor builds
 * one RemoteMethodCaller per operation and registers its argument names and types in order. Each
 * operation then has three overloads that share its caller: one returns a call object, one takes
 * an error handler and a result callback, and one returns a task with optional state and timeout.
 * In every overload the argument array lists its values in the order the constructor registered
 * them.
 */
namespace Brarovo.Data.V3
{
    using System;
    using System.Collections.Generic;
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

    internal class StreetService : IStreetService
    {
        /// <summary>
        /// One caller per remote operation; all six are set up in the constructor and, being
        /// readonly, are never replaced.
        /// </summary>
        private readonly RemoteMethodCaller getStreetCaller;
        private readonly RemoteMethodCaller getStreetsCaller;
        private readonly RemoteMethodCaller saveStreetCaller;
        private readonly RemoteMethodCaller searchStreetCaller;
        private readonly RemoteMethodCaller setStreetDeletedCaller;
        private readonly RemoteMethodCaller setStreetsDeletedCaller;

        /// <summary>
        /// The argument names and types registered here pair with the object arrays built in the
        /// methods below, which list their values in the same order. An added or reordered argument
        /// should therefore change both places together.
        /// </summary>
        internal StreetService()
        {
            this.getStreetCaller = new RemoteMethodCaller("StreetService", "getStreet");
            // streetId is nullable, so a call may carry no id at all.
            this.getStreetCaller.AddArg("streetId", typeof(Nullable<Guid>));
            this.getStreetsCaller = new RemoteMethodCaller("StreetService", "getStreets");
            // revision is a plain int, so it is always sent as a number, zero included.
            this.getStreetsCaller.AddArg("revision", typeof(int));
            this.saveStreetCaller = new RemoteMethodCaller("StreetService", "saveStreet");
            this.saveStreetCaller.AddArg("street", typeof(Street));
            this.searchStreetCaller = new RemoteMethodCaller("StreetService", "searchStreet");
            this.searchStreetCaller.AddArg("request", typeof(StreetSearchRequest));
            this.setStreetDeletedCaller = new RemoteMethodCaller("StreetService", "setStreetDeleted");
            this.setStreetDeletedCaller.AddArg("streetId", typeof(Nullable<Guid>));
            // The deleted flag is sent as given, so the same operation both sets and clears it.
            this.setStreetDeletedCaller.AddArg("deleted", typeof(bool));
            this.setStreetsDeletedCaller = new RemoteMethodCaller("StreetService", "setStreetsDeleted");
            // The collection is registered under the name streetId, the same name the
            // single-street operation uses; that literal is what goes to RemoteMethodCaller.
            this.setStreetsDeletedCaller.AddArg("streetId", typeof(ICollection<Guid>));
            this.setStreetsDeletedCaller.AddArg("deleted", typeof(bool));
        }

        /// <summary>
        /// Wraps the nullable id as the only argument; the call object is typed to return one
        /// Street.
        /// </summary>
        public IServiceMethodCall<Street> GetStreet(Nullable<Guid> streetId)
        {
            return this.getStreetCaller.CreateCall<Street>(new object[] { streetId });
        }

        public IServiceMethodCall<ICollection<Street>> GetStreets(int revision)
        {
            return this.getStreetsCaller.CreateCall<ICollection<Street>>(new object[] { revision });
        }

        public IServiceMethodCall<object> SaveStreet(Street street)
        {
            return this.saveStreetCaller.CreateCall<object>(new object[] { street });
        }

        public IServiceMethodCall<Street> SearchStreet(StreetSearchRequest request)
        {
            // Search is typed to return a single Street for a request, not a collection.
            return this.searchStreetCaller.CreateCall<Street>(new object[] { request });
        }

        public IServiceMethodCall<object> SetStreetDeleted(Nullable<Guid> streetId, bool deleted)
        {
            // Arguments go in registered order: the id first, then the deleted flag.
            return this.setStreetDeletedCaller.CreateCall<object>(new object[] { streetId, deleted });
        }

        public IServiceMethodCall<object> SetStreetsDeleted(ICollection<Guid> streetId, bool deleted)
        {
            return this.setStreetsDeletedCaller.CreateCall<object>(new object[] { streetId, deleted });
        }


        /// <summary>
        /// Callback overloads pass resultHandler, then errorHandler, then a trailing null to
        /// CallAsync; the typed CallAsync&lt;Street&gt; lets the result reach the
        /// Action&lt;Street&gt; handler.
        /// </summary>
        public void GetStreet(Nullable<Guid> streetId, AsyncErrorHandler errorHandler, Action<Street> resultHandler)
        {
            this.getStreetCaller.CallAsync<Street>(
                new object[] { streetId }, 
                resultHandler, 
                errorHandler, 
                null);
        }

        public void GetStreets(int revision, AsyncErrorHandler errorHandler, Action<ICollection<Street>> resultHandler)
        {
            this.getStreetsCaller.CallAsync<ICollection<Street>>(
                new object[] { revision }, 
                resultHandler, 
                errorHandler, 
                null);
        }

        /// <summary>
        /// Operations with no typed result use the non-generic CallAsync with a parameterless
        /// Action.
        /// </summary>
        public void SaveStreet(Street street, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.saveStreetCaller.CallAsync(
                new object[] { street }, 
                resultHandler, 
                errorHandler, 
                null);
        }

        public void SearchStreet(StreetSearchRequest request, AsyncErrorHandler errorHandler, Action<Street> resultHandler)
        {
            this.searchStreetCaller.CallAsync<Street>(
                new object[] { request }, 
                resultHandler, 
                errorHandler, 
                null);
        }

        public void SetStreetDeleted(Nullable<Guid> streetId, bool deleted, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.setStreetDeletedCaller.CallAsync(
                new object[] { streetId, deleted }, 
                resultHandler, 
                errorHandler, 
                null);
        }

        public void SetStreetsDeleted(ICollection<Guid> streetId, bool deleted, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.setStreetsDeletedCaller.CallAsync(
                new object[] { streetId, deleted }, 
                resultHandler, 
                errorHandler, 
                null);
        }

        /// <summary>
        /// Task overloads forward asyncState and the timeout to Call; leaving requestTimeout out
        /// passes null.
        /// </summary>
        public Task<Street> GetStreet(Nullable<Guid> streetId, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.getStreetCaller.Call<Street>(
                new object[] { streetId }, 
                asyncState, 
                requestTimeout);
        }

        public Task<ICollection<Street>> GetStreets(int revision, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.getStreetsCaller.Call<ICollection<Street>>(
                new object[] { revision }, 
                asyncState, 
                requestTimeout);
        }

        public Task<object> SaveStreet(Street street, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.saveStreetCaller.Call<object>(
                new object[] { street }, 
                asyncState, 
                requestTimeout);
        }

        public Task<Street> SearchStreet(StreetSearchRequest request, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.searchStreetCaller.Call<Street>(
                new object[] { request }, 
                asyncState, 
                requestTimeout);
        }

        public Task<object> SetStreetDeleted(Nullable<Guid> streetId, bool deleted, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.setStreetDeletedCaller.Call<object>(
                new object[] { streetId, deleted }, 
                asyncState, 
                requestTimeout);
        }

        /// <summary>
        /// Same shape as the single-street form, with the whole id collection as the first array
        /// entry.
        /// </summary>
        public Task<object> SetStreetsDeleted(ICollection<Guid> streetId, bool deleted, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.setStreetsDeletedCaller.Call<object>(
                new object[] { streetId, deleted }, 
                asyncState, 
                requestTimeout);
        }
    }
}
