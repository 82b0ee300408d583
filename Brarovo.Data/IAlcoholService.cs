/*
 * Declares the service contract for building two alcohol reports. Each report is available in
 * three forms: as an IServiceMethodCall, through error and result callbacks, or as a Task with
 * asyncState and an optional requestTimeout.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brarovo.Data
{
    public interface IAlcoholService
    {
        /// <summary>
        /// The period is given as DateInfo bounds. Three separate TransactionType collections pick
        /// the turnover, income and return transactions, and the report is narrowed by stores and
        /// by a set of AlcoholType values.
        /// </summary>
        IServiceMethodCall<AlcoholReport> BuildAlcoholReport(DateInfo from, DateInfo to,
            ICollection<TransactionType> usedTurnoverTransactions,
            ICollection<TransactionType> usedIncomeTransactions,
            ICollection<TransactionType> usedReturnTransactions,
            ICollection<Store> stores, HashSet<AlcoholType> alcoholTypes);
        void BuildAlcoholReport(DateInfo from, DateInfo to,
            ICollection<TransactionType> usedTurnoverTransactions,
            ICollection<TransactionType> usedIncomeTransactions,
            ICollection<TransactionType> usedReturnTransactions,
            ICollection<Store> stores, HashSet<AlcoholType> alcoholTypes,
            AsyncErrorHandler errorHandler, Action<AlcoholReport> resultHandler);
        Task<AlcoholReport> BuildAlcoholReport(DateInfo from, DateInfo to,
            ICollection<TransactionType> usedTurnoverTransactions,
            ICollection<TransactionType> usedIncomeTransactions,
            ICollection<TransactionType> usedReturnTransactions,
            ICollection<Store> stores, HashSet<AlcoholType> alcoholTypes,
            object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Unlike BuildAlcoholReport, the period here uses nullable DateTime values, and stores and
        /// sale documents are passed as Guid sets rather than entities.
        /// </summary>
        IServiceMethodCall<AlcoholSalesReport> BuildAlcoholSalesReportByPercentageOfAlcohol(DateTime? dateFrom, DateTime? dateTo, HashSet<Guid> storeIds, HashSet<Guid> saleDocumentIds);
        void BuildAlcoholSalesReportByPercentageOfAlcohol(DateTime? dateFrom, DateTime? dateTo, HashSet<Guid> storeIds, HashSet<Guid> saleDocumentIds, AsyncErrorHandler errorHandler, Action<AlcoholSalesReport> resultHandler);
        Task<AlcoholSalesReport> BuildAlcoholSalesReportByPercentageOfAlcohol(DateTime? dateFrom, DateTime? dateTo, HashSet<Guid> storeIds, HashSet<Guid> saleDocumentIds, object asyncState, TimeSpan? requestTimeout = null);
    }
}
