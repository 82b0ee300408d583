/*
 * Declares queries for closed orders and item sale events. Every query returns a collection, even
 * a lookup by a single id. The searches by number, external number and payment sum also take a
 * nullable close-time range, so each combines its own criterion with a time window. Every query
 * comes in a form returning IServiceMethodCall, a callback form with AsyncErrorHandler and a
 * result Action, and a Task form with asyncState and an optional requestTimeout.
 */
using System;
using System.Threading.Tasks;

namespace Brarovo.Data
{
    /// <summary>
    /// The three forms of each query have the same leading parameters and the same collection
    /// result.
    /// </summary>
    public interface IPastOrdersService
    {
        /// <summary>
        /// A single nullable Guid still yields an ICollection of ItemSaleEvent, so callers have to
        /// handle an empty collection or several entries.
        /// </summary>
        IServiceMethodCall<System.Collections.Generic.ICollection<ItemSaleEvent>> GetItemSaleEventsById(System.Nullable<System.Guid> itemSaleEventId);
        /// <summary>
        /// Here the close-time range is the only criterion. The other order searches take the same
        /// pair of bounds after their own criterion.
        /// </summary>
        IServiceMethodCall<System.Collections.Generic.ICollection<PastOrder>> GetPastOrdersByCloseTimeInterval(System.Nullable<System.DateTime> minCloseTime, System.Nullable<System.DateTime> maxCloseTime);
        /// <summary>
        /// The external number is a string, while the next number search uses an Int32. Both
        /// require isNumberPartial as a plain, non-nullable bool.
        /// </summary>
        IServiceMethodCall<System.Collections.Generic.ICollection<PastOrder>> GetPastOrdersByExternalNumber(System.String searchNumber, System.Nullable<System.DateTime> minCloseTime, System.Nullable<System.DateTime> maxCloseTime, System.Boolean isNumberPartial);
        /// <summary>
        /// A lookup by one nullable order Guid still returns an ICollection of PastOrder rather
        /// than a single order.
        /// </summary>
        IServiceMethodCall<System.Collections.Generic.ICollection<PastOrder>> GetPastOrdersById(System.Nullable<System.Guid> orderId);
        /// <summary>
        /// This has the same shape as the external-number search, except that searchNumber is an
        /// int.
        /// </summary>
        IServiceMethodCall<System.Collections.Generic.ICollection<PastOrder>> GetPastOrdersByNumber(System.Int32 searchNumber, System.Nullable<System.DateTime> minCloseTime, System.Nullable<System.DateTime> maxCloseTime, System.Boolean isNumberPartial);
        /// <summary>
        /// The sum bounds are nullable decimals and come before the nullable close-time bounds in
        /// the parameter order.
        /// </summary>
        IServiceMethodCall<System.Collections.Generic.ICollection<PastOrder>> GetPastOrdersByPaymentSum(System.Nullable<Decimal> minSum, System.Nullable<Decimal> maxSum, System.Nullable<System.DateTime> minCloseTime, System.Nullable<System.DateTime> maxCloseTime);
        /// <summary>
        /// The callback forms return void and hand the same collection type to resultHandler.
        /// </summary>
        void GetItemSaleEventsById(System.Nullable<System.Guid> itemSaleEventId, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.ICollection<ItemSaleEvent>> resultHandler);
        void GetPastOrdersByCloseTimeInterval(System.Nullable<System.DateTime> minCloseTime, System.Nullable<System.DateTime> maxCloseTime, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.ICollection<PastOrder>> resultHandler);
        void GetPastOrdersByExternalNumber(System.String searchNumber, System.Nullable<System.DateTime> minCloseTime, System.Nullable<System.DateTime> maxCloseTime, System.Boolean isNumberPartial, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.ICollection<PastOrder>> resultHandler);
        void GetPastOrdersById(System.Nullable<System.Guid> orderId, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.ICollection<PastOrder>> resultHandler);
        void GetPastOrdersByNumber(System.Int32 searchNumber, System.Nullable<System.DateTime> minCloseTime, System.Nullable<System.DateTime> maxCloseTime, System.Boolean isNumberPartial, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.ICollection<PastOrder>> resultHandler);
        void GetPastOrdersByPaymentSum(System.Nullable<Decimal> minSum, System.Nullable<Decimal> maxSum, System.Nullable<System.DateTime> minCloseTime, System.Nullable<System.DateTime> maxCloseTime, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.ICollection<PastOrder>> resultHandler);
        /// <summary>
        /// The Task forms append asyncState and a requestTimeout that defaults to null.
        /// </summary>
        Task<System.Collections.Generic.ICollection<ItemSaleEvent>> GetItemSaleEventsById(System.Nullable<System.Guid> itemSaleEventId, object asyncState, TimeSpan? requestTimeout = null);
        Task<System.Collections.Generic.ICollection<PastOrder>> GetPastOrdersByCloseTimeInterval(System.Nullable<System.DateTime> minCloseTime, System.Nullable<System.DateTime> maxCloseTime, object asyncState, TimeSpan? requestTimeout = null);
        Task<System.Collections.Generic.ICollection<PastOrder>> GetPastOrdersByExternalNumber(System.String searchNumber, System.Nullable<System.DateTime> minCloseTime, System.Nullable<System.DateTime> maxCloseTime, System.Boolean isNumberPartial, object asyncState, TimeSpan? requestTimeout = null);
        Task<System.Collections.Generic.ICollection<PastOrder>> GetPastOrdersById(System.Nullable<System.Guid> orderId, object asyncState, TimeSpan? requestTimeout = null);
        Task<System.Collections.Generic.ICollection<PastOrder>> GetPastOrdersByNumber(System.Int32 searchNumber, System.Nullable<System.DateTime> minCloseTime, System.Nullable<System.DateTime> maxCloseTime, System.Boolean isNumberPartial, object asyncState, TimeSpan? requestTimeout = null);
        Task<System.Collections.Generic.ICollection<PastOrder>> GetPastOrdersByPaymentSum(System.Nullable<Decimal> minSum, System.Nullable<Decimal> maxSum, System.Nullable<System.DateTime> minCloseTime, System.Nullable<System.DateTime> maxCloseTime, object asyncState, TimeSpan? requestTimeout = null);
    }
}
