/*
 * Exposes the remote "egaisInventory" methods as local calls. buildInventoryReport sends three
 * bool switches, two collections of filters, an optional date range and a collection of document
 * ids, and is typed to return an EgaisInventoryReport. saveEgaisInventoryWithMarks sends an
 * IncomingInventory with a list of mark items and is typed to return a DocumentValidationResult.
 * Each operation has a call-object form, a callback form and a Task form over one shared caller.
 */
namespace Brarovo.Data {
	using System.Collections.Generic;
	using System.Threading.Tasks;
	using global::Brarovo.Data;
	
	internal class EgaisInventoryService : IEgaisInventoryService {
		private readonly RemoteMethodCaller buildInventoryReportCaller;
		
		private readonly RemoteMethodCaller saveEgaisInventoryWithMarksCaller;
		
		/// <summary>
		/// buildInventoryReport registers eight arguments. Each overload must pack its eight values
		/// in exactly this order.
		/// </summary>
		internal EgaisInventoryService() {
			this.buildInventoryReportCaller = new RemoteMethodCaller("egaisInventory", "buildInventoryReport");
			// These three bool switches sit next to each other. Passing them in the wrong order
			// would compile without error but would change which computation each switch controls.
			this.buildInventoryReportCaller.AddArg("computeInternalBalances", typeof(bool));
			this.buildInventoryReportCaller.AddArg("computeInternalMovement", typeof(bool));
			this.buildInventoryReportCaller.AddArg("computeEgaisBalances", typeof(bool));
			this.buildInventoryReportCaller.AddArg("fsRarIds", typeof(ICollection<string>));
			this.buildInventoryReportCaller.AddArg("departments", typeof(ICollection<DepartmentEntity>));
			// Both ends of the date range are nullable, so either can be left open.
			this.buildInventoryReportCaller.AddArg("dateFrom", typeof(System.Nullable<System.DateTime>));
			this.buildInventoryReportCaller.AddArg("dateTo", typeof(System.Nullable<System.DateTime>));
			this.buildInventoryReportCaller.AddArg("braratroDocumentIds", typeof(ICollection<System.Guid>));
			this.saveEgaisInventoryWithMarksCaller = new RemoteMethodCaller("egaisInventory", "saveEgaisInventoryWithMarks");
			this.saveEgaisInventoryWithMarksCaller.AddArg("document", typeof(IncomingInventory));
			// marks is registered as a List rather than an ICollection, so the public methods
			// require a List too.
			this.saveEgaisInventoryWithMarksCaller.AddArg("marks", typeof(List<EgaisMarkInventoryItem>));
		}
		
		/// <summary>
		/// Builds a call object that holds all eight values in registration order; nothing is sent
		/// until it is run.
		/// </summary>
		public IServiceMethodCall<EgaisInventoryReport> BuildInventoryReport(bool computeInternalBalances, bool computeInternalMovement, bool computeEgaisBalances, ICollection<string> fsRarIds, ICollection<DepartmentEntity> departments, System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, ICollection<System.Guid> braratroDocumentIds) {
			return this.buildInventoryReportCaller.CreateCall<EgaisInventoryReport>(new object[] {
						computeInternalBalances,
						computeInternalMovement,
						computeEgaisBalances,
						fsRarIds,
						departments,
						dateFrom,
						dateTo,
						braratroDocumentIds});
		}
		
		/// <summary>
		/// Packs the document and then the marks list.
		/// </summary>
		public IServiceMethodCall<DocumentValidationResult> SaveEgaisInventoryWithMarks(IncomingInventory document, List<EgaisMarkInventoryItem> marks) {
			return this.saveEgaisInventoryWithMarksCaller.CreateCall<DocumentValidationResult>(new object[] {
						document,
						marks});
		}
		
		/// <summary>
		/// The public signature takes the error handler before the result handler; CallAsync
		/// receives them the other way round.
		/// </summary>
		public void BuildInventoryReport(bool computeInternalBalances, bool computeInternalMovement, bool computeEgaisBalances, ICollection<string> fsRarIds, ICollection<DepartmentEntity> departments, System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, ICollection<System.Guid> braratroDocumentIds, AsyncErrorHandler errorHandler, System.Action<EgaisInventoryReport> resultHandler) {
			this.buildInventoryReportCaller.CallAsync<EgaisInventoryReport>(new object[] {
						computeInternalBalances,
						computeInternalMovement,
						computeEgaisBalances,
						fsRarIds,
						departments,
						dateFrom,
						dateTo,
						braratroDocumentIds}, resultHandler, errorHandler);
		}
		
		public void SaveEgaisInventoryWithMarks(IncomingInventory document, List<EgaisMarkInventoryItem> marks, AsyncErrorHandler errorHandler, System.Action<DocumentValidationResult> resultHandler) {
			this.saveEgaisInventoryWithMarksCaller.CallAsync<DocumentValidationResult>(new object[] {
						document,
						marks}, resultHandler, errorHandler);
		}
		
		/// <summary>
		/// Task form: asyncState is forwarded as given, and an omitted requestTimeout is passed as
		/// null.
		/// </summary>
		public Task<EgaisInventoryReport> BuildInventoryReport(bool computeInternalBalances, bool computeInternalMovement, bool computeEgaisBalances, ICollection<string> fsRarIds, ICollection<DepartmentEntity> departments, System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, ICollection<System.Guid> braratroDocumentIds, object asyncState, System.TimeSpan? requestTimeout = null) {
			return this.buildInventoryReportCaller.Call<EgaisInventoryReport>(new object[] {
						computeInternalBalances,
						computeInternalMovement,
						computeEgaisBalances,
						fsRarIds,
						departments,
						dateFrom,
						dateTo,
						braratroDocumentIds}, asyncState, requestTimeout);
		}
		
		/// <summary>
		/// Task form of the save, with document and marks in registration order.
		/// </summary>
		public Task<DocumentValidationResult> SaveEgaisInventoryWithMarks(IncomingInventory document, List<EgaisMarkInventoryItem> marks, object asyncState, System.TimeSpan? requestTimeout = null) {
			return this.saveEgaisInventoryWithMarksCaller.Call<DocumentValidationResult>(new object[] {
						document,
						marks}, asyncState, requestTimeout);
		}
	}
}
