/*
 * Declares the client contract for sessions. It covers checking whether a session can be accepted,
 * is closed, or is open on a date, listing sessions over a date range, reading a session's
 * transactions, and loading and saving the closed-session document. Each operation's call-object
 * and callback forms are declared side by side, and all Task forms follow as one block.
 */
using System;
using System.Collections.Generic;
using Guid = System.Guid;

namespace Brarovo.Data
{
    public interface ISessionsService
    {
        /// <summary>
        /// Session ids are nullable Guids throughout this interface, so the type allows callers to
        /// pass null.
        /// </summary>
        IServiceMethodCall<bool> CanAcceptSession(Guid? sessionId);
        void CanAcceptSession(Guid? sessionId, AsyncErrorHandler errorHandler, Action<bool> resultHandler);
        /// <summary>
        /// Takes CafeSessionProperties rather than an id. Its ClosedSessionDocument result is the
        /// type SaveClosedSessionDocument accepts, so a document can be loaded, changed and saved
        /// back.
        /// </summary>
        IServiceMethodCall<ClosedSessionDocument> GetClosedSessionDocument(CafeSessionProperties session);
        void GetClosedSessionDocument(CafeSessionProperties session, AsyncErrorHandler errorHandler, Action<ClosedSessionDocument> resultHandler);
        IServiceMethodCall<ICollection<ClosedSessionTransactionInfo>> GetSessionTransactions(Guid? sessionId);
        void GetSessionTransactions(Guid? sessionId, AsyncErrorHandler errorHandler, Action<ICollection<ClosedSessionTransactionInfo>> resultHandler);
        /// <summary>
        /// Both ends of the range are nullable DateTime values, and the result is a list of
        /// CafeSessionInfo.
        /// </summary>
        IServiceMethodCall<List<CafeSessionInfo>> GetSessionsByOperDay(DateTime? dateFrom, DateTime? dateTo);
        void GetSessionsByOperDay(DateTime? dateFrom, DateTime? dateTo, AsyncErrorHandler errorHandler, Action<List<CafeSessionInfo>> resultHandler);
        IServiceMethodCall<bool> IsClosedEvent(Guid? sessionId);
        void IsClosedEvent(Guid? sessionId, AsyncErrorHandler errorHandler, Action<bool> resultHandler);
        /// <summary>
        /// Takes a date, not a session id, unlike the other checks.
        /// </summary>
        IServiceMethodCall<bool> IsSessionOpen(DateTime? date);
        void IsSessionOpen(DateTime? date, AsyncErrorHandler errorHandler, Action<bool> resultHandler);
        /// <summary>
        /// withProcessing is passed separately from the document, and the call yields a
        /// ClosedSessionStatus rather than the saved document.
        /// </summary>
        IServiceMethodCall<ClosedSessionStatus> SaveClosedSessionDocument(ClosedSessionDocument document, bool withProcessing);
        void SaveClosedSessionDocument(ClosedSessionDocument document, bool withProcessing, AsyncErrorHandler errorHandler, Action<ClosedSessionStatus> resultHandler);

        /// <summary>
        /// Task forms take an asyncState object and an optional requestTimeout that is null when
        /// omitted.
        /// </summary>
        System.Threading.Tasks.Task<bool> CanAcceptSession(Guid? sessionId, object asyncState, TimeSpan? requestTimeout = null);
        System.Threading.Tasks.Task<ClosedSessionDocument> GetClosedSessionDocument(CafeSessionProperties session, object asyncState, TimeSpan? requestTimeout = null);
        System.Threading.Tasks.Task<ICollection<ClosedSessionTransactionInfo>> GetSessionTransactions(Guid? sessionId, object asyncState, TimeSpan? requestTimeout = null);
        System.Threading.Tasks.Task<List<CafeSessionInfo>> GetSessionsByOperDay(DateTime? dateFrom, DateTime? dateTo, object asyncState, TimeSpan? requestTimeout = null);
        System.Threading.Tasks.Task<bool> IsClosedEvent(Guid? sessionId, object asyncState, TimeSpan? requestTimeout = null);
        System.Threading.Tasks.Task<bool> IsSessionOpen(DateTime? date, object asyncState, TimeSpan? requestTimeout = null);
        System.Threading.Tasks.Task<ClosedSessionStatus> SaveClosedSessionDocument(ClosedSessionDocument document, bool withProcessing, object asyncState, TimeSpan? requestTimeout = null);
    }
}
