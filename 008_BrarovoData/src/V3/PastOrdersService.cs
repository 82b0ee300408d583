/*
 * Exposes six past-order lookups as calls made through RemoteMethodCaller, each bound to the
 * remote service name "PastOrdersService" and one remote method name. The constructor builds one
 * caller per lookup and registers its argument names and types in a fixed order with AddArg. Each
 * lookup is then offered in three forms that share that caller. CreateCall returns an
 * IServiceMethodCall. CallAsync reports through an AsyncErrorHandler and a result callback. Call
 * returns a Task and also takes an asyncState object and an optional timeout. In every form the
 * arguments travel as an object array in the constructor's registration order, and the result is
 * typed as the collection named in the field's comment.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Brarovo.Data.V3;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.Data.V3
{
  /// <summary>
  /// The class and its constructor are internal, so instances are created only inside this assembly
  /// and reach other code through IPastOrdersService.
  /// </summary>
  internal class PastOrdersService : IPastOrdersService
  {
    /// <summary>
    /// Like every caller field, this is created once in the constructor and shared by all three
    /// GetItemSaleEventsById overloads, so its argument list is complete before any overload can
    /// use it.
    /// </summary>
    private readonly RemoteMethodCaller getItemSaleEventsByIdCaller; // (itemSaleEventId : System.Nullable'1<System.Guid>) : System.Collections.Generic.ICollection'1<Brarovo.Data.V3.ItemSaleEvent>

    private readonly RemoteMethodCaller getPastOrdersByCloseTimeIntervalCaller; // (minCloseTime : System.Nullable'1<System.DateTime>, maxCloseTime : System.Nullable'1<System.DateTime>) : System.Collections.Generic.ICollection'1<Brarovo.Data.V3.PastOrder>

    /// <summary>
    /// Here searchNumber is a string, unlike the Int32 searchNumber of getPastOrdersByNumberCaller,
    /// so the two number lookups need separate callers with different registered types.
    /// </summary>
    private readonly RemoteMethodCaller getPastOrdersByExternalNumberCaller; // (searchNumber : System.String, minCloseTime : System.Nullable'1<System.DateTime>, maxCloseTime : System.Nullable'1<System.DateTime>, isNumberPartial : System.Boolean) : System.Collections.Generic.ICollection'1<Brarovo.Data.V3.PastOrder>

    private readonly RemoteMethodCaller getPastOrdersByIdCaller; // (orderId : System.Nullable'1<System.Guid>) : System.Collections.Generic.ICollection'1<Brarovo.Data.V3.PastOrder>

    private readonly RemoteMethodCaller getPastOrdersByNumberCaller; // (searchNumber : System.Int32, minCloseTime : System.Nullable'1<System.DateTime>, maxCloseTime : System.Nullable'1<System.DateTime>, isNumberPartial : System.Boolean) : System.Collections.Generic.ICollection'1<Brarovo.Data.V3.PastOrder>

    /// <summary>
    /// The two sum bounds come before the two close-time bounds, and all four are nullable.
    /// </summary>
    private readonly RemoteMethodCaller getPastOrdersByPaymentSumCaller; // (minSum : System.Nullable'1<System.Decimal>, maxSum : System.Nullable'1<System.Decimal>, minCloseTime : System.Nullable'1<System.DateTime>, maxCloseTime : System.Nullable'1<System.DateTime>) : System.Collections.Generic.ICollection'1<Brarovo.Data.V3.PastOrder>

    /// <summary>
    /// Each AddArg call fixes one argument's name, type and position, and the object arrays built
    /// by the methods below follow the same positions. Adding, removing or reordering an AddArg
    /// call therefore means changing the matching array in all three forms of that method.
    /// </summary>
    internal PastOrdersService()
    {
      this.getItemSaleEventsByIdCaller = new RemoteMethodCaller("PastOrdersService", "getItemSaleEventsById");
      // The type is registered as Nullable<Guid>, matching the public parameter, so an id with no
      // value can still be passed as an argument.
      this.getItemSaleEventsByIdCaller.AddArg("itemSaleEventId", typeof(System.Nullable<System.Guid>));
      this.getPastOrdersByCloseTimeIntervalCaller = new RemoteMethodCaller("PastOrdersService", "getPastOrdersByCloseTimeInterval");
      this.getPastOrdersByCloseTimeIntervalCaller.AddArg("minCloseTime", typeof(System.Nullable<System.DateTime>));
      this.getPastOrdersByCloseTimeIntervalCaller.AddArg("maxCloseTime", typeof(System.Nullable<System.DateTime>));
      this.getPastOrdersByExternalNumberCaller = new RemoteMethodCaller("PastOrdersService", "getPastOrdersByExternalNumber");
      this.getPastOrdersByExternalNumberCaller.AddArg("searchNumber", typeof(string));
      this.getPastOrdersByExternalNumberCaller.AddArg("minCloseTime", typeof(System.Nullable<System.DateTime>));
      this.getPastOrdersByExternalNumberCaller.AddArg("maxCloseTime", typeof(System.Nullable<System.DateTime>));
      // isNumberPartial is a plain bool registered last, after both close-time bounds, and it sits
      // fourth in every array built for this caller.
      this.getPastOrdersByExternalNumberCaller.AddArg("isNumberPartial", typeof(bool));
      this.getPastOrdersByIdCaller = new RemoteMethodCaller("PastOrdersService", "getPastOrdersById");
      this.getPastOrdersByIdCaller.AddArg("orderId", typeof(System.Nullable<System.Guid>));
      this.getPastOrdersByNumberCaller = new RemoteMethodCaller("PastOrdersService", "getPastOrdersByNumber");
      // This is registered as int, so this lookup takes a numeric order number, while the
      // external-number lookup above takes a string.
      this.getPastOrdersByNumberCaller.AddArg("searchNumber", typeof(int));
      this.getPastOrdersByNumberCaller.AddArg("minCloseTime", typeof(System.Nullable<System.DateTime>));
      this.getPastOrdersByNumberCaller.AddArg("maxCloseTime", typeof(System.Nullable<System.DateTime>));
      this.getPastOrdersByNumberCaller.AddArg("isNumberPartial", typeof(bool));
      this.getPastOrdersByPaymentSumCaller = new RemoteMethodCaller("PastOrdersService", "getPastOrdersByPaymentSum");
      // The two nullable decimal bounds are registered first, then the close-time bounds. The
      // methods for this caller pass minSum, maxSum, minCloseTime and maxCloseTime in exactly that
      // order.
      this.getPastOrdersByPaymentSumCaller.AddArg("minSum", typeof(System.Nullable<decimal>));
      this.getPastOrdersByPaymentSumCaller.AddArg("maxSum", typeof(System.Nullable<decimal>));
      this.getPastOrdersByPaymentSumCaller.AddArg("minCloseTime", typeof(System.Nullable<System.DateTime>));
      this.getPastOrdersByPaymentSumCaller.AddArg("maxCloseTime", typeof(System.Nullable<System.DateTime>));
    }

    /// <summary>
    /// A Guid? with no value is boxed as a null array element, and one with a value is boxed as a
    /// plain Guid. The IServiceMethodCall from CreateCall is returned as is, typed to
    /// ICollection&lt;ItemSaleEvent&gt;.
    /// </summary>
    public IServiceMethodCall<System.Collections.Generic.ICollection<ItemSaleEvent>> GetItemSaleEventsById(System.Nullable<System.Guid> itemSaleEventId)
    {
      return this.getItemSaleEventsByIdCaller.CreateCall<System.Collections.Generic.ICollection<ItemSaleEvent>>(new object[]
      {
        itemSaleEventId
      });
    }

    /// <summary>
    /// Nothing is validated here: both bounds go into the array as given, minCloseTime first, and
    /// either may be null as its type allows.
    /// </summary>
    public IServiceMethodCall<System.Collections.Generic.ICollection<PastOrder>> GetPastOrdersByCloseTimeInterval(System.Nullable<System.DateTime> minCloseTime, System.Nullable<System.DateTime> maxCloseTime)
    {
      return this.getPastOrdersByCloseTimeIntervalCaller.CreateCall<System.Collections.Generic.ICollection<PastOrder>>(new object[]
      {
        minCloseTime,
        maxCloseTime
      });
    }

    /// <summary>
    /// Four values are passed in registration order: searchNumber, which is a reference type and
    /// may be null, then both close-time bounds, then isNumberPartial.
    /// </summary>
    public IServiceMethodCall<System.Collections.Generic.ICollection<PastOrder>> GetPastOrdersByExternalNumber(string searchNumber, System.Nullable<System.DateTime> minCloseTime, System.Nullable<System.DateTime> maxCloseTime, bool isNumberPartial)
    {
      return this.getPastOrdersByExternalNumberCaller.CreateCall<System.Collections.Generic.ICollection<PastOrder>>(new object[]
      {
        searchNumber,
        minCloseTime,
        maxCloseTime,
        isNumberPartial
      });
    }

    /// <summary>
    /// The single nullable id becomes a one-element array, and it boxes to null when it has no
    /// value.
    /// </summary>
    public IServiceMethodCall<System.Collections.Generic.ICollection<PastOrder>> GetPastOrdersById(System.Nullable<System.Guid> orderId)
    {
      return this.getPastOrdersByIdCaller.CreateCall<System.Collections.Generic.ICollection<PastOrder>>(new object[]
      {
        orderId
      });
    }

    /// <summary>
    /// searchNumber and isNumberPartial are boxed as Int32 and Boolean, matching the types
    /// registered in the constructor. For example, searchNumber 42 with isNumberPartial true and no
    /// bounds yields the array {42, null, null, true}.
    /// </summary>
    public IServiceMethodCall<System.Collections.Generic.ICollection<PastOrder>> GetPastOrdersByNumber(int searchNumber, System.Nullable<System.DateTime> minCloseTime, System.Nullable<System.DateTime> maxCloseTime, bool isNumberPartial)
    {
      return this.getPastOrdersByNumberCaller.CreateCall<System.Collections.Generic.ICollection<PastOrder>>(new object[]
      {
        searchNumber,
        minCloseTime,
        maxCloseTime,
        isNumberPartial
      });
    }

    /// <summary>
    /// The sums and the close times are independent nullable bounds. For example, minSum 100 with
    /// every other bound null yields {100, null, null, null}.
    /// </summary>
    public IServiceMethodCall<System.Collections.Generic.ICollection<PastOrder>> GetPastOrdersByPaymentSum(System.Nullable<decimal> minSum, System.Nullable<decimal> maxSum, System.Nullable<System.DateTime> minCloseTime, System.Nullable<System.DateTime> maxCloseTime)
    {
      return this.getPastOrdersByPaymentSumCaller.CreateCall<System.Collections.Generic.ICollection<PastOrder>>(new object[]
      {
        minSum,
        maxSum,
        minCloseTime,
        maxCloseTime
      });
    }

    /// <summary>
    /// This callback form returns void, so the result reaches the caller only through
    /// resultHandler. The public signature lists errorHandler before resultHandler, while CallAsync
    /// takes them the other way round, so the two are swapped when forwarded.
    /// </summary>
    public void GetItemSaleEventsById(System.Nullable<System.Guid> itemSaleEventId, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.ICollection<ItemSaleEvent>> resultHandler)
    {
      this.getItemSaleEventsByIdCaller.CallAsync<System.Collections.Generic.ICollection<ItemSaleEvent>>(new object[]
      {
        itemSaleEventId
      }, resultHandler, errorHandler, null);
    }

    /// <summary>
    /// This is the same forwarding as the CreateCall form above, using an identical two-element
    /// array, with the handlers swapped into CallAsync's order.
    /// </summary>
    public void GetPastOrdersByCloseTimeInterval(System.Nullable<System.DateTime> minCloseTime, System.Nullable<System.DateTime> maxCloseTime, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.ICollection<PastOrder>> resultHandler)
    {
      this.getPastOrdersByCloseTimeIntervalCaller.CallAsync<System.Collections.Generic.ICollection<PastOrder>>(new object[]
      {
        minCloseTime,
        maxCloseTime
      }, resultHandler, errorHandler, null);
    }

    /// <summary>
    /// The array must stay identical in order to the one in the CreateCall and Task forms of this
    /// method, because all three share one caller.
    /// </summary>
    public void GetPastOrdersByExternalNumber(string searchNumber, System.Nullable<System.DateTime> minCloseTime, System.Nullable<System.DateTime> maxCloseTime, bool isNumberPartial, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.ICollection<PastOrder>> resultHandler)
    {
      this.getPastOrdersByExternalNumberCaller.CallAsync<System.Collections.Generic.ICollection<PastOrder>>(new object[]
      {
        searchNumber,
        minCloseTime,
        maxCloseTime,
        isNumberPartial
      }, resultHandler, errorHandler, null);
    }

    public void GetPastOrdersById(System.Nullable<System.Guid> orderId, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.ICollection<PastOrder>> resultHandler)
    {
      this.getPastOrdersByIdCaller.CallAsync<System.Collections.Generic.ICollection<PastOrder>>(new object[]
      {
        orderId
      }, resultHandler, errorHandler, null);
    }

    /// <summary>
    /// The int and the bool are boxed into the array exactly as in the CreateCall form, and the
    /// handlers are passed in CallAsync's order.
    /// </summary>
    public void GetPastOrdersByNumber(int searchNumber, System.Nullable<System.DateTime> minCloseTime, System.Nullable<System.DateTime> maxCloseTime, bool isNumberPartial, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.ICollection<PastOrder>> resultHandler)
    {
      this.getPastOrdersByNumberCaller.CallAsync<System.Collections.Generic.ICollection<PastOrder>>(new object[]
      {
        searchNumber,
        minCloseTime,
        maxCloseTime,
        isNumberPartial
      }, resultHandler, errorHandler, null);
    }

    /// <summary>
    /// Four nullable values go in the order the constructor registered: minSum, maxSum,
    /// minCloseTime, maxCloseTime.
    /// </summary>
    public void GetPastOrdersByPaymentSum(System.Nullable<decimal> minSum, System.Nullable<decimal> maxSum, System.Nullable<System.DateTime> minCloseTime, System.Nullable<System.DateTime> maxCloseTime, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.ICollection<PastOrder>> resultHandler)
    {
      this.getPastOrdersByPaymentSumCaller.CallAsync<System.Collections.Generic.ICollection<PastOrder>>(new object[]
      {
        minSum,
        maxSum,
        minCloseTime,
        maxCloseTime
      }, resultHandler, errorHandler, null);
    }

    /// <summary>
    /// This Task form forwards asyncState and requestTimeout unchanged to Call and returns its
    /// Task. When requestTimeout is omitted it defaults to null, and that null is what Call
    /// receives.
    /// </summary>
    public System.Threading.Tasks.Task<System.Collections.Generic.ICollection<ItemSaleEvent>> GetItemSaleEventsById(System.Nullable<System.Guid> itemSaleEventId, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null)
    {
      return this.getItemSaleEventsByIdCaller.Call<System.Collections.Generic.ICollection<ItemSaleEvent>>(new object[]
      {
        itemSaleEventId
      }, asyncState, requestTimeout);
    }

    public System.Threading.Tasks.Task<System.Collections.Generic.ICollection<PastOrder>> GetPastOrdersByCloseTimeInterval(System.Nullable<System.DateTime> minCloseTime, System.Nullable<System.DateTime> maxCloseTime, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null)
    {
      return this.getPastOrdersByCloseTimeIntervalCaller.Call<System.Collections.Generic.ICollection<PastOrder>>(new object[]
      {
        minCloseTime,
        maxCloseTime
      }, asyncState, requestTimeout);
    }

    /// <summary>
    /// This uses the same four-element array as the other two forms, with asyncState and the
    /// optional timeout passed through.
    /// </summary>
    public System.Threading.Tasks.Task<System.Collections.Generic.ICollection<PastOrder>> GetPastOrdersByExternalNumber(string searchNumber, System.Nullable<System.DateTime> minCloseTime, System.Nullable<System.DateTime> maxCloseTime, bool isNumberPartial, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null)
    {
      return this.getPastOrdersByExternalNumberCaller.Call<System.Collections.Generic.ICollection<PastOrder>>(new object[]
      {
        searchNumber,
        minCloseTime,
        maxCloseTime,
        isNumberPartial
      }, asyncState, requestTimeout);
    }

    public System.Threading.Tasks.Task<System.Collections.Generic.ICollection<PastOrder>> GetPastOrdersById(System.Nullable<System.Guid> orderId, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null)
    {
      return this.getPastOrdersByIdCaller.Call<System.Collections.Generic.ICollection<PastOrder>>(new object[]
      {
        orderId
      }, asyncState, requestTimeout);
    }

    public System.Threading.Tasks.Task<System.Collections.Generic.ICollection<PastOrder>> GetPastOrdersByNumber(int searchNumber, System.Nullable<System.DateTime> minCloseTime, System.Nullable<System.DateTime> maxCloseTime, bool isNumberPartial, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null)
    {
      return this.getPastOrdersByNumberCaller.Call<System.Collections.Generic.ICollection<PastOrder>>(new object[]
      {
        searchNumber,
        minCloseTime,
        maxCloseTime,
        isNumberPartial
      }, asyncState, requestTimeout);
    }

    /// <summary>
    /// As in the other Task forms, requestTimeout may be left out, in which case null is forwarded.
    /// </summary>
    public System.Threading.Tasks.Task<System.Collections.Generic.ICollection<PastOrder>> GetPastOrdersByPaymentSum(System.Nullable<decimal> minSum, System.Nullable<decimal> maxSum, System.Nullable<System.DateTime> minCloseTime, System.Nullable<System.DateTime> maxCloseTime, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null)
    {
      return this.getPastOrdersByPaymentSumCaller.Call<System.Collections.Generic.ICollection<PastOrder>>(new object[]
      {
        minSum,
        maxSum,
        minCloseTime,
        maxCloseTime
      }, asyncState, requestTimeout);
    }
  }
}
