/*
 * Exposes the remote buildAlcoholSalesReport operation of EgaisDeclarationService, which yields an
 * AlcoholJournal, in three client-side call forms. All three share one RemoteMethodCaller, which
 * the constructor sets up with the argument names and types dateFrom, dateTo and
 * egaisDocumentsIds. Each form hands those three values to the caller in that same registered
 * order.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace Brarovo.Data.V3 {
	internal class EgaisDeclarationService : IEgaisDeclarationService {
		readonly RemoteMethodCaller buildAlcoholSalesReportCaller;

		internal EgaisDeclarationService() {
			// The caller is built once here and reused by every overload, so the argument list
			// registered below is the only description of the remote signature. Adding a parameter
			// means changing it here and in each overload's argument array.
			buildAlcoholSalesReportCaller = new RemoteMethodCaller("EgaisDeclarationService", "buildAlcoholSalesReport");
			buildAlcoholSalesReportCaller.AddArg("dateFrom", typeof (DateTime?));
			buildAlcoholSalesReportCaller.AddArg("dateTo", typeof (DateTime?));
			buildAlcoholSalesReportCaller.AddArg("egaisDocumentsIds", typeof (HashSet<Guid>));
		}

		#region EgaisDeclarationService Members
		public IServiceMethodCall<AlcoholJournal> BuildAlcoholSalesReport(DateTime? dateFrom, DateTime? dateTo, HashSet<Guid> egaisDocumentsIds) {
			return buildAlcoholSalesReportCaller.CreateCall<AlcoholJournal>(dateFrom, dateTo, egaisDocumentsIds);
		}

		public void BuildAlcoholSalesReport(DateTime? dateFrom, DateTime? dateTo, HashSet<Guid> egaisDocumentsIds, AsyncErrorHandler errorHandler, Action<AlcoholJournal> resultHandler) {
			buildAlcoholSalesReportCaller.CallAsync(new object[] { dateFrom, dateTo, egaisDocumentsIds }, resultHandler, errorHandler, null);
		}

		#endregion

		#region EgaisDeclarationService .net 4.5 Members
		public System.Threading.Tasks.Task<AlcoholJournal> BuildAlcoholSalesReport(DateTime? dateFrom, DateTime? dateTo, HashSet<Guid> egaisDocumentsIds, object asyncState, TimeSpan? requestTimeout = null) {
			return buildAlcoholSalesReportCaller.Call<AlcoholJournal>(new object[] { dateFrom, dateTo, egaisDocumentsIds }, asyncState, requestTimeout);
		}
		#endregion
	}
}
