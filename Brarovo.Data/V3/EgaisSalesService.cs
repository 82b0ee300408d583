/*
 * Wraps four remote operations on sale events. Three of them take a collection of Guid ids and
 * return an int, and one fetches events for a collection of string identifiers within a nullable
 * date range. Each operation has a prepared-call, a callback and a Task overload, all sharing the
 * RemoteMethodCaller that the constructor bound to its remote method name and arguments.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Brarovo.Framework.Common;

namespace Brarovo.Data.V3
{
	internal class EgaisSalesService : IEgaisSalesService
	{
		/// <summary>
		/// The delete, renew and undelete callers each register the same single argument, ids, as
		/// ICollection&lt;Guid&gt;.
		/// </summary>
		private readonly RemoteMethodCaller deleteSaleEventsCaller;
		private readonly RemoteMethodCaller getSaleEventsCaller;
		private readonly RemoteMethodCaller renewSaleEventsCaller;
		private readonly RemoteMethodCaller unDeleteSaleEventsCaller;

		internal EgaisSalesService()
		{
			deleteSaleEventsCaller = new RemoteMethodCaller("EgaisSalesService", "deleteSaleEvents");
			deleteSaleEventsCaller.AddArg("ids", typeof(ICollection<Guid>));
			getSaleEventsCaller = new RemoteMethodCaller("EgaisSalesService", "getSaleEvents");
			getSaleEventsCaller.AddArg("fsRarIds", typeof(ICollection<string>));
			getSaleEventsCaller.AddArg("dateFrom", typeof(DateTime?));
			getSaleEventsCaller.AddArg("dateTo", typeof(DateTime?));
			renewSaleEventsCaller = new RemoteMethodCaller("EgaisSalesService", "renewSaleEvents");
			renewSaleEventsCaller.AddArg("ids", typeof(ICollection<Guid>));
			unDeleteSaleEventsCaller = new RemoteMethodCaller("EgaisSalesService", "unDeleteSaleEvents");
			unDeleteSaleEventsCaller.AddArg("ids", typeof(ICollection<Guid>));
		}

		/// <summary>
		/// The int result of the id-based operations is passed through exactly as the remote method
		/// returns it; nothing here interprets it.
		/// </summary>
		public IServiceMethodCall<int> DeleteSaleEvents(ICollection<Guid> ids)
			=> deleteSaleEventsCaller.CreateCall<int>(ids);

		/// <summary>
		/// The fetch result is a dictionary keyed by EgaisSaleEvent, with a List of
		/// EgaisSaleEventItem per event, so lookups into it depend on how EgaisSaleEvent compares
		/// as a dictionary key.
		/// </summary>
		public IServiceMethodCall<Dictionary<EgaisSaleEvent, List<EgaisSaleEventItem>>> GetSaleEvents(ICollection<string> fsRarIds, DateTime? dateFrom, DateTime? dateTo)
			=> getSaleEventsCaller.CreateCall<Dictionary<EgaisSaleEvent, List<EgaisSaleEventItem>>>(fsRarIds, dateFrom, dateTo);

		public IServiceMethodCall<int> RenewSaleEvents(ICollection<Guid> ids)
			=> renewSaleEventsCaller.CreateCall<int>(ids);

		public IServiceMethodCall<int> UnDeleteSaleEvents(ICollection<Guid> ids)
			=> unDeleteSaleEventsCaller.CreateCall<int>(ids);

		/// <summary>
		/// The ids collection is placed as the single element of the values array rather than
		/// spread into it, matching the one registered argument.
		/// </summary>
		public void DeleteSaleEvents(ICollection<Guid> ids, AsyncErrorHandler errorHandler, Action<int> resultHandler)
			=> deleteSaleEventsCaller.CallAsync<int>(new object[] { ids }, resultHandler, errorHandler, null);

		/// <summary>
		/// Arguments go into the array as fsRarIds, dateFrom, dateTo, the same order in which the
		/// constructor registered them.
		/// </summary>
		public void GetSaleEvents(ICollection<string> fsRarIds, DateTime? dateFrom, DateTime? dateTo, AsyncErrorHandler errorHandler, Action<Dictionary<EgaisSaleEvent, List<EgaisSaleEventItem>>> resultHandler)
			=> getSaleEventsCaller.CallAsync<Dictionary<EgaisSaleEvent, List<EgaisSaleEventItem>>>(new object[] { fsRarIds, dateFrom, dateTo }, resultHandler, errorHandler, null);

		public void RenewSaleEvents(ICollection<Guid> ids, AsyncErrorHandler errorHandler, Action<int> resultHandler)
			=> renewSaleEventsCaller.CallAsync<int>(new object[] { ids }, resultHandler, errorHandler, null);

		public void UnDeleteSaleEvents(ICollection<Guid> ids, AsyncErrorHandler errorHandler, Action<int> resultHandler)
			=> unDeleteSaleEventsCaller.CallAsync<int>(new object[] { ids }, resultHandler, errorHandler, null);

		/// <summary>
		/// Task overloads forward asyncState and an optional requestTimeout that defaults to null.
		/// </summary>
		public Task<int> DeleteSaleEvents(ICollection<Guid> ids, object asyncState, TimeSpan? requestTimeout = null)
			=> deleteSaleEventsCaller.Call<int>(new object[] { ids }, asyncState, requestTimeout);

		public Task<Dictionary<EgaisSaleEvent, List<EgaisSaleEventItem>>> GetSaleEvents(ICollection<string> fsRarIds, DateTime? dateFrom, DateTime? dateTo, object asyncState, TimeSpan? requestTimeout = null)
			=> getSaleEventsCaller.Call<Dictionary<EgaisSaleEvent, List<EgaisSaleEventItem>>>(new object[] { fsRarIds, dateFrom, dateTo }, asyncState, requestTimeout);

		public Task<int> RenewSaleEvents(ICollection<Guid> ids, object asyncState, TimeSpan? requestTimeout = null)
			=> renewSaleEventsCaller.Call<int>(new object[] { ids }, asyncState, requestTimeout);

		public Task<int> UnDeleteSaleEvents(ICollection<Guid> ids, object asyncState, TimeSpan? requestTimeout = null)
			=> unDeleteSaleEventsCaller.Call<int>(new object[] { ids }, asyncState, requestTimeout);
	}
}
