/*
 * Exposes three read operations of the payroll remote group: a brief list of payroll documents,
 * the items for one payroll id, and the items for a period and department. The constructor builds
 * one RemoteMethodCaller per operation. Each public method packs its parameters into an object
 * array in AddArg order and passes it to CreateCall, CallAsync or Call on that caller.
 */
using Brarovo.Data.InputBuilders;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brarovo.Data
{
    internal class PayrollService : IPayrollService
    {
        /// <summary>
        /// The caller for the brief list registers no arguments, so each of its forms passes an
        /// empty array.
        /// </summary>
        private readonly RemoteMethodCaller getBriefPayrollListCaller;
        private readonly RemoteMethodCaller getPayrollItemsCaller;
        private readonly RemoteMethodCaller getPayrollItemsForPeriodCaller;

        internal PayrollService()
        {
            getBriefPayrollListCaller = new RemoteMethodCaller("payroll", "getBriefPayrollList");

            getPayrollItemsCaller = new RemoteMethodCaller("payroll", "getPayrollItems");
            // payrollId is a Nullable<Guid>. A null id is packed as a null element rather than
            // dropped, so the array keeps a length of one.
            getPayrollItemsCaller.AddArg("payrollId", typeof(Nullable<Guid>));

            getPayrollItemsForPeriodCaller = new RemoteMethodCaller("payroll", "getPayrollItemsForPeriod");
            getPayrollItemsForPeriodCaller.AddArg("period", typeof(DateInterval));
            // The order is period, then department. Every GetPayrollItemsForPeriod form packs its
            // values the same way.
            getPayrollItemsForPeriodCaller.AddArg("department", typeof(DepartmentEntity));
        }

        #region (WillBeIn)payroll

        public IServiceMethodCall<List<PayrollDocumentListRecord>> GetBriefPayrollList()
        {
            // new object[0] matches the zero arguments registered for this caller.
            return getBriefPayrollListCaller.CreateCall<List<PayrollDocumentListRecord>>(new object[0]);
        }

        public IServiceMethodCall<List<PayrollItem>> GetPayrollItems(
            Nullable<Guid> payrollId)
        {
            // The single id goes at index 0 and may be null.
            return getPayrollItemsCaller.CreateCall<List<PayrollItem>>(
                new object[] { payrollId });
        }

        public IServiceMethodCall<List<PayrollItem>> GetPayrollItemsForPeriod(
            DateInterval period,
            DepartmentEntity department)
        {
            return getPayrollItemsForPeriodCaller.CreateCall<List<PayrollItem>>(
                new object[] { period, department });
        }

        /// <summary>
        /// This form takes no inputs, only the two handlers. They reach CallAsync in
        /// resultHandler-then-errorHandler order, reversed from the parameter list.
        /// </summary>
        public void GetBriefPayrollList(AsyncErrorHandler errorHandler, Action<List<PayrollDocumentListRecord>> resultHandler)
        {
            getBriefPayrollListCaller.CallAsync<List<PayrollDocumentListRecord>>(
                new object[0],
                resultHandler, errorHandler);
        }

        public void GetPayrollItems(
            Nullable<Guid> payrollId,
            AsyncErrorHandler errorHandler, Action<List<PayrollItem>> resultHandler)
        {
            getPayrollItemsCaller.CallAsync<List<PayrollItem>>(
                new object[] { payrollId },
                resultHandler, errorHandler);
        }

        public void GetPayrollItemsForPeriod(
            DateInterval period,
            DepartmentEntity department,
            AsyncErrorHandler errorHandler, Action<List<PayrollItem>> resultHandler)
        {
            // Packs period and department, then hands the result callback to CallAsync before the
            // error callback.
            getPayrollItemsForPeriodCaller.CallAsync<List<PayrollItem>>(
                new object[] { period, department },
                resultHandler, errorHandler);
        }

        public Task<List<PayrollDocumentListRecord>> GetBriefPayrollList(
            Object asyncState, Nullable<TimeSpan> requestTimeout = null)
        {
            // The Task form also passes an empty array, together with asyncState and the optional
            // timeout, which is null when omitted.
            return getBriefPayrollListCaller.Call<List<PayrollDocumentListRecord>>(
                new object[0],
                asyncState, requestTimeout);
        }

        public Task<List<PayrollItem>> GetPayrollItems(
            Nullable<Guid> payrollId,
            Object asyncState, Nullable<TimeSpan> requestTimeout = null)
        {
            return getPayrollItemsCaller.Call<List<PayrollItem>>(
                new object[] { payrollId },
                asyncState, requestTimeout);
        }

        public Task<List<PayrollItem>> GetPayrollItemsForPeriod(
            DateInterval period,
            DepartmentEntity department,
            Object asyncState, Nullable<TimeSpan> requestTimeout = null)
        {
            // Same two-value packing as the other GetPayrollItemsForPeriod forms, returned as a
            // Task of the item list.
            return getPayrollItemsForPeriodCaller.Call<List<PayrollItem>>(
                new object[] { period, department },
                asyncState, requestTimeout);
        }

        #endregion
    } // class PayrollService
} // namespace Brarovo.Data
