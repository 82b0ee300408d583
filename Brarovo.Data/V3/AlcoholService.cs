/*
 * Exposes two report-building remote operations of AlcoholService. An instance holds one
 * RemoteMethodCaller per operation, created and described by AddArg calls in the constructor.
 * Every overload reuses that caller with an argument array whose positions follow the registration
 * order. The Task overloads also forward a caller-supplied asyncState and an optional timeout,
 * which stays null when omitted.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;
using System.Linq;
using Nito.AsyncEx;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.RequestHandling;
using Brarovo.Framework;
using System.Threading.Tasks;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.Data.V3 {
	internal class AlcoholService : IAlcoholService {
		private readonly RemoteMethodCaller buildAlcoholReportCaller;
		private readonly RemoteMethodCaller buildAlcoholSalesReportByPercentageOfAlcoholCaller;

		internal AlcoholService() {
			// Seven parameters are registered here, and every BuildAlcoholReport overload lists
			// from, to, the three transaction collections, stores and alcoholTypes in exactly this
			// order, so a new parameter belongs both here and at the same position in each array.
			buildAlcoholReportCaller = new RemoteMethodCaller("AlcoholService", "buildAlcoholReport");
			buildAlcoholReportCaller.AddArg("from", typeof(DateInfo));
			buildAlcoholReportCaller.AddArg("to", typeof(DateInfo));
			// The three transaction collections share one type, so two of them swapped in an array
			// would still compile; position alone separates them.
			buildAlcoholReportCaller.AddArg("usedTurnoverTransactions", typeof(ICollection<TransactionType>));
			buildAlcoholReportCaller.AddArg("usedIncomeTransactions", typeof(ICollection<TransactionType>));
			buildAlcoholReportCaller.AddArg("usedReturnTransactions", typeof(ICollection<TransactionType>));
			buildAlcoholReportCaller.AddArg("stores", typeof(ICollection<Store>));
			buildAlcoholReportCaller.AddArg("alcoholTypes", typeof(HashSet<AlcoholType>));
			
			buildAlcoholSalesReportByPercentageOfAlcoholCaller = new RemoteMethodCaller("AlcoholService", "buildAlcoholSalesReportByPercentageOfAlcohol");
			// Both bounds are nullable DateTime, unlike the DateInfo bounds of buildAlcoholReport;
			// a null bound is passed through as a null array element.
			buildAlcoholSalesReportByPercentageOfAlcoholCaller.AddArg("dateFrom", typeof(DateTime?));
			buildAlcoholSalesReportByPercentageOfAlcoholCaller.AddArg("dateTo", typeof(DateTime?));
			// Stores and sale documents are given as Guid sets here, whereas buildAlcoholReport
			// takes Store objects.
			buildAlcoholSalesReportByPercentageOfAlcoholCaller.AddArg("storeIds", typeof(HashSet<Guid>));
			buildAlcoholSalesReportByPercentageOfAlcoholCaller.AddArg("saleDocumentIds", typeof(HashSet<Guid>));
		}

		#region IAlcoholService implementation

		public IServiceMethodCall<AlcoholReport> BuildAlcoholReport(DateInfo from, DateInfo to, ICollection<TransactionType> usedTurnoverTransactions, ICollection<TransactionType> usedIncomeTransactions, ICollection<TransactionType> usedReturnTransactions, ICollection<Store> stores, HashSet<AlcoholType> alcoholTypes) {
			return buildAlcoholReportCaller.CreateCall<AlcoholReport>(new object[] { from, to, usedTurnoverTransactions, usedIncomeTransactions, usedReturnTransactions, stores, alcoholTypes });
		}

		public IServiceMethodCall<AlcoholSalesReport> BuildAlcoholSalesReportByPercentageOfAlcohol(DateTime? dateFrom, DateTime? dateTo, HashSet<Guid> storeIds, HashSet<Guid> saleDocumentIds) {
			return buildAlcoholSalesReportByPercentageOfAlcoholCaller.CreateCall<AlcoholSalesReport>(new object[] { dateFrom, dateTo, storeIds, saleDocumentIds });
		}

		public void BuildAlcoholReport(DateInfo from, DateInfo to, ICollection<TransactionType> usedTurnoverTransactions, ICollection<TransactionType> usedIncomeTransactions, ICollection<TransactionType> usedReturnTransactions, ICollection<Store> stores, HashSet<AlcoholType> alcoholTypes, AsyncErrorHandler errorHandler, Action<AlcoholReport> resultHandler) {
			// The result callback is passed before the error callback, the reverse of this
			// method's parameter order; the trailing comma leaves the array at seven elements.
			buildAlcoholReportCaller.CallAsync<AlcoholReport>(new object[] {  from,   to,   usedTurnoverTransactions,   usedIncomeTransactions,   usedReturnTransactions,   stores,   alcoholTypes, }, resultHandler, errorHandler);
		}

		public void BuildAlcoholSalesReportByPercentageOfAlcohol(DateTime? dateFrom, DateTime? dateTo, HashSet<Guid> storeIds, HashSet<Guid> saleDocumentIds, AsyncErrorHandler errorHandler, Action<AlcoholSalesReport> resultHandler) {
			buildAlcoholSalesReportByPercentageOfAlcoholCaller.CallAsync<AlcoholSalesReport>(new object[] {  dateFrom,   dateTo,   storeIds,   saleDocumentIds, }, resultHandler, errorHandler);
		}

		public Task<AlcoholReport> BuildAlcoholReport(DateInfo from, DateInfo to, ICollection<TransactionType> usedTurnoverTransactions, ICollection<TransactionType> usedIncomeTransactions, ICollection<TransactionType> usedReturnTransactions, ICollection<Store> stores, HashSet<AlcoholType> alcoholTypes, object asyncState, TimeSpan? requestTimeout = null) {
			// asyncState and requestTimeout go to Call unchanged; when the timeout is omitted,
			// Call receives null.
			return buildAlcoholReportCaller.Call<AlcoholReport>(new object[] { from, to, usedTurnoverTransactions, usedIncomeTransactions, usedReturnTransactions, stores, alcoholTypes }, asyncState, requestTimeout);
		}

		public Task<AlcoholSalesReport> BuildAlcoholSalesReportByPercentageOfAlcohol(DateTime? dateFrom, DateTime? dateTo, HashSet<Guid> storeIds, HashSet<Guid> saleDocumentIds, object asyncState, TimeSpan? requestTimeout = null) {
			return buildAlcoholSalesReportByPercentageOfAlcoholCaller.Call<AlcoholSalesReport>(new object[] { dateFrom, dateTo, storeIds, saleDocumentIds }, asyncState, requestTimeout);
		}

		#endregion IAlcoholService implementation
	}
}
