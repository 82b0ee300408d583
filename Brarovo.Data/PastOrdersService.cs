/*
 * Wraps six remote methods on the pastOrders endpoint. One returns a collection of ItemSaleEvent
 * by id. The other five return collections of PastOrder, selected by id, by close-time interval,
 * by an int number, by a string external number, or by payment sum. The constructor builds one
 * RemoteMethodCaller per method and registers each argument's name and type in order. Each method
 * then has three overloads sharing that caller: a deferred IServiceMethodCall, a callback pair,
 * and a Task with an optional timeout. Most filters are nullable and go out unchanged, so this
 * class applies no defaults or range checks of its own.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Brarovo.Common;
using Brarovo.Data.RemoteApi;
using Brarovo.Framework;
using Brarovo.Framework.Contract.Data;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Xml;
using Brarovo.Framework.Exceptions;
using Brarovo.Framework.Security;
using Brarovo.Framework.WCF;
using Brarovo.Management.Bo.ApiDto;
using System.Xml.Serialization;
using Brarovo.Wcf;
#pragma warning disable 169 // ReSharper warns that private field xxx is not used but it doesn't know that they're used in auto-generated service proxies

namespace Brarovo.Data
{
#pragma warning disable 1591
	internal class PastOrdersService : IPastOrdersService
	{

		#region Fields
		
		/// <summary>
		/// Each of the six fields is bound to exactly one remote method name in the constructor.
		/// Each field is used only by the three overloads of its matching method.
		/// </summary>
		private readonly RemoteMethodCaller getItemSaleEventsByIdCaller;
		private readonly RemoteMethodCaller getPastOrdersByCloseTimeIntervalCaller;
		private readonly RemoteMethodCaller getPastOrdersByExternalNumberCaller;
		private readonly RemoteMethodCaller getPastOrdersByIdCaller;
		private readonly RemoteMethodCaller getPastOrdersByNumberCaller;
		private readonly RemoteMethodCaller getPastOrdersByPaymentSumCaller;
		#endregion

		#region Constructor

		internal PastOrdersService()
		{
			getItemSaleEventsByIdCaller = new RemoteMethodCaller("pastOrders", "getItemSaleEventsById");
			// The id is a nullable Guid. A null value is not rejected here; it becomes a null
			// element in the argument array.
			getItemSaleEventsByIdCaller.AddArg("itemSaleEventId", typeof(Guid?)); // Guid?
			// Takes only the two close-time bounds. The same minCloseTime, maxCloseTime pair is
			// also registered on the number, external-number and payment-sum callers, and in each
			// of them it comes after the primary search value.
			getPastOrdersByCloseTimeIntervalCaller = new RemoteMethodCaller("pastOrders", "getPastOrdersByCloseTimeInterval");
			getPastOrdersByCloseTimeIntervalCaller.AddArg("minCloseTime", typeof(DateTime?)); // System.DateTime?
			getPastOrdersByCloseTimeIntervalCaller.AddArg("maxCloseTime", typeof(DateTime?)); // System.DateTime?
			// Here searchNumber is registered as a string, while getPastOrdersByNumber below takes
			// an int. On both callers the non-nullable isNumberPartial flag is registered last, so
			// a bool value is always sent.
			getPastOrdersByExternalNumberCaller = new RemoteMethodCaller("pastOrders", "getPastOrdersByExternalNumber");
			getPastOrdersByExternalNumberCaller.AddArg("searchNumber", typeof(string));  // string
			getPastOrdersByExternalNumberCaller.AddArg("minCloseTime", typeof(DateTime?)); // System.DateTime?
			getPastOrdersByExternalNumberCaller.AddArg("maxCloseTime", typeof(DateTime?)); // System.DateTime?
			getPastOrdersByExternalNumberCaller.AddArg("isNumberPartial", typeof(bool));  // bool
			getPastOrdersByIdCaller = new RemoteMethodCaller("pastOrders", "getPastOrdersById");
			getPastOrdersByIdCaller.AddArg("orderId", typeof(Guid?)); // Guid?
			getPastOrdersByNumberCaller = new RemoteMethodCaller("pastOrders", "getPastOrdersByNumber");
			// The number is a plain int, so unlike the other filters it can never be sent as null.
			getPastOrdersByNumberCaller.AddArg("searchNumber", typeof(int)); // int
			getPastOrdersByNumberCaller.AddArg("minCloseTime", typeof(DateTime?)); // System.DateTime?
			getPastOrdersByNumberCaller.AddArg("maxCloseTime", typeof(DateTime?)); // System.DateTime?
			getPastOrdersByNumberCaller.AddArg("isNumberPartial", typeof(bool)); // bool
			// Takes four arguments: the two decimal? sum bounds first, then the two close-time
			// bounds.
			getPastOrdersByPaymentSumCaller = new RemoteMethodCaller("pastOrders", "getPastOrdersByPaymentSum");
			getPastOrdersByPaymentSumCaller.AddArg("minSum", typeof(decimal?)); // System.Nullable`1[System.Decimal]
			getPastOrdersByPaymentSumCaller.AddArg("maxSum", typeof(decimal?)); // System.Nullable`1[System.Decimal]
			getPastOrdersByPaymentSumCaller.AddArg("minCloseTime", typeof(DateTime?)); // System.DateTime?
			getPastOrdersByPaymentSumCaller.AddArg("maxCloseTime", typeof(DateTime?)); // System.DateTime?
		}
		#endregion

		#region Methods

		/// <summary>
		/// Returns an unstarted call. This is the only query whose result type is ItemSaleEvent
		/// rather than PastOrder.
		/// </summary>
		public IServiceMethodCall<ICollection<ItemSaleEvent>> GetItemSaleEventsById(Guid? itemSaleEventId)
		{
			return this.getItemSaleEventsByIdCaller.CreateCall<ICollection<ItemSaleEvent>>(itemSaleEventId); // Guid?
		}

		public IServiceMethodCall<ICollection<PastOrder>> GetPastOrdersByCloseTimeInterval(DateTime? minCloseTime, DateTime? maxCloseTime)
		{
			// No check that minCloseTime is at most maxCloseTime happens here. For example,
			// passing a set minimum and a null maximum sends the pair with a null second element.
			return this.getPastOrdersByCloseTimeIntervalCaller.CreateCall<ICollection<PastOrder>>(minCloseTime, maxCloseTime); // System.DateTime?, System.DateTime?
		}

		public IServiceMethodCall<ICollection<PastOrder>> GetPastOrdersByExternalNumber(string searchNumber, DateTime? minCloseTime, DateTime? maxCloseTime, bool isNumberPartial)
		{
			// The arguments go to CreateCall in registration order: searchNumber, minCloseTime,
			// maxCloseTime, isNumberPartial.
			return this.getPastOrdersByExternalNumberCaller.CreateCall<ICollection<PastOrder>>(searchNumber, minCloseTime, maxCloseTime, isNumberPartial); // string, System.DateTime?, System.DateTime?, bool
		}

		public IServiceMethodCall<ICollection<PastOrder>> GetPastOrdersById(Guid? orderId)
		{
			return this.getPastOrdersByIdCaller.CreateCall<ICollection<PastOrder>>(orderId); // Guid?
		}

		public IServiceMethodCall<ICollection<PastOrder>> GetPastOrdersByNumber(int searchNumber, DateTime? minCloseTime, DateTime? maxCloseTime, bool isNumberPartial)
		{
			// The int searchNumber is boxed as the first argument, followed by the two nullable
			// bounds and the flag.
			return this.getPastOrdersByNumberCaller.CreateCall<ICollection<PastOrder>>(searchNumber, minCloseTime, maxCloseTime, isNumberPartial); // int, System.DateTime?, System.DateTime?, bool
		}

		public IServiceMethodCall<ICollection<PastOrder>> GetPastOrdersByPaymentSum(decimal? minSum, decimal? maxSum, DateTime? minCloseTime, DateTime? maxCloseTime)
		{
			// Swapping minSum with maxSum, or minCloseTime with maxCloseTime, would compile
			// silently because each pair shares a type. Mixing a sum with a time would not
			// compile.
			return this.getPastOrdersByPaymentSumCaller.CreateCall<ICollection<PastOrder>>(minSum, maxSum, minCloseTime, maxCloseTime); // System.Nullable`1[System.Decimal], System.Nullable`1[System.Decimal], System.DateTime?, System.DateTime?
		}
		#endregion

		#region Async Methods

		/// <summary>
		/// The generic CallAsync type argument sets what resultHandler receives. As in every
		/// callback overload, resultHandler is passed before errorHandler.
		/// </summary>
		public void GetItemSaleEventsById(Guid? itemSaleEventId, AsyncErrorHandler errorHandler, Action<ICollection<ItemSaleEvent>> resultHandler)
		{
			this.getItemSaleEventsByIdCaller.CallAsync<ICollection<ItemSaleEvent>>(new object[] { itemSaleEventId }, resultHandler, errorHandler); // Guid?
		}

		public void GetPastOrdersByCloseTimeInterval(DateTime? minCloseTime, DateTime? maxCloseTime, AsyncErrorHandler errorHandler, Action<ICollection<PastOrder>> resultHandler)
		{
			// Both bounds are boxed into a two-element array in registration order.
			this.getPastOrdersByCloseTimeIntervalCaller.CallAsync<ICollection<PastOrder>>(new object[] { minCloseTime, maxCloseTime }, resultHandler, errorHandler); // minCloseTime [System.DateTime?], maxCloseTime [System.DateTime?]
		}

		public void GetPastOrdersByExternalNumber(string searchNumber, DateTime? minCloseTime, DateTime? maxCloseTime, bool isNumberPartial, AsyncErrorHandler errorHandler, Action<ICollection<PastOrder>> resultHandler)
		{
			// The array order must follow the four AddArg registrations for this caller.
			this.getPastOrdersByExternalNumberCaller.CallAsync<ICollection<PastOrder>>(new object[] { searchNumber, minCloseTime, maxCloseTime, isNumberPartial }, resultHandler, errorHandler); // searchNumber [string], minCloseTime [System.DateTime?], maxCloseTime [System.DateTime?], isNumberPartial [bool]
		}

		public void GetPastOrdersById(Guid? orderId, AsyncErrorHandler errorHandler, Action<ICollection<PastOrder>> resultHandler)
		{
			// A single-element array holds the nullable order id.
			this.getPastOrdersByIdCaller.CallAsync<ICollection<PastOrder>>(new object[] { orderId }, resultHandler, errorHandler); // Guid?
		}

		public void GetPastOrdersByNumber(int searchNumber, DateTime? minCloseTime, DateTime? maxCloseTime, bool isNumberPartial, AsyncErrorHandler errorHandler, Action<ICollection<PastOrder>> resultHandler)
		{
			// The int and bool are boxed into the array alongside the nullable bounds.
			this.getPastOrdersByNumberCaller.CallAsync<ICollection<PastOrder>>(new object[] { searchNumber, minCloseTime, maxCloseTime, isNumberPartial }, resultHandler, errorHandler); // searchNumber [int], minCloseTime [System.DateTime?], maxCloseTime [System.DateTime?], isNumberPartial [bool]
		}

		public void GetPastOrdersByPaymentSum(decimal? minSum, decimal? maxSum, DateTime? minCloseTime, DateTime? maxCloseTime, AsyncErrorHandler errorHandler, Action<ICollection<PastOrder>> resultHandler)
		{
			// The array order is the two sum bounds first, then the two close-time bounds,
			// matching the constructor.
			this.getPastOrdersByPaymentSumCaller.CallAsync<ICollection<PastOrder>>(new object[] { minSum, maxSum, minCloseTime, maxCloseTime }, resultHandler, errorHandler); // minSum [System.Nullable`1[System.Decimal]], maxSum [System.Nullable`1[System.Decimal]], minCloseTime [System.DateTime?], maxCloseTime [System.DateTime?]
		}
		#endregion

		#region Async Task Methods

		/// <summary>
		/// The Task overloads forward asyncState unchanged. When requestTimeout is omitted, it is
		/// passed to Call as null.
		/// </summary>
		public Task<ICollection<ItemSaleEvent>> GetItemSaleEventsById(Guid? itemSaleEventId, object asyncState, TimeSpan? requestTimeout = null)
		{
			return this.getItemSaleEventsByIdCaller.Call<ICollection<ItemSaleEvent>>(new object[] { itemSaleEventId }, asyncState, requestTimeout); // Guid?
		}

		public Task<ICollection<PastOrder>> GetPastOrdersByCloseTimeInterval(DateTime? minCloseTime, DateTime? maxCloseTime, object asyncState, TimeSpan? requestTimeout = null)
		{
			// Same argument array as the callback form, returned as a Task instead.
			return this.getPastOrdersByCloseTimeIntervalCaller.Call<ICollection<PastOrder>>(new object[] { minCloseTime, maxCloseTime }, asyncState, requestTimeout); // minCloseTime [System.DateTime?], maxCloseTime [System.DateTime?]
		}

		public Task<ICollection<PastOrder>> GetPastOrdersByExternalNumber(string searchNumber, DateTime? minCloseTime, DateTime? maxCloseTime, bool isNumberPartial, object asyncState, TimeSpan? requestTimeout = null)
		{
			// Same four-value array as the callback overload, in registration order.
			return this.getPastOrdersByExternalNumberCaller.Call<ICollection<PastOrder>>(new object[] { searchNumber, minCloseTime, maxCloseTime, isNumberPartial }, asyncState, requestTimeout); // searchNumber [string], minCloseTime [System.DateTime?], maxCloseTime [System.DateTime?], isNumberPartial [bool]
		}

		public Task<ICollection<PastOrder>> GetPastOrdersById(Guid? orderId, object asyncState, TimeSpan? requestTimeout = null)
		{
			// A single-element array holds the order id.
			return this.getPastOrdersByIdCaller.Call<ICollection<PastOrder>>(new object[] { orderId }, asyncState, requestTimeout); // Guid?
		}

		public Task<ICollection<PastOrder>> GetPastOrdersByNumber(int searchNumber, DateTime? minCloseTime, DateTime? maxCloseTime, bool isNumberPartial, object asyncState, TimeSpan? requestTimeout = null)
		{
			// The int searchNumber leads the array, as it does in the constructor's registration.
			return this.getPastOrdersByNumberCaller.Call<ICollection<PastOrder>>(new object[] { searchNumber, minCloseTime, maxCloseTime, isNumberPartial }, asyncState, requestTimeout); // searchNumber [int], minCloseTime [System.DateTime?], maxCloseTime [System.DateTime?], isNumberPartial [bool]
		}

		public Task<ICollection<PastOrder>> GetPastOrdersByPaymentSum(decimal? minSum, decimal? maxSum, DateTime? minCloseTime, DateTime? maxCloseTime, object asyncState, TimeSpan? requestTimeout = null)
		{
			// The four values follow the constructor order: sum bounds, then time bounds.
			return this.getPastOrdersByPaymentSumCaller.Call<ICollection<PastOrder>>(new object[] { minSum, maxSum, minCloseTime, maxCloseTime }, asyncState, requestTimeout); // minSum [System.Nullable`1[System.Decimal]], maxSum [System.Nullable`1[System.Decimal]], minCloseTime [System.DateTime?], maxCloseTime [System.DateTime?]
		}
		#endregion
	}
}
