/*
 * Gives client code access to three remote PriceListUpdateService queries, each in deferred,
 * callback and Task styles. The constructor registers the argument names and types of each remote
 * method on its own RemoteMethodCaller. Every public method packs its parameters into an object
 * array in that order before handing it to CreateCall, CallAsync or Call. Two of the queries share
 * an identical seven-argument list and result type and differ only in the remote method name. The
 * third takes a revision per date plus a department set and returns a list of PriceListUpdateDto.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.AccessNet;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using Brarovo.Framework.SoapNet.Caching;
using System.Threading.Tasks;
using Brarovo.Framework.Security;


namespace Brarovo.Data.V3 {
	internal class PriceListUpdateService : IPriceListUpdateService {
		private readonly RemoteMethodCaller getPriceListUpdateCaller;
		private readonly RemoteMethodCaller getPriceListUpdateByKnownRevisionsCaller;
		private readonly RemoteMethodCaller getPriceListUpdateFlushedCaller;

		/// <summary>
		/// getPriceListUpdate and getPriceListUpdateFlushed are registered with the same seven
		/// arguments in the same order. If one list changes, check whether the other, and all six
		/// overloads that build these arrays, must change with it.
		/// </summary>
		internal PriceListUpdateService() {
			getPriceListUpdateCaller = new RemoteMethodCaller("PriceListUpdateService", "getPriceListUpdate");
			// knownRevision is a plain Int32, so unlike the two nullable day arguments it cannot
			// be null.
			getPriceListUpdateCaller.AddArg("knownRevision", typeof(Int32));
			getPriceListUpdateCaller.AddArg("knownDay", typeof(DateTime?));
			getPriceListUpdateCaller.AddArg("targetDay", typeof(DateTime?));
			getPriceListUpdateCaller.AddArg("includeNextPrices", typeof(Boolean));
			// The three filters are HashSets, so entries that are equal under the set's equality
			// appear only once. The schedules set holds bare Guids rather than entities.
			getPriceListUpdateCaller.AddArg("departments", typeof(HashSet<DepartmentEntity>));
			getPriceListUpdateCaller.AddArg("products", typeof(HashSet<Product>));
			getPriceListUpdateCaller.AddArg("schedules", typeof(HashSet<Guid>));

			getPriceListUpdateByKnownRevisionsCaller = new RemoteMethodCaller("PriceListUpdateService", "getPriceListUpdateByKnownRevisions");
			// The dictionary carries one known revision per date, so each date appears at most
			// once. For example, two dates with revisions 5 and 7 become two entries.
			getPriceListUpdateByKnownRevisionsCaller.AddArg("knownRevisionsByDates", typeof(Dictionary<DateTime, Int32>));
			getPriceListUpdateByKnownRevisionsCaller.AddArg("knownDepartments", typeof(HashSet<DepartmentEntity>));

			getPriceListUpdateFlushedCaller = new RemoteMethodCaller("PriceListUpdateService", "getPriceListUpdateFlushed");
			getPriceListUpdateFlushedCaller.AddArg("knownRevision", typeof(Int32));
			getPriceListUpdateFlushedCaller.AddArg("knownDay", typeof(DateTime?));
			getPriceListUpdateFlushedCaller.AddArg("targetDay", typeof(DateTime?));
			getPriceListUpdateFlushedCaller.AddArg("includeNextPrices", typeof(Boolean));
			getPriceListUpdateFlushedCaller.AddArg("departments", typeof(HashSet<DepartmentEntity>));
			getPriceListUpdateFlushedCaller.AddArg("products", typeof(HashSet<Product>));
			getPriceListUpdateFlushedCaller.AddArg("schedules", typeof(HashSet<Guid>));
		}

		/// <summary>
		/// Deferred form. The seven values go in registration order: knownRevision, knownDay,
		/// targetDay, includeNextPrices, departments, products, schedules.
		/// </summary>
		public IServiceMethodCall<PriceListUpdateDto> GetPriceListUpdate(int knownRevision, DateTime? knownDay, DateTime? targetDay, bool includeNextPrices, HashSet<DepartmentEntity> departments, HashSet<Product> products, HashSet<Guid> schedules) {
			return getPriceListUpdateCaller.CreateCall<PriceListUpdateDto>(new object[] { knownRevision, knownDay, targetDay, includeNextPrices, departments, products, schedules });
		}

		/// <summary>
		/// Returns a list of PriceListUpdateDto rather than a single one, unlike the other two
		/// queries.
		/// </summary>
		public IServiceMethodCall<List<PriceListUpdateDto>> GetPriceListUpdateByKnownRevisions(Dictionary<DateTime, int> knownRevisionsByDates, HashSet<DepartmentEntity> knownDepartments) {
			return getPriceListUpdateByKnownRevisionsCaller.CreateCall<List<PriceListUpdateDto>>(new object[] { knownRevisionsByDates, knownDepartments });
		}

		/// <summary>
		/// Same arguments and result type as GetPriceListUpdate; only the remote method name
		/// differs.
		/// </summary>
		public IServiceMethodCall<PriceListUpdateDto> GetPriceListUpdateFlushed(int knownRevision, DateTime? knownDay, DateTime? targetDay, bool includeNextPrices, HashSet<DepartmentEntity> departments, HashSet<Product> products, HashSet<Guid> schedules) {
			return getPriceListUpdateFlushedCaller.CreateCall<PriceListUpdateDto>(new object[] { knownRevision, knownDay, targetDay, includeNextPrices, departments, products, schedules });
		}

		/// <summary>
		/// Callback form. CallAsync takes the result handler first and the error handler second,
		/// the opposite of this method's parameter order.
		/// </summary>
		public void GetPriceListUpdate(int knownRevision, DateTime? knownDay, DateTime? targetDay, bool includeNextPrices, HashSet<DepartmentEntity> departments, HashSet<Product> products, HashSet<Guid> schedules, AsyncErrorHandler errorHandler, Action<PriceListUpdateDto> resultHandler) {
			getPriceListUpdateCaller.CallAsync(new object[] { knownRevision, knownDay, targetDay, includeNextPrices, departments, products, schedules }, resultHandler, errorHandler);
		}

		public void GetPriceListUpdateByKnownRevisions(Dictionary<DateTime, int> knownRevisionsByDates, HashSet<DepartmentEntity> knownDepartments, AsyncErrorHandler errorHandler, Action<List<PriceListUpdateDto>> resultHandler) {
			getPriceListUpdateByKnownRevisionsCaller.CallAsync(new object[] { knownRevisionsByDates, knownDepartments }, resultHandler, errorHandler);
		}

		public void GetPriceListUpdateFlushed(int knownRevision, DateTime? knownDay, DateTime? targetDay, bool includeNextPrices, HashSet<DepartmentEntity> departments, HashSet<Product> products, HashSet<Guid> schedules, AsyncErrorHandler errorHandler, Action<PriceListUpdateDto> resultHandler) {
			getPriceListUpdateFlushedCaller.CallAsync(new object[] { knownRevision, knownDay, targetDay, includeNextPrices, departments, products, schedules }, resultHandler, errorHandler);
		}

		/// <summary>
		/// Task form. asyncState and the optional requestTimeout are forwarded to Call as given,
		/// with no default substituted here.
		/// </summary>
		public Task<PriceListUpdateDto> GetPriceListUpdate(int knownRevision, DateTime? knownDay, DateTime? targetDay, bool includeNextPrices, HashSet<DepartmentEntity> departments, HashSet<Product> products, HashSet<Guid> schedules, object asyncState, TimeSpan? requestTimeout = null) {
			return getPriceListUpdateCaller.Call<PriceListUpdateDto>(new object[] { knownRevision, knownDay, targetDay, includeNextPrices, departments, products, schedules }, asyncState, requestTimeout);
		}

		public Task<List<PriceListUpdateDto>> GetPriceListUpdateByKnownRevisions(Dictionary<DateTime, int> knownRevisionsByDates, HashSet<DepartmentEntity> knownDepartments, object asyncState, TimeSpan? requestTimeout = null) {
			return getPriceListUpdateByKnownRevisionsCaller.Call<List<PriceListUpdateDto>>(new object[] { knownRevisionsByDates, knownDepartments }, asyncState, requestTimeout);
		}

		/// <summary>
		/// Same as the Task form of GetPriceListUpdate except for the remote method it targets.
		/// </summary>
		public Task<PriceListUpdateDto> GetPriceListUpdateFlushed(int knownRevision, DateTime? knownDay, DateTime? targetDay, bool includeNextPrices, HashSet<DepartmentEntity> departments, HashSet<Product> products, HashSet<Guid> schedules, object asyncState, TimeSpan? requestTimeout = null) {
			return getPriceListUpdateFlushedCaller.Call<PriceListUpdateDto>(new object[] { knownRevision, knownDay, targetDay, includeNextPrices, departments, products, schedules }, asyncState, requestTimeout);
		}
	}
}
