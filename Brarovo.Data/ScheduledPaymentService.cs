using System;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Brarovo.Data
{
    /// <summary>
    /// Services for work with scheduled payments
    /// </summary>
    internal class ScheduledPaymentService : IScheduledPaymentService
    {
        /// <summary>
        /// Each field describes one remote method and is built once in the constructor. The
        /// deferred, callback and task overloads of the same operation share that one field, so a
        /// change to its argument list affects all three.
        /// </summary>
        private readonly RemoteMethodCaller changePaidStatusOfScheduledPaymentsCaller;
        private readonly RemoteMethodCaller createScheduledPaymentsTransactionsCaller;
        private readonly RemoteMethodCaller deleteScheduledPaymentsCaller;
        private readonly RemoteMethodCaller deleteScheduledPaymentsRequestsCaller;
        private readonly RemoteMethodCaller generateScheduledPaymentsCaller;
        private readonly RemoteMethodCaller getExistsScheduledPaymentsTransactionsCaller;
        private readonly RemoteMethodCaller getGenerateScheduledPaymentsCountCaller;
        private readonly RemoteMethodCaller getScheduledPaymentsCaller;
        private readonly RemoteMethodCaller getScheduledPaymentsRequestsCaller;
        private readonly RemoteMethodCaller saveScheduledPaymentCaller;
        private readonly RemoteMethodCaller saveScheduledPaymentRequestCaller;
        private readonly RemoteMethodCaller undeleteScheduledPaymentsRequestsCaller;

        /// <summary>
        /// Every caller is addressed to the "scheduledPayment" service. The second string is the
        /// remote method name and must match the server spelling exactly, because it is passed as
        /// text and nothing checks it at compile time.
        /// </summary>
        internal ScheduledPaymentService()
        {
            // The AddArg calls for a caller register argument names and types in order. Every call
            // site below passes an object array in that same order, so reordering the
            // registrations without changing the arrays would pair each value with the wrong name
            // and type.
            this.changePaidStatusOfScheduledPaymentsCaller = new RemoteMethodCaller("scheduledPayment",
                                                                                    "changePaidStatusOfScheduledPayments");
            // "payments" first and "isPaid" second, matching the arrays { payments, isPaid } in
            // all three ChangePaidStatusOfScheduledPayments overloads.
            this.changePaidStatusOfScheduledPaymentsCaller.AddArg("payments", typeof(List<AbstractScheduledPayment>));
            this.changePaidStatusOfScheduledPaymentsCaller.AddArg("isPaid", typeof(Boolean));
            this.createScheduledPaymentsTransactionsCaller = new RemoteMethodCaller("scheduledPayment",
                                                                                    "createScheduledPaymentsTransactions");
            // Registered as the concrete List type that the public overloads accept, so the
            // declared type and the passed value agree.
            this.createScheduledPaymentsTransactionsCaller.AddArg("payments", typeof(List<AbstractScheduledPayment>));
            this.deleteScheduledPaymentsCaller = new RemoteMethodCaller("scheduledPayment", "deleteScheduledPayments");
            // Deletion of payments takes only ids, while the paid-status change and transaction
            // calls above take whole payment objects.
            this.deleteScheduledPaymentsCaller.AddArg("paymentsIds", typeof(List<Guid>));
            this.deleteScheduledPaymentsRequestsCaller = new RemoteMethodCaller("scheduledPayment",
                                                                                "deleteScheduledPaymentsRequests");
            // Deleting and undeleting requests register the same argument name and type, so the
            // same list of ids can be passed to either call.
            this.deleteScheduledPaymentsRequestsCaller.AddArg("paymentRequestsIds", typeof(List<Guid>));
            this.generateScheduledPaymentsCaller = new RemoteMethodCaller("scheduledPayment", "generateScheduledPayments");
            // The argument order is requests and then departments.
            // GetGenerateScheduledPaymentsCount registers the same pair in the same order, so one
            // pair of values can first be counted and then generated.
            this.generateScheduledPaymentsCaller.AddArg("paymentRequests", typeof(List<AbstractScheduledPaymentRequest>));
            // Declared as ICollection rather than List, so any collection type may be passed,
            // while the payment arguments are declared as List.
            this.generateScheduledPaymentsCaller.AddArg("departments", typeof(ICollection<DepartmentEntity>));
            this.getExistsScheduledPaymentsTransactionsCaller = new RemoteMethodCaller("scheduledPayment",
                                                                                        "getExistsScheduledPaymentsTransactions");
            // Takes the same argument as createScheduledPaymentsTransactions, so one payment list
            // can be checked for existing transactions before transactions are created for it.
            this.getExistsScheduledPaymentsTransactionsCaller.AddArg("payments", typeof(List<AbstractScheduledPayment>));
            this.getGenerateScheduledPaymentsCountCaller = new RemoteMethodCaller("scheduledPayment",
                                                                                  "getGenerateScheduledPaymentsCount");
            this.getGenerateScheduledPaymentsCountCaller.AddArg("paymentRequests",
                                                                typeof(List<AbstractScheduledPaymentRequest>));
            this.getGenerateScheduledPaymentsCountCaller.AddArg("departments", typeof(ICollection<DepartmentEntity>));
            this.getScheduledPaymentsCaller = new RemoteMethodCaller("scheduledPayment", "getScheduledPayments");
            // Five arguments in a fixed order: from, to, type, isPaid, departments. Every
            // GetScheduledPayments array must keep this order.
            this.getScheduledPaymentsCaller.AddArg("from", typeof(Nullable<DateTime>));
            this.getScheduledPaymentsCaller.AddArg("to", typeof(Nullable<DateTime>));
            // type is the only argument here that is not nullable, so every query for payments
            // carries a type value.
            this.getScheduledPaymentsCaller.AddArg("type", typeof(ScheduledPaymentType));
            this.getScheduledPaymentsCaller.AddArg("isPaid", typeof(Nullable<bool>));
            this.getScheduledPaymentsCaller.AddArg("departments", typeof(ICollection<DepartmentEntity>));
            this.getScheduledPaymentsRequestsCaller = new RemoteMethodCaller("scheduledPayment",
                                                                              "getScheduledPaymentsRequests");
            // The same from, to and departments arguments as getScheduledPayments, but with no
            // type or paid-status filter.
            this.getScheduledPaymentsRequestsCaller.AddArg("from", typeof(Nullable<DateTime>));
            this.getScheduledPaymentsRequestsCaller.AddArg("to", typeof(Nullable<DateTime>));
            this.getScheduledPaymentsRequestsCaller.AddArg("departments", typeof(ICollection<DepartmentEntity>));
            this.saveScheduledPaymentCaller = new RemoteMethodCaller("scheduledPayment", "saveScheduledPayment");
            // Single-object save. The server returns the saved payment, and callers should use
            // that returned object rather than the one they sent.
            this.saveScheduledPaymentCaller.AddArg("payment", typeof(AbstractScheduledPayment));
            this.saveScheduledPaymentRequestCaller = new RemoteMethodCaller("scheduledPayment", "saveScheduledPaymentRequest");
            this.saveScheduledPaymentRequestCaller.AddArg("paymentRequest", typeof(AbstractScheduledPaymentRequest));
            this.undeleteScheduledPaymentsRequestsCaller = new RemoteMethodCaller("scheduledPayment",
                                                                                  "undeleteScheduledPaymentsRequests");
            // Registered identically to deleteScheduledPaymentsRequestsCaller, which makes this
            // the inverse operation over the same ids.
            this.undeleteScheduledPaymentsRequestsCaller.AddArg("paymentRequestsIds", typeof(List<Guid>));
        }

        /// <summary>
        /// Changed paid status of scheduled payments
        /// </summary>
        /// <param name="payments">Scheduled payments</param>
        /// <param name="isPaid">New paid status</param>
        public IServiceMethodCall<List<ChangePaymentStatusResult>> ChangePaidStatusOfScheduledPayments(List<AbstractScheduledPayment> payments, Boolean isPaid)
        {
            // Returns a deferred call object. Nothing is sent to the server by this method itself.
            return changePaidStatusOfScheduledPaymentsCaller.CreateCall<List<ChangePaymentStatusResult>>(
                                                                new Object[] { payments, isPaid });
        }

        /// <summary>
        /// Creates scheduled payments transactions
        /// </summary>
        /// <param name="payments">Payments for which you want to create transactions</param>        
        public IServiceMethodCall<List<CreateTransactionResult>> CreateScheduledPaymentsTransactions(List<AbstractScheduledPayment> payments)
        {
            return createScheduledPaymentsTransactionsCaller.CreateCall<List<CreateTransactionResult>>(
                                                                new Object[] { payments });
        }

        /// <summary>
        /// Deletes scheduled payments
        /// </summary>
        /// <param name="paymentsIds">Ids of scheduled payments</param>
        public IServiceMethodCall<List<DeletePaymentResult>> DeleteScheduledPayments(List<Guid> paymentsIds)
        {
            return deleteScheduledPaymentsCaller.CreateCall<List<DeletePaymentResult>>(
                                                                new Object[] { paymentsIds });
        }

        /// <summary>
        /// Deletes scheduled payments requests
        /// </summary>
        /// <param name="paymentRequestsIds">Ids of payments requests</param>
        public IServiceMethodCall<Object> DeleteScheduledPaymentsRequests(List<Guid> paymentRequestsIds)
        {
            // The remote method returns no data, so the result type is Object; the callback
            // overload uses a plain Action for the same call.
            return deleteScheduledPaymentsRequestsCaller.CreateCall<Object>(
                                                                new Object[] { paymentRequestsIds });
        }

        /// <summary>
        /// Generates scheduled payments by payment requests 
        /// </summary>
        /// <param name="paymentRequests">Requests of payments</param>
        /// <param name="departments">Department for which you want to generate payments</param>
        public IServiceMethodCall<List<GeneratePaymentsResult>> GenerateScheduledPayments(List<AbstractScheduledPaymentRequest> paymentRequests, 
                                                                                            ICollection<DepartmentEntity> departments)
        {
            return generateScheduledPaymentsCaller.CreateCall<List<GeneratePaymentsResult>>(
                                                                new Object[] { paymentRequests, departments });
        }

        /// <summary>
        /// Gets existet transactions on scheduled payments
        /// </summary>
        /// <param name="payments">Payments</param>
        public IServiceMethodCall<List<GetTransactionResult>> GetExistsScheduledPaymentsTransactions(List<AbstractScheduledPayment> payments)
        {
            return getExistsScheduledPaymentsTransactionsCaller.CreateCall<List<GetTransactionResult>>(
                                                                new Object[] { payments });
        }

        /// <summary>
        /// Gets count of scheduled payments to be generated by payment requests
        /// </summary>
        /// <param name="paymentRequests">Requests of payments</param>
        /// <param name="departments">Department for which you want to get count</param>
        public IServiceMethodCall<Int32> GetGenerateScheduledPaymentsCount(List<AbstractScheduledPaymentRequest> paymentRequests,
                                                                            ICollection<DepartmentEntity> departments)
        {
            // The Int32 result is the count for the same requests and departments that
            // GenerateScheduledPayments would take.
            return getGenerateScheduledPaymentsCountCaller.CreateCall<Int32>(
                                                                new Object[] { paymentRequests, departments });
        }

        /// <summary>
        /// Gets scheduled payments
        /// </summary>
        /// <param name="from">Get payments with date from (null - filter not used)</param>
        /// <param name="to">Get payments with date to (null - filter not used)</param>
        /// <param name="type">Get payments with type</param>
        /// <param name="isPaid">Get payments with paid status (null - filter not used)</param>
        /// <param name="departments">Get payments with department (null - filter not used)</param>
        public IServiceMethodCall<List<AbstractScheduledPayment>> GetScheduledPayments(DateTime? from, DateTime? to,
                                                                                       ScheduledPaymentType type,
                                                                                       Boolean? isPaid,
                                                                                       ICollection<DepartmentEntity> departments)
        {
            // The array order must match the five AddArg registrations. A null from, to, isPaid or
            // departments is passed through unchanged as a value.
            return getScheduledPaymentsCaller.CreateCall<List<AbstractScheduledPayment>>(
                                                                new Object[] { from, to, type, isPaid, departments });
        }

        /// <summary>
        /// Gets scheduled payments requests
        /// </summary>
        /// <param name="from">Get payments requests with date from (null - filter not used)</param>
        /// <param name="to">Get payments requests with date to (null - filter not used)</param>
        /// <param name="departments">Get payments requests with department (null - filter not used)</param>
        public IServiceMethodCall<List<AbstractScheduledPaymentRequest>> GetScheduledPaymentsRequests(DateTime? from,
                                                                                                       DateTime? to,
                                                                                                       ICollection<DepartmentEntity> departments)
        {
            return getScheduledPaymentsRequestsCaller.CreateCall<List<AbstractScheduledPaymentRequest>>(
                                                                new Object[] { from, to, departments });
        }

        /// <summary>
        /// Saves scheduled payment
        /// </summary>
        /// <param name="payment">Payment to be saved</param>
        public IServiceMethodCall<AbstractScheduledPayment> SaveScheduledPayment(AbstractScheduledPayment payment)
        {
            return saveScheduledPaymentCaller.CreateCall<AbstractScheduledPayment>(
                                                                new Object[] { payment });
        }

        /// <summary>
        /// Saves payment request
        /// </summary>
        /// <param name="paymentRequest">Payment request to be saved</param>
        public IServiceMethodCall<AbstractScheduledPaymentRequest> SaveScheduledPaymentRequest(AbstractScheduledPaymentRequest paymentRequest)
        {
            return saveScheduledPaymentRequestCaller.CreateCall<AbstractScheduledPaymentRequest>(
                                                                new Object[] { paymentRequest });
        }

        /// <summary>
        /// Undeletes scheduled payments requests
        /// </summary>
        /// <param name="paymentRequestsIds">Ids of payment requests to be undeleted</param>
        public IServiceMethodCall<Object> UndeleteScheduledPaymentsRequests(List<Guid> paymentRequestsIds)
        {
            return undeleteScheduledPaymentsRequestsCaller.CreateCall<Object>(
                                                                new Object[] { paymentRequestsIds });
        }

        /// <summary>
        /// Changed paid status of scheduled payments
        /// </summary>
        /// <param name="payments">Scheduled payments</param>
        /// <param name="isPaid">New paid status</param>
        /// <param name="errorHandler">AsyncErrorHandler</param>
        public void ChangePaidStatusOfScheduledPayments(List<AbstractScheduledPayment> payments, Boolean isPaid, AsyncErrorHandler errorHandler,
                                                        Action<List<ChangePaymentStatusResult>> resultHandler)
        {
            // CallAsync takes the result handler before the error handler, which is the reverse of
            // this method's own parameter order. Swapping them here would not compile for typed
            // results, but it would for the untyped Action overloads further down.
            changePaidStatusOfScheduledPaymentsCaller.CallAsync<List<ChangePaymentStatusResult>>(
                                                                new Object[] { payments, isPaid }, resultHandler,
                                                                errorHandler);
        }

        /// <summary>
        /// Creates scheduled payments transactions
        /// </summary>
        /// <param name="payments">Payments for which you want to create transactions</param>
        /// <param name="errorHandler">Tou can receive error by this delegate</param>
        /// <param name="resultHandler">Tou can receive result by this delegate</param>
        public void CreateScheduledPaymentsTransactions(List<AbstractScheduledPayment> payments, AsyncErrorHandler errorHandler,
                                                        Action<List<CreateTransactionResult>> resultHandler)
        {
            // Argument order is resultHandler and then errorHandler, matching the other CallAsync
            // calls.
            createScheduledPaymentsTransactionsCaller.CallAsync<List<CreateTransactionResult>>(
                                                                new Object[] { payments }, resultHandler, errorHandler);
        }

        /// <summary>
        /// Deletes scheduled payments
        /// </summary>
        /// <param name="paymentsIds">Ids of scheduled payments</param>
        /// <param name="errorHandler">AsyncErrorHandler</param>
        public void DeleteScheduledPayments(List<Guid> paymentsIds, AsyncErrorHandler errorHandler,
                                            Action<List<DeletePaymentResult>> resultHandler)
        {
            deleteScheduledPaymentsCaller.CallAsync<List<DeletePaymentResult>>(
                                                                new Object[] { paymentsIds }, resultHandler,
                                                                errorHandler);
        }

        /// <summary>
        /// Deletes scheduled payments requests
        /// </summary>
        /// <param name="paymentRequestsIds">Ids of payments requests</param>
        /// <param name="errorHandler">AsyncErrorHandler</param>
        public void DeleteScheduledPaymentsRequests(List<Guid> paymentRequestsIds, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            // Non-generic CallAsync because the remote method returns nothing, so resultHandler is
            // a parameterless Action.
            deleteScheduledPaymentsRequestsCaller.CallAsync(new Object[] { paymentRequestsIds }, resultHandler,
                                                            errorHandler);
        }

        /// <summary>
        /// Generates scheduled payments by payment requests 
        /// </summary>
        /// <param name="paymentRequests">Requests of payments</param>
        /// <param name="departments">Department for which you want to generate payments</param>
        /// <param name="errorHandler">AsyncErrorHandler</param>
        public void GenerateScheduledPayments(List<AbstractScheduledPaymentRequest> paymentRequests, ICollection<DepartmentEntity> departments,
                                              AsyncErrorHandler errorHandler, Action<List<GeneratePaymentsResult>> resultHandler)
        {
            // The array order is paymentRequests and then departments, as registered in the
            // constructor.
            generateScheduledPaymentsCaller.CallAsync<List<GeneratePaymentsResult>>(new Object[] { paymentRequests, departments },
                                                resultHandler, errorHandler);
        }

        /// <summary>
        /// Gets existing transactions on scheduled payments
        /// </summary>
        /// <param name="payments">Payments</param>
        public void GetExistsScheduledPaymentsTransactions(List<AbstractScheduledPayment> payments, AsyncErrorHandler errorHandler,
                                                            Action<List<GetTransactionResult>> resultHandler)
        {
            getExistsScheduledPaymentsTransactionsCaller.CallAsync<List<GetTransactionResult>>(new Object[] { payments },
                                                resultHandler, errorHandler);
        }

        /// <summary>
        /// Gets count of scheduled payments to be generated by payment requests
        /// </summary>
        /// <param name="paymentRequests">Requests of payments</param>
        /// <param name="departments">Department for which you want to get count</param>
        /// <param name="errorHandler">AsyncErrorHandler</param>
        public void GetGenerateScheduledPaymentsCount(List<AbstractScheduledPaymentRequest> paymentRequests, ICollection<DepartmentEntity> departments,
                                                      AsyncErrorHandler errorHandler, Action<int> resultHandler)
        {
            // The handler type is Action<int>, and int is the same type as the Int32 used as the
            // type argument.
            getGenerateScheduledPaymentsCountCaller.CallAsync<Int32>(
                                                new Object[] { paymentRequests, departments }, resultHandler, errorHandler);
        }

        /// <summary>
        /// Gets scheduled payments
        /// </summary>
        /// <param name="from">Get payments with date from (null - filter not used)</param>
        /// <param name="to">Get payments with date to (null - filter not used)</param>
        /// <param name="type">Get payments with type</param>
        /// <param name="isPaid">Get payments with paid status (null - filter not used)</param>
        /// <param name="departments">Get payments with department (null - filter not used)</param>
        /// <param name="errorHandler">AsyncErrorHandler</param>
        public void GetScheduledPayments(DateTime? from, DateTime? to, ScheduledPaymentType type, Boolean? isPaid, ICollection<DepartmentEntity> departments,
                                         AsyncErrorHandler errorHandler, Action<List<AbstractScheduledPayment>> resultHandler)
        {
            // The same five-value array order as the deferred and task overloads of
            // GetScheduledPayments.
            getScheduledPaymentsCaller.CallAsync<List<AbstractScheduledPayment>>(
                                                new Object[] { from, to, type, isPaid, departments }, resultHandler, errorHandler);
        }

        /// <summary>
        /// Gets scheduled payments requests
        /// </summary>
        /// <param name="from">Get payments requests with date from (null - filter not used)</param>
        /// <param name="to">Get payments requests with date to (null - filter not used)</param>
        /// <param name="departments">Get payments requests with department (null - filter not used)</param>
        /// <param name="errorHandler">AsyncErrorHandler</param>
        public void GetScheduledPaymentsRequests(DateTime? from, DateTime? to, ICollection<DepartmentEntity> departments,
                                                 AsyncErrorHandler errorHandler, Action<List<AbstractScheduledPaymentRequest>> resultHandler)
        {
            getScheduledPaymentsRequestsCaller.CallAsync<List<AbstractScheduledPaymentRequest>>(
                                                new Object[] { from, to, departments }, resultHandler, errorHandler);
        }

        /// <summary>
        /// Saves scheduled payment
        /// </summary>
        /// <param name="payment">Payment to be saved</param>
        /// <param name="errorHandler">AsyncErrorHandler</param>
        public void SaveScheduledPayment(AbstractScheduledPayment payment, AsyncErrorHandler errorHandler, Action<AbstractScheduledPayment> resultHandler)
        {
            saveScheduledPaymentCaller.CallAsync<AbstractScheduledPayment>(new Object[] { payment }, resultHandler,
                                                errorHandler);
        }

        /// <summary>
        /// Saves payment request
        /// </summary>
        /// <param name="paymentRequest">Payment request to be saved</param>
        /// <param name="errorHandler">AsyncErrorHandler</param>
        public void SaveScheduledPaymentRequest(AbstractScheduledPaymentRequest paymentRequest, AsyncErrorHandler errorHandler,
                                                Action<AbstractScheduledPaymentRequest> resultHandler)
        {
            saveScheduledPaymentRequestCaller.CallAsync<AbstractScheduledPaymentRequest>(new Object[] { paymentRequest },
                                                resultHandler, errorHandler);
        }

        /// <summary>
        /// Undeletes scheduled payments requests
        /// </summary>
        /// <param name="paymentRequestsIds">Ids of payment requests to be undeleted</param>
        /// <param name="errorHandler">AsyncErrorHandler</param>
        public void UndeleteScheduledPaymentsRequests(List<Guid> paymentRequestsIds, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            // Like the delete overload, this uses untyped CallAsync with a parameterless Action.
            // The handler order must stay resultHandler and then errorHandler, because both are
            // delegates and a swap may still compile.
            undeleteScheduledPaymentsRequestsCaller.CallAsync(new Object[] { paymentRequestsIds }, resultHandler,
                                                                errorHandler);
        }

        /// <summary>
        /// Changed paid status of scheduled payments
        /// </summary>
        /// <param name="payments">Scheduled payments</param>
        /// <param name="isPaid">New paid status</param>
        /// <param name="asyncState">An object defined by caller. Returned asynchronously from async methods</param>
        /// <param name="requestTimeout">Request timeout</param>
        /// <returns>Task to track request completion</returns>
        public Task<List<ChangePaymentStatusResult>> ChangePaidStatusOfScheduledPayments(
            List<AbstractScheduledPayment> payments, Boolean isPaid, Object asyncState,
            TimeSpan? requestTimeout = default)
        {
            // The task overloads pass asyncState and requestTimeout through unchanged. A
            // requestTimeout left at its default is null, and this method does not substitute a
            // value of its own.
            return changePaidStatusOfScheduledPaymentsCaller.Call<List<ChangePaymentStatusResult>>(
                new Object[] { payments, isPaid }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Creates scheduled payments transactions
        /// </summary>
        /// <param name="payments">Payments for which you want to create transactions</param>
        /// <param name="asyncState">An object defined by caller. Returned asynchronously from async methods</param>
        /// <param name="requestTimeout">Request timeout</param>
        /// <returns>Task to track request completion</returns>
        public Task<List<CreateTransactionResult>> CreateScheduledPaymentsTransactions(
            List<AbstractScheduledPayment> payments, Object asyncState, TimeSpan? requestTimeout = default)
        {
            // Same array as the deferred and callback overloads. Only the way the result is
            // delivered differs.
            return createScheduledPaymentsTransactionsCaller.Call<List<CreateTransactionResult>>(
                new Object[] { payments }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Deletes scheduled payments
        /// </summary>
        /// <param name="paymentsIds">Ids of scheduled payments</param>
        /// <param name="asyncState">An object defined by caller. Returned asynchronously from async methods</param>
        /// <param name="requestTimeout">Request timeout</param>
        /// <returns>Task to track request completion</returns>
        public Task<List<DeletePaymentResult>> DeleteScheduledPayments(List<Guid> paymentsIds, Object asyncState,
            TimeSpan? requestTimeout = default)
        {
            return deleteScheduledPaymentsCaller.Call<List<DeletePaymentResult>>(
                new Object[] { paymentsIds }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Deletes scheduled payments requests
        /// </summary>
        /// <param name="paymentRequestsIds">Ids of payments requests</param>
        /// <param name="asyncState">An object defined by caller. Returned asynchronously from async methods</param>
        /// <param name="requestTimeout">Request timeout</param>
        /// <returns>Task to track request completion</returns>
        public Task<Object> DeleteScheduledPaymentsRequests(List<Guid> paymentRequestsIds, Object asyncState,
            TimeSpan? requestTimeout = default)
        {
            // Task<Object> because the remote method returns no data. The task signals completion
            // or failure only.
            return deleteScheduledPaymentsRequestsCaller.Call<Object>(
                new Object[] { paymentRequestsIds }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Generates scheduled payments by payment requests 
        /// </summary>
        /// <param name="paymentRequests">Requests of payments</param>
        /// <param name="departments">Department for which you want to generate payments</param>
        /// <param name="asyncState">An object defined by caller. Returned asynchronously from async methods</param>
        /// <param name="requestTimeout">Request timeout</param>
        /// <returns>Task to track request completion</returns>
        public Task<List<GeneratePaymentsResult>> GenerateScheduledPayments(
            List<AbstractScheduledPaymentRequest> paymentRequests, ICollection<DepartmentEntity> departments,
            Object asyncState, TimeSpan? requestTimeout = default)
        {
            // Order is paymentRequests and then departments, followed by asyncState and
            // requestTimeout.
            return generateScheduledPaymentsCaller.Call<List<GeneratePaymentsResult>>(
                new Object[] { paymentRequests, departments }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Gets existing transactions on scheduled payments
        /// </summary>
        /// <param name="payments">Payments</param>
        /// <param name="asyncState">An object defined by caller. Returned asynchronously from async methods</param>
        /// <param name="requestTimeout">Request timeout</param>
        /// <returns>Task to track request completion</returns>
        public Task<List<GetTransactionResult>> GetExistsScheduledPaymentsTransactions(
            List<AbstractScheduledPayment> payments, Object asyncState, TimeSpan? requestTimeout = default)
        {
            return getExistsScheduledPaymentsTransactionsCaller.Call<List<GetTransactionResult>>(
                new Object[] { payments }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Gets count of scheduled payments to be generated by payment requests
        /// </summary>
        /// <param name="paymentRequests">Requests of payments</param>
        /// <param name="departments">Department for which you want to get count</param>
        /// <param name="asyncState">An object defined by caller. Returned asynchronously from async methods</param>
        /// <param name="requestTimeout">Request timeout</param>
        /// <returns>Task to track request completion</returns>
        public Task<int> GetGenerateScheduledPaymentsCount(List<AbstractScheduledPaymentRequest> paymentRequests,
            ICollection<DepartmentEntity> departments, Object asyncState, TimeSpan? requestTimeout = default)
        {
            // Task<int> and Call<Int32> name the same type.
            return getGenerateScheduledPaymentsCountCaller.Call<Int32>(
                new Object[] { paymentRequests, departments }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Gets scheduled payments
        /// </summary>
        /// <param name="from">Get payments with date from (null - filter not used)</param>
        /// <param name="to">Get payments with date to (null - filter not used)</param>
        /// <param name="type">Get payments with type</param>
        /// <param name="isPaid">Get payments with paid status (null - filter not used)</param>
        /// <param name="departments">Get payments with department (null - filter not used)</param>
        /// <param name="asyncState">An object defined by caller. Returned asynchronously from async methods</param>
        /// <param name="requestTimeout">Request timeout</param>
        /// <returns>Task to track request completion</returns>
        public Task<List<AbstractScheduledPayment>> GetScheduledPayments(DateTime? from, DateTime? to,
            ScheduledPaymentType type, Boolean? isPaid, ICollection<DepartmentEntity> departments, Object asyncState,
            TimeSpan? requestTimeout = default)
        {
            // The array order must match the five registrations in the constructor.
            return getScheduledPaymentsCaller.Call<List<AbstractScheduledPayment>>(
                new Object[] { from, to, type, isPaid, departments }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Gets scheduled payments requests
        /// </summary>
        /// <param name="from">Get payments requests with date from (null - filter not used)</param>
        /// <param name="to">Get payments requests with date to (null - filter not used)</param>
        /// <param name="departments">Get payments requests with department (null - filter not used)</param>
        /// <param name="asyncState">An object defined by caller. Returned asynchronously from async methods</param>
        /// <param name="requestTimeout">Request timeout</param>
        /// <returns>Task to track request completion</returns>
        public Task<List<AbstractScheduledPaymentRequest>> GetScheduledPaymentsRequests(DateTime? from, DateTime? to,
            ICollection<DepartmentEntity> departments, Object asyncState, TimeSpan? requestTimeout = default)
        {
            // Three values in the order from, to, departments.
            return getScheduledPaymentsRequestsCaller.Call<List<AbstractScheduledPaymentRequest>>(
                new Object[] { from, to, departments }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Saves scheduled payment
        /// </summary>
        /// <param name="payment">Payment to be saved</param>
        /// <param name="asyncState">An object defined by caller. Returned asynchronously from async methods</param>
        /// <param name="requestTimeout">Request timeout</param>
        /// <returns>Task to track request completion</returns>
        public Task<AbstractScheduledPayment> SaveScheduledPayment(AbstractScheduledPayment payment, Object asyncState,
            TimeSpan? requestTimeout = default)
        {
            // The task result is the payment returned by the server after saving.
            return saveScheduledPaymentCaller.Call<AbstractScheduledPayment>(
                new Object[] { payment }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Saves payment request
        /// </summary>
        /// <param name="paymentRequest">Payment request to be saved</param>
        /// <param name="asyncState">An object defined by caller. Returned asynchronously from async methods</param>
        /// <param name="requestTimeout">Request timeout</param>
        /// <returns>Task to track request completion</returns>
        public Task<AbstractScheduledPaymentRequest> SaveScheduledPaymentRequest(AbstractScheduledPaymentRequest paymentRequest,
            Object asyncState, TimeSpan? requestTimeout = default)
        {
            // The task result is the request returned by the server after saving.
            return saveScheduledPaymentRequestCaller.Call<AbstractScheduledPaymentRequest>(
                new Object[] { paymentRequest }, asyncState, requestTimeout);
        }

        /// <summary>
        /// Undeletes scheduled payments requests
        /// </summary>
        /// <param name="paymentRequestsIds">Ids of payment requests to be undeleted</param>
        /// <param name="asyncState">An object defined by caller. Returned asynchronously from async methods</param>
        /// <param name="requestTimeout">Request timeout</param>
        /// <returns>Task to track request completion</returns>
        public Task<Object> UndeleteScheduledPaymentsRequests(List<Guid> paymentRequestsIds, Object asyncState,
            TimeSpan? requestTimeout = default)
        {
            // This mirrors DeleteScheduledPaymentsRequests, with the same id argument and the same
            // empty result.
            return undeleteScheduledPaymentsRequestsCaller.Call<Object>(
                new Object[] { paymentRequestsIds }, asyncState, requestTimeout);
        }
    }
}
