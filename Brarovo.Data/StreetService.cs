/*
 * Client for the "street" remote service: fetching one street by id, fetching streets by revision,
 * saving, searching with a request object, and setting the deleted flag on one street or on many.
 * The constructor builds one caller per method and registers its argument names and types. The
 * call-object, callback and Task overloads of each method share that caller and send their values
 * as an unnamed array in the registered order. Writes are typed as returning object with plain
 * Action callbacks, while reads return a Street or a collection of Street.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Brarovo;
using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;
using NodaTime;
using System.Reactive;

namespace Brarovo.Data
{
	internal class StreetService: IStreetService
	{
		/// <summary>
		/// Six callers, one per remote method, all readonly and assigned in the constructor before
		/// any overload can use them.
		/// </summary>
		[NotNull] private readonly RemoteMethodCaller getStreetCaller;
		[NotNull] private readonly RemoteMethodCaller getStreetsCaller;
		[NotNull] private readonly RemoteMethodCaller saveStreetCaller;
		[NotNull] private readonly RemoteMethodCaller searchStreetCaller;
		[NotNull] private readonly RemoteMethodCaller setStreetDeletedCaller;
		[NotNull] private readonly RemoteMethodCaller setStreetsDeletedCaller;

		internal StreetService()
		{
			getStreetCaller = new RemoteMethodCaller("street", "getStreet");
			// streetId is a nullable Guid, so a null id is passed through to the remote call as
			// is.
			getStreetCaller.AddArg("streetId", typeof(Guid?));

			getStreetsCaller = new RemoteMethodCaller("street", "getStreets");
			// revision is a plain int and is always sent as a value, never null.
			getStreetsCaller.AddArg("revision", typeof(int));

			saveStreetCaller = new RemoteMethodCaller("street", "saveStreet");
			saveStreetCaller.AddArg("street", typeof(Street));

			searchStreetCaller = new RemoteMethodCaller("street", "searchStreet");
			// The search takes a single StreetSearchRequest and is typed to return one Street, not
			// a collection.
			searchStreetCaller.AddArg("request", typeof(StreetSearchRequest));

			setStreetDeletedCaller = new RemoteMethodCaller("street", "setStreetDeleted");
			// setStreetDeleted takes the id first and the flag second, and the arrays in the three
			// SetStreetDeleted overloads use that same order.
			setStreetDeletedCaller.AddArg("streetId", typeof(Guid?));
			setStreetDeletedCaller.AddArg("deleted", typeof(bool));

			setStreetsDeletedCaller = new RemoteMethodCaller("street", "setStreetsDeleted");
			// The batch form registers its collection under the same name "streetId" as the single
			// form, but typed as ICollection<Guid> with non-nullable ids.
			setStreetsDeletedCaller.AddArg("streetId", typeof(System.Collections.Generic.ICollection<Guid>));
			setStreetsDeletedCaller.AddArg("deleted", typeof(bool));
		}

		public IServiceMethodCall<Street> GetStreet(Guid? streetId)
		{
			return getStreetCaller.CreateCall<Street>(new object[] { streetId });
		}

		public IServiceMethodCall<System.Collections.Generic.ICollection<Street>> GetStreets(int revision)
		{
			return getStreetsCaller.CreateCall<System.Collections.Generic.ICollection<Street>>(new object[] { revision });
		}

		public IServiceMethodCall<object> SaveStreet(Street street)
		{
			return saveStreetCaller.CreateCall<object>(new object[] { street });
		}

		public IServiceMethodCall<Street> SearchStreet(StreetSearchRequest request)
		{
			return searchStreetCaller.CreateCall<Street>(new object[] { request });
		}

		public IServiceMethodCall<object> SetStreetDeleted(Guid? streetId, bool deleted)
		{
			return setStreetDeletedCaller.CreateCall<object>(new object[] { streetId, deleted });
		}

		/// <summary>
		/// A single deleted value goes out alongside the whole id collection, so one call sets the
		/// same flag value for all the ids it sends.
		/// </summary>
		public IServiceMethodCall<object> SetStreetsDeleted(System.Collections.Generic.ICollection<Guid> streetId, bool deleted)
		{
			return setStreetsDeletedCaller.CreateCall<object>(new object[] { streetId, deleted });
		}

		public void GetStreet(Guid? streetId, AsyncErrorHandler errorHandler, Action<Street> resultHandler)
		{
			getStreetCaller.CallAsync(new object[] { streetId }, resultHandler, errorHandler);
		}

		public void GetStreets(int revision, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.ICollection<Street>> resultHandler)
		{
			getStreetsCaller.CallAsync(new object[] { revision }, resultHandler, errorHandler);
		}

		public void SaveStreet(Street street, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			saveStreetCaller.CallAsync(new object[] { street }, resultHandler, errorHandler);
		}

		public void SearchStreet(StreetSearchRequest request, AsyncErrorHandler errorHandler, Action<Street> resultHandler)
		{
			searchStreetCaller.CallAsync(new object[] { request }, resultHandler, errorHandler);
		}

		public void SetStreetDeleted(Guid? streetId, bool deleted, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			setStreetDeletedCaller.CallAsync(new object[] { streetId, deleted }, resultHandler, errorHandler);
		}

		public void SetStreetsDeleted(System.Collections.Generic.ICollection<Guid> streetId, bool deleted, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			// As in the other callback forms, resultHandler is handed to CallAsync before
			// errorHandler.
			setStreetsDeletedCaller.CallAsync(new object[] { streetId, deleted }, resultHandler, errorHandler);
		}

		/// <summary>
		/// requestTimeout defaults to null and is forwarded with asyncState; the Task yields the
		/// Street returned by the remote call.
		/// </summary>
		public Task<Street> GetStreet(Guid? streetId, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return getStreetCaller.Call<Street>(new object[] { streetId }, asyncState, requestTimeout);
		}

		public Task<System.Collections.Generic.ICollection<Street>> GetStreets(int revision, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return getStreetsCaller.Call<System.Collections.Generic.ICollection<Street>>(new object[] { revision }, asyncState, requestTimeout);
		}

		public Task<object> SaveStreet(Street street, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return saveStreetCaller.Call<object>(new object[] { street }, asyncState, requestTimeout);
		}

		public Task<Street> SearchStreet(StreetSearchRequest request, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return searchStreetCaller.Call<Street>(new object[] { request }, asyncState, requestTimeout);
		}

		public Task<object> SetStreetDeleted(Guid? streetId, bool deleted, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return setStreetDeletedCaller.Call<object>(new object[] { streetId, deleted }, asyncState, requestTimeout);
		}

		public Task<object> SetStreetsDeleted(System.Collections.Generic.ICollection<Guid> streetId, bool deleted, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?))
		{
			return setStreetsDeletedCaller.Call<object>(new object[] { streetId, deleted }, asyncState, requestTimeout);
		}
	}
}
