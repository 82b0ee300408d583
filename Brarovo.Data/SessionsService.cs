namespace Brarovo.Data 
{
    /// <summary>
    /// Информация о кафе-сессиях.
    /// </summary>
    internal class SessionsService : ISessionsService
    {
        /// <summary>
        /// Each caller is bound to one remote method in the "sessions" service and is built once in
        /// the constructor, so every overload of the same operation shares it.
        /// </summary>
        readonly RemoteMethodCaller canAcceptSessionCaller;
        readonly RemoteMethodCaller getClosedSessionDocumentCaller;
        readonly RemoteMethodCaller getSessionTransactionsCaller;
        readonly RemoteMethodCaller getSessionsByOperDayCaller;
        readonly RemoteMethodCaller isClosedEventCaller;
        readonly RemoteMethodCaller isSessionOpenCaller;
        readonly RemoteMethodCaller saveClosedSessionDocumentCaller;

        /// <exclude />
        internal SessionsService()
        {
            // The AddArg calls declare the argument names and types in the order the method
            // overloads pass their values; adding, removing or reordering one here without the
            // matching change in the object arrays below sends values under the wrong names.
            canAcceptSessionCaller = new RemoteMethodCaller("sessions", "canAcceptSession");
            // The session id is declared as a nullable Guid, so a null id is passed through to the
            // server as is and no check is made on this side.
            canAcceptSessionCaller.AddArg("sessionId", typeof(System.Nullable<System.Guid>));
            getClosedSessionDocumentCaller = new RemoteMethodCaller("sessions", "getClosedSessionDocument");
            // CafeSessionProperties identifies the session being closed; the server builds the
            // closing document from it.
            getClosedSessionDocumentCaller.AddArg("session", typeof(CafeSessionProperties));
            getSessionTransactionsCaller = new RemoteMethodCaller("sessions", "getSessionTransactions");
            getSessionTransactionsCaller.AddArg("sessionId", typeof(System.Nullable<System.Guid>));
            getSessionsByOperDayCaller = new RemoteMethodCaller("sessions", "getSessionsByOperDay");
            // The two dates are declared in from-to order; the overloads below pass dateFrom first
            // and dateTo second, matching this order.
            getSessionsByOperDayCaller.AddArg("dateFrom", typeof(System.Nullable<System.DateTime>));
            getSessionsByOperDayCaller.AddArg("dateTo", typeof(System.Nullable<System.DateTime>));
            isClosedEventCaller = new RemoteMethodCaller("sessions", "isClosedEvent");
            isClosedEventCaller.AddArg("sessionId", typeof(System.Nullable<System.Guid>));
            isSessionOpenCaller = new RemoteMethodCaller("sessions", "isSessionOpen");
            isSessionOpenCaller.AddArg("date", typeof(System.Nullable<System.DateTime>));
            // Saving takes two arguments, the document and the withProcessing flag, and both array
            // literals that call this caller must list them in that order.
            saveClosedSessionDocumentCaller = new RemoteMethodCaller("sessions", "saveClosedSessionDocument");
            saveClosedSessionDocumentCaller.AddArg("document", typeof(ClosedSessionDocument));
            saveClosedSessionDocumentCaller.AddArg("withProcessing", typeof(bool));
        }

        /// <summary>
        /// Проверить кафе-сессию на возможность открытия. 
        /// <br />Метод проверяет, есть ли возможность открыть кафе-сессию, в случае если клиент 
        /// сможет подключиться к серверу (например, если клиент хочет редактировать существующую сессию).
        /// </summary>
        /// <param name="sessionId">
        /// <para>Идентификатор кафе-сессии.</para>
        /// </param>
        /// <returns>
        /// <para>Признак возможности открытия кафе-сессии.</para>
        /// </returns>
        public IServiceMethodCall<bool> CanAcceptSession(System.Nullable<System.Guid> sessionId)
        {
            // CreateCall only prepares the call with its argument array; the caller of this method
            // decides when and how it is run.
            return canAcceptSessionCaller.CreateCall<bool>(new object[] { sessionId });
        }

        /// <summary>
        /// Сформировать документ о закрытии кафе-сессии.
        /// </summary>
        /// <param name="session">
        /// <para>Объект с указанием закрываемой кафе-сессии.</para>
        /// </param>
        /// <returns>
        /// <para>Документ о закрытии кафе-сессии.</para>
        /// </returns>
        public IServiceMethodCall<ClosedSessionDocument> GetClosedSessionDocument(CafeSessionProperties session)
        {
            return getClosedSessionDocumentCaller.CreateCall<ClosedSessionDocument>(new object[] { session });
        }

        /// <summary>
        /// Акт кафе-сессии. 
        /// <v>10.2.27</v> <p>Метод перемещен из класса CafeSessionService.</p>
        /// </summary>
        /// <param name="sessionId">
        /// <para>Идентификатор кафе-сессии.</para>
        /// </param>
        /// <returns>
        /// <para>Акт кафе-сессии.</para>
        /// </returns>
        public IServiceMethodCall<System.Collections.Generic.ICollection<ClosedSessionTransactionInfo>> GetSessionTransactions(System.Nullable<System.Guid> sessionId)
        {
            return getSessionTransactionsCaller.CreateCall<System.Collections.Generic.ICollection<ClosedSessionTransactionInfo>>(new object[] { sessionId });
        }

        /// <summary>
        /// Расчетные кафе-сессии с указанным операционным днем.
        /// <v>10.2.27</v> <p>Метод перемещен из класса CafeSessionService.</p>
        /// </summary>
        /// <returns>
        /// <para>Список расчетных кафе-сессий</para>
        /// </returns>
        public IServiceMethodCall<System.Collections.Generic.List<CafeSessionInfo>> GetSessionsByOperDay(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo)
        {
            // Both bounds are nullable and go out without a check, so a null bound or a reversed
            // range is left to the server to handle.
            return getSessionsByOperDayCaller.CreateCall<System.Collections.Generic.List<CafeSessionInfo>>(new object[] { dateFrom, dateTo });
        }

        /// <summary>
        /// Проверить кафе-сессию на событие закрытия.
        /// </summary>
        /// <param name="sessionId">
        /// <para>Идентификатор кафе-сессии.</para>
        /// </param>
        /// <returns>
        /// <para>Признак события закрытия.</para>
        /// </returns>
        public IServiceMethodCall<bool> IsClosedEvent(System.Nullable<System.Guid> sessionId)
        {
            return isClosedEventCaller.CreateCall<bool>(new object[] { sessionId });
        }

        /// <summary>
        /// Проверить на операционный день на наличие открытой кафе-сессии.
        /// </summary>
        /// <param name="date">
        /// <para>Операционный день.</para>
        /// </param>
        /// <returns>
        /// <para>Признак наличия открытой кафе-сессии.</para>
        /// </returns>
        public IServiceMethodCall<bool> IsSessionOpen(System.Nullable<System.DateTime> date)
        {
            return isSessionOpenCaller.CreateCall<bool>(new object[] { date });
        }

        /// <summary>
        /// Сохранить документ о закрытии кафе-сессии.
        /// </summary>
        /// <param name="document">
        /// <para>Документ с информацией о сессии.</para>
        /// </param>
        /// <param name="withProcessing">
        /// <para>При подтверждении формирования нескольких документов.</para>
        /// </param>
        /// <returns>
        /// <para>Статус закрытия кафе-сессии.</para>
        /// </returns>
        public IServiceMethodCall<ClosedSessionStatus> SaveClosedSessionDocument(ClosedSessionDocument document, bool withProcessing)
        {
            // The document is usually the one returned by GetClosedSessionDocument; withProcessing
            // is passed unchanged as the second argument.
            return saveClosedSessionDocumentCaller.CreateCall<ClosedSessionStatus>(new object[] { document, withProcessing });
        }

        /// <summary>
        /// Проверить кафе-сессию на возможность открытия. 
        /// <br />Метод проверяет, есть ли возможность открыть кафе-сессию, в случае если клиент 
        /// сможет подключиться к серверу (например, если клиент хочет редактировать существующую сессию).
        /// </summary>
        /// <param name="sessionId">
        /// <para>Идентификатор кафе-сессии.</para>
        /// </param>
        /// <returns>
        /// <para>Признак возможности открытия кафе-сессии.</para>
        /// </returns>
        public void CanAcceptSession(System.Nullable<System.Guid> sessionId, AsyncErrorHandler errorHandler, System.Action<bool> resultHandler)
        {
            // CallAsync takes the result handler before the error handler, while this method's
            // signature lists the error handler first; keep that swap when editing.
            canAcceptSessionCaller.CallAsync<bool>(new object[] { sessionId }, resultHandler, errorHandler);
        }

        /// <summary>
        /// Сформировать документ о закрытии кафе-сессии.
        /// </summary>
        /// <param name="session">
        /// <para>Объект с указанием закрываемой кафе-сессии.</para>
        /// </param>
        /// <returns>
        /// <para>Документ о закрытии кафе-сессии.</para>
        /// </returns>
        public void GetClosedSessionDocument(CafeSessionProperties session, AsyncErrorHandler errorHandler, System.Action<ClosedSessionDocument> resultHandler)
        {
            getClosedSessionDocumentCaller.CallAsync<ClosedSessionDocument>(new object[] { session }, resultHandler, errorHandler);
        }

        /// <summary>
        /// Акт кафе-сессии. 
        /// <v>10.2.27</v> <p>Метод перемещен из класса CafeSessionService.</p>
        /// </summary>
        /// <param name="sessionId">
        /// <para>Идентификатор кафе-сессии.</para>
        /// </param>
        /// <returns>
        /// <para>Акт кафе-сессии.</para>
        /// </returns>
        public void GetSessionTransactions(System.Nullable<System.Guid> sessionId, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.ICollection<ClosedSessionTransactionInfo>> resultHandler)
        {
            getSessionTransactionsCaller.CallAsync<System.Collections.Generic.ICollection<ClosedSessionTransactionInfo>>(new object[] { sessionId }, resultHandler, errorHandler);
        }

        /// <summary>
        /// Расчетные кафе-сессии с указанным операционным днем.
        /// <v>10.2.27</v> <p>Метод перемещен из класса CafeSessionService.</p>
        /// </summary>
        /// <returns>
        /// <para>Список расчетных кафе-сессий</para>
        /// </returns>
        public void GetSessionsByOperDay(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.List<CafeSessionInfo>> resultHandler)
        {
            getSessionsByOperDayCaller.CallAsync<System.Collections.Generic.List<CafeSessionInfo>>(new object[] { dateFrom, dateTo }, resultHandler, errorHandler);
        }

        /// <summary>
        /// Проверить кафе-сессию на событие закрытия.
        /// </summary>
        /// <param name="sessionId">
        /// <para>Идентификатор кафе-сессии.</para>
        /// </param>
        /// <returns>
        /// <para>Признак события закрытия.</para>
        /// </returns>
        public void IsClosedEvent(System.Nullable<System.Guid> sessionId, AsyncErrorHandler errorHandler, System.Action<bool> resultHandler)
        {
            isClosedEventCaller.CallAsync<bool>(new object[] { sessionId }, resultHandler, errorHandler);
        }

        /// <summary>
        /// Проверить на операционный день на наличие открытой кафе-сессии.
        /// </summary>
        /// <param name="date">
        /// <para>Операционный день.</para>
        /// </param>
        /// <returns>
        /// <para>Признак наличия открытой кафе-сессии.</para>
        /// </returns>
        public void IsSessionOpen(System.Nullable<System.DateTime> date, AsyncErrorHandler errorHandler, System.Action<bool> resultHandler)
        {
            isSessionOpenCaller.CallAsync<bool>(new object[] { date }, resultHandler, errorHandler);
        }

        /// <summary>
        /// Сохранить документ о закрытии кафе-сессии.
        /// </summary>
        /// <param name="document">
        /// <para>Документ с информацией о сессии.</para>
        /// </param>
        /// <param name="withProcessing">
        /// <para>При подтверждении формирования нескольких документов.</para>
        /// </param>
        /// <returns>
        /// <para>Статус закрытия кафе-сессии.</para>
        /// </returns>
        public void SaveClosedSessionDocument(ClosedSessionDocument document, bool withProcessing, AsyncErrorHandler errorHandler, System.Action<ClosedSessionStatus> resultHandler)
        {
            // The same handler order applies here: resultHandler is passed first, errorHandler
            // second.
            saveClosedSessionDocumentCaller.CallAsync<ClosedSessionStatus>(new object[] { document, withProcessing }, resultHandler, errorHandler);
        }

        /// <summary>
        /// The task-based overloads take an opaque asyncState and an optional timeout; a null
        /// timeout leaves the choice of timeout to RemoteMethodCaller.
        /// </summary>
        public System.Threading.Tasks.Task<bool> CanAcceptSession(System.Nullable<System.Guid> sessionId, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null)
        {
            return canAcceptSessionCaller.Call<bool>(new object[] { sessionId }, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<ClosedSessionDocument> GetClosedSessionDocument(CafeSessionProperties session, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null)
        {
            return getClosedSessionDocumentCaller.Call<ClosedSessionDocument>(new object[] { session }, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.ICollection<ClosedSessionTransactionInfo>> GetSessionTransactions(System.Nullable<System.Guid> sessionId, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null)
        {
            return getSessionTransactionsCaller.Call<System.Collections.Generic.ICollection<ClosedSessionTransactionInfo>>(new object[] { sessionId }, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<System.Collections.Generic.List<CafeSessionInfo>> GetSessionsByOperDay(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null)
        {
            return getSessionsByOperDayCaller.Call<System.Collections.Generic.List<CafeSessionInfo>>(new object[] { dateFrom, dateTo }, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<bool> IsClosedEvent(System.Nullable<System.Guid> sessionId, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null)
        {
            return isClosedEventCaller.Call<bool>(new object[] { sessionId }, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<bool> IsSessionOpen(System.Nullable<System.DateTime> date, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null)
        {
            return isSessionOpenCaller.Call<bool>(new object[] { date }, asyncState, requestTimeout);
        }

        public System.Threading.Tasks.Task<ClosedSessionStatus> SaveClosedSessionDocument(ClosedSessionDocument document, bool withProcessing, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null)
        {
            // The array passed here must stay in the same order as the AddArg declarations in the
            // constructor: document, then withProcessing.
            return saveClosedSessionDocumentCaller.Call<ClosedSessionStatus>(new object[] { document, withProcessing }, asyncState, requestTimeout);
        }
    }
}
