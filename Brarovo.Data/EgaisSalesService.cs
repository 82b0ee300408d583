/*
 * Exposes four operations of the "egaisSales" service: one query by a set of fsRarIds and an
 * optional date range, and three that each take a collection of Guid ids. As in the sibling
 * services, each operation has one RemoteMethodCaller set up in the constructor and three
 * overloads sharing it: call object, callback and Task. Delete, renew and undelete share the same
 * argument shape and the int result type, differing only in the remote method name.
 */
#region

using System;
using System.Collections.Generic;
using Brarovo.Common;

#endregion

namespace Brarovo.Data {
	internal class EgaisSalesService : IEgaisSalesService {
		private readonly RemoteMethodCaller deleteSaleEventsCaller;
		private readonly RemoteMethodCaller getSaleEventsCaller;
		private readonly RemoteMethodCaller renewSaleEventsCaller;
		private readonly RemoteMethodCaller unDeleteSaleEventsCaller;

		
		internal EgaisSalesService() {
			deleteSaleEventsCaller = new RemoteMethodCaller("egaisSales", "deleteSaleEvents");
			// The ids are registered as ICollection<Guid> with non-nullable elements, so no null
			// id can sit inside it, though the collection reference itself may be null.
			deleteSaleEventsCaller.AddArg("ids", typeof(ICollection<Guid>));
			getSaleEventsCaller = new RemoteMethodCaller("egaisSales", "getSaleEvents");
			getSaleEventsCaller.AddArg("fsRarIds", typeof(ICollection<string>));
			getSaleEventsCaller.AddArg("dateFrom", typeof(DateTime?));
			getSaleEventsCaller.AddArg("dateTo", typeof(DateTime?));
			renewSaleEventsCaller = new RemoteMethodCaller("egaisSales", "renewSaleEvents");
			renewSaleEventsCaller.AddArg("ids", typeof(ICollection<Guid>));
			unDeleteSaleEventsCaller = new RemoteMethodCaller("egaisSales", "unDeleteSaleEvents");
			unDeleteSaleEventsCaller.AddArg("ids", typeof(ICollection<Guid>));
		}

		#region Синхронные методы
		
		/// <summary>
		/// The result is typed as int and passed through; this class does not inspect it.
		/// </summary>
		public IServiceMethodCall<int> DeleteSaleEvents(ICollection<Guid> ids) {
			return deleteSaleEventsCaller.CreateCall<int>(ids);
		}
		
		/// <summary>
		/// The result is a dictionary keyed by EgaisSaleEvent objects; looking an entry up with
		/// another instance depends on how EgaisSaleEvent defines equality, which this class does
		/// not.
		/// </summary>
		public IServiceMethodCall<Dictionary<EgaisSaleEvent, List<EgaisSaleEventItem>>> GetSaleEvents(ICollection<string> fsRarIds, DateTime? dateFrom, DateTime? dateTo) {
			return getSaleEventsCaller.CreateCall<Dictionary<EgaisSaleEvent, List<EgaisSaleEventItem>>>(fsRarIds, dateFrom, dateTo);
		}
		
		public IServiceMethodCall<int> RenewSaleEvents(ICollection<Guid> ids) {
			return renewSaleEventsCaller.CreateCall<int>(ids);
		}
		
		public IServiceMethodCall<int> UnDeleteSaleEvents(ICollection<Guid> ids) {
			return unDeleteSaleEventsCaller.CreateCall<int>(ids);
		}
		#endregion

		#region Асинхронные callback-методы
		
		/// <summary>
		/// Uses the generic CallAsync&lt;int&gt; so resultHandler receives the int; the handler
		/// order is swapped relative to the signature.
		/// </summary>
		public void DeleteSaleEvents(ICollection<Guid> ids, AsyncErrorHandler errorHandler, Action<int> resultHandler) {
			deleteSaleEventsCaller.CallAsync<int>(new object[] { ids }, resultHandler, errorHandler);
		}
		
		/// <summary>
		/// Three values in registration order: fsRarIds, dateFrom, dateTo.
		/// </summary>
		public void GetSaleEvents(ICollection<string> fsRarIds, DateTime? dateFrom, DateTime? dateTo, AsyncErrorHandler errorHandler, Action<Dictionary<EgaisSaleEvent, List<EgaisSaleEventItem>>> resultHandler) {
			getSaleEventsCaller.CallAsync<Dictionary<EgaisSaleEvent, List<EgaisSaleEventItem>>>(new object[] { fsRarIds, dateFrom, dateTo }, resultHandler, errorHandler);
		}
		
		public void RenewSaleEvents(ICollection<Guid> ids, AsyncErrorHandler errorHandler, Action<int> resultHandler) {
			renewSaleEventsCaller.CallAsync<int>(new object[] { ids }, resultHandler, errorHandler);
		}
		
		public void UnDeleteSaleEvents(ICollection<Guid> ids, AsyncErrorHandler errorHandler, Action<int> resultHandler) {
			unDeleteSaleEventsCaller.CallAsync<int>(new object[] { ids }, resultHandler, errorHandler);
		}
		#endregion

		#region Асинхронные TPL-методы
		
		/// <summary>
		/// Task form; each call builds its own argument array, and an omitted requestTimeout is
		/// passed as null.
		/// </summary>
		public System.Threading.Tasks.Task<int> DeleteSaleEvents(ICollection<Guid> ids, object asyncState, TimeSpan? requestTimeout = default) {
			return deleteSaleEventsCaller.Call<int>(new object[] { ids }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<Dictionary<EgaisSaleEvent, List<EgaisSaleEventItem>>> GetSaleEvents(ICollection<string> fsRarIds, DateTime? dateFrom, DateTime? dateTo, object asyncState, TimeSpan? requestTimeout = default) {
			return getSaleEventsCaller.Call<Dictionary<EgaisSaleEvent, List<EgaisSaleEventItem>>>(new object[] { fsRarIds, dateFrom, dateTo }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<int> RenewSaleEvents(ICollection<Guid> ids, object asyncState, TimeSpan? requestTimeout = default) {
			return renewSaleEventsCaller.Call<int>(new object[] { ids }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<int> UnDeleteSaleEvents(ICollection<Guid> ids, object asyncState, TimeSpan? requestTimeout = default) {
			return unDeleteSaleEventsCaller.Call<int>(new object[] { ids }, asyncState, requestTimeout);
		}
		#endregion
	}
}
