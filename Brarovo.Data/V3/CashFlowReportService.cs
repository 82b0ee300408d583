/*
 * Wraps the single remote operation buildCashFlowReport of "CashFlowReportService" in three
 * overloads that share one caller. CreateCall returns an IServiceMethodCall<Report>, CallAsync
 * reports through an error handler and a result handler, and Call returns a Task<Report> with
 * caller state and an optional timeout.
 */
namespace Brarovo.Data.V3 {
	internal class CashFlowReportService : ICashFlowReportService {
		private readonly RemoteMethodCaller buildCashFlowReportCaller;

		internal CashFlowReportService() {
			// The arguments are registered as dateFrom, dateTo and departments, the order every
			// overload below uses. A DateTime? without a value is boxed as a null reference, so
			// either date bound can be sent empty.
			buildCashFlowReportCaller = new RemoteMethodCaller("CashFlowReportService", "buildCashFlowReport");
			buildCashFlowReportCaller.AddArg("dateFrom", typeof(System.Nullable<System.DateTime>));
			buildCashFlowReportCaller.AddArg("dateTo", typeof(System.Nullable<System.DateTime>));
			buildCashFlowReportCaller.AddArg("departments", typeof(System.Collections.Generic.ICollection<DepartmentEntity>));
		}

		public IServiceMethodCall<Report> BuildCashFlowReport(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, System.Collections.Generic.ICollection<DepartmentEntity> departments) {
			return buildCashFlowReportCaller.CreateCall<Report>(dateFrom, dateTo, departments);
		}

		public void BuildCashFlowReport(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, System.Collections.Generic.ICollection<DepartmentEntity> departments, AsyncErrorHandler errorHandler, System.Action<Report> resultHandler) {
			buildCashFlowReportCaller.CallAsync(new object[] {dateFrom, dateTo, departments}, resultHandler, errorHandler);
		}

		public System.Threading.Tasks.Task<Report> BuildCashFlowReport(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, System.Collections.Generic.ICollection<DepartmentEntity> departments, object asyncState, System.TimeSpan? requestTimeout = null) {
			return buildCashFlowReportCaller.Call<Report>(new object[] {dateFrom, dateTo, departments}, asyncState, requestTimeout);
		}
	}
}
