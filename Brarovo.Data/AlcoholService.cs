/*
 * Wraps two remote operations of the "alcohol" service behind IAlcoholService: one builds an
 * alcohol report and one builds an alcohol sales report by percentage of alcohol. The constructor
 * creates one RemoteMethodCaller per operation and registers each argument's name and type. Every
 * public method then packs its parameters into an object array in that same order and hands it to
 * the matching caller. Each operation can be used in three ways: as an IServiceMethodCall from
 * CreateCall, through result and error callbacks via CallAsync, or as a Task via Call with caller
 * state and an optional timeout.
 */
#pragma warning disable
using System;
using System.Collections.Generic;
using NodaTime;
using Brarovo.Framework.Data;
using Brarovo.Data;

namespace Brarovo.Data {
  using System.Threading.Tasks;

  internal class AlcoholService: IAlcoholService {

    private readonly RemoteMethodCaller buildAlcoholReportCaller;
    private readonly RemoteMethodCaller buildAlcoholSalesReportByPercentageOfAlcoholCaller;

    /// <summary>
    /// The order of the AddArg calls is the positional contract, because the arrays built below are
    /// matched to these names by index. Inserting, removing or reordering an AddArg line needs the
    /// same change in all three overloads of that operation, or values land under the wrong names.
    /// </summary>
    internal AlcoholService() {
      this.buildAlcoholReportCaller = new RemoteMethodCaller("alcohol", "buildAlcoholReport");
      this.buildAlcoholReportCaller.AddArg("from", typeof(DateInfo));
      this.buildAlcoholReportCaller.AddArg("to", typeof(DateInfo));
      this.buildAlcoholReportCaller.AddArg("usedTurnoverTransactions", typeof(ICollection<TransactionType>));
      this.buildAlcoholReportCaller.AddArg("usedIncomeTransactions", typeof(ICollection<TransactionType>));
      this.buildAlcoholReportCaller.AddArg("usedReturnTransactions", typeof(ICollection<TransactionType>));
      this.buildAlcoholReportCaller.AddArg("stores", typeof(ICollection<Store>));
      this.buildAlcoholReportCaller.AddArg("alcoholTypes", typeof(HashSet<AlcoholType>));
      this.buildAlcoholSalesReportByPercentageOfAlcoholCaller = new RemoteMethodCaller("alcohol", "buildAlcoholSalesReportByPercentageOfAlcohol");
      // The sales report takes nullable DateTime bounds and Guid sets, not the DateInfo and entity
      // collections of the other operation. A null bound travels as a null array element.
      this.buildAlcoholSalesReportByPercentageOfAlcoholCaller.AddArg("dateFrom", typeof(DateTime?));
      this.buildAlcoholSalesReportByPercentageOfAlcoholCaller.AddArg("dateTo", typeof(DateTime?));
      this.buildAlcoholSalesReportByPercentageOfAlcoholCaller.AddArg("storeIds", typeof(HashSet<Guid>));
      this.buildAlcoholSalesReportByPercentageOfAlcoholCaller.AddArg("saleDocumentIds", typeof(HashSet<Guid>));
    }

    public IServiceMethodCall<AlcoholReport> BuildAlcoholReport(DateInfo from, DateInfo to, ICollection<TransactionType> usedTurnoverTransactions, ICollection<TransactionType> usedIncomeTransactions, ICollection<TransactionType> usedReturnTransactions, ICollection<Store> stores, HashSet<AlcoholType> alcoholTypes) {
      return this.buildAlcoholReportCaller.CreateCall<AlcoholReport>(new object[] { from, to, usedTurnoverTransactions, usedIncomeTransactions, usedReturnTransactions, stores, alcoholTypes });
    }

    public IServiceMethodCall<AlcoholSalesReport> BuildAlcoholSalesReportByPercentageOfAlcohol(DateTime? dateFrom, DateTime? dateTo, HashSet<Guid> storeIds, HashSet<Guid> saleDocumentIds) {
      return this.buildAlcoholSalesReportByPercentageOfAlcoholCaller.CreateCall<AlcoholSalesReport>(new object[] { dateFrom, dateTo, storeIds, saleDocumentIds });
    }

    /// <summary>
    /// The public signature puts errorHandler before resultHandler, but CallAsync receives them
    /// result first and error second, so keep that swap when adding overloads.
    /// </summary>
    public void BuildAlcoholReport(DateInfo from, DateInfo to, ICollection<TransactionType> usedTurnoverTransactions, ICollection<TransactionType> usedIncomeTransactions, ICollection<TransactionType> usedReturnTransactions, ICollection<Store> stores, HashSet<AlcoholType> alcoholTypes, AsyncErrorHandler errorHandler, Action<AlcoholReport> resultHandler) {
      this.buildAlcoholReportCaller.CallAsync<AlcoholReport>(new object[] { from, to, usedTurnoverTransactions, usedIncomeTransactions, usedReturnTransactions, stores, alcoholTypes }, resultHandler, errorHandler);
    }

    public void BuildAlcoholSalesReportByPercentageOfAlcohol(DateTime? dateFrom, DateTime? dateTo, HashSet<Guid> storeIds, HashSet<Guid> saleDocumentIds, AsyncErrorHandler errorHandler, Action<AlcoholSalesReport> resultHandler) {
      this.buildAlcoholSalesReportByPercentageOfAlcoholCaller.CallAsync<AlcoholSalesReport>(new object[] { dateFrom, dateTo, storeIds, saleDocumentIds }, resultHandler, errorHandler);
    }

    /// <summary>
    /// requestTimeout defaults to null and is forwarded unchanged along with asyncState;
    /// RemoteMethodCaller decides what a null timeout means.
    /// </summary>
    public Task<AlcoholReport> BuildAlcoholReport(DateInfo from, DateInfo to, ICollection<TransactionType> usedTurnoverTransactions, ICollection<TransactionType> usedIncomeTransactions, ICollection<TransactionType> usedReturnTransactions, ICollection<Store> stores, HashSet<AlcoholType> alcoholTypes, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?)) {
      return this.buildAlcoholReportCaller.Call<AlcoholReport>(new object[] { from, to, usedTurnoverTransactions, usedIncomeTransactions, usedReturnTransactions, stores, alcoholTypes }, asyncState, requestTimeout);
    }

    public Task<AlcoholSalesReport> BuildAlcoholSalesReportByPercentageOfAlcohol(DateTime? dateFrom, DateTime? dateTo, HashSet<Guid> storeIds, HashSet<Guid> saleDocumentIds, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?)) {
      return this.buildAlcoholSalesReportByPercentageOfAlcoholCaller.Call<AlcoholSalesReport>(new object[] { dateFrom, dateTo, storeIds, saleDocumentIds }, asyncState, requestTimeout);
    }
  }
}
