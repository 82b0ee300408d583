/*
 * Wraps two remote operations as client calls: building an inventory report, and saving an
 * inventory document together with marks. The constructor builds one RemoteMethodCaller per
 * operation and registers each argument's name and type in order. Every public overload packs its
 * parameters into an object array in that same order and hands it to the shared caller. Each
 * operation comes in three forms: an IServiceMethodCall from CreateCall, a callback form through
 * CallAsync, and a Task form through Call that carries asyncState and an optional timeout.
 */
namespace Brarovo.Data.V3 {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Brarovo.Framework.Data;
    //Generated from service IEgaisInventoryService
    internal class EgaisInventoryService : IEgaisInventoryService {
    
        /// <summary>
        /// Built once in the constructor and shared by all three BuildInventoryReport overloads, so
        /// its argument list is the single definition of the remote signature they all rely on.
        /// </summary>
        private readonly RemoteMethodCaller buildInventoryReportCaller;
        private readonly RemoteMethodCaller saveEgaisInventoryWithMarksCaller;
    
        /// <summary>
        /// Registration order matters: the eight AddArg calls for buildInventoryReport fix the
        /// positions, from computeInternalBalances through braratroDocumentIds, that the object
        /// arrays in every BuildInventoryReport overload follow.
        /// </summary>
        internal EgaisInventoryService() {
            buildInventoryReportCaller = new RemoteMethodCaller("EgaisInventoryService", "buildInventoryReport");
            buildInventoryReportCaller.AddArg("computeInternalBalances", typeof(Boolean));
            buildInventoryReportCaller.AddArg("computeInternalMovement", typeof(Boolean));
            buildInventoryReportCaller.AddArg("computeEgaisBalances", typeof(Boolean));
            buildInventoryReportCaller.AddArg("fsRarIds", typeof(ICollection<String>));
            buildInventoryReportCaller.AddArg("departments", typeof(ICollection<DepartmentEntity>));
            buildInventoryReportCaller.AddArg("dateFrom", typeof(Nullable<DateTime>));
            buildInventoryReportCaller.AddArg("dateTo", typeof(Nullable<DateTime>));
            buildInventoryReportCaller.AddArg("braratroDocumentIds", typeof(ICollection<Guid>));
            saveEgaisInventoryWithMarksCaller = new RemoteMethodCaller("EgaisInventoryService", "saveEgaisInventoryWithMarks");
            saveEgaisInventoryWithMarksCaller.AddArg("document", typeof(IncomingInventory));
            saveEgaisInventoryWithMarksCaller.AddArg("marks", typeof(List<EgaisMarkInventoryItem>));
        }
    
        /// <summary>
        /// The eight values go in registration order, so adding or reordering a parameter means
        /// changing this array, the arrays in the other two overloads and the AddArg list together.
        /// </summary>
        public IServiceMethodCall<EgaisInventoryReport> BuildInventoryReport(Boolean computeInternalBalances, Boolean computeInternalMovement, Boolean computeEgaisBalances, ICollection<String> fsRarIds, ICollection<DepartmentEntity> departments, Nullable<DateTime> dateFrom, Nullable<DateTime> dateTo, ICollection<Guid> braratroDocumentIds) {
            return buildInventoryReportCaller.CreateCall<EgaisInventoryReport>(new Object[]{computeInternalBalances, computeInternalMovement, computeEgaisBalances, fsRarIds, departments, dateFrom, dateTo, braratroDocumentIds});
        }

        public IServiceMethodCall<DocumentValidationResult> SaveEgaisInventoryWithMarks(IncomingInventory document, List<EgaisMarkInventoryItem> marks) {
            return saveEgaisInventoryWithMarksCaller.CreateCall<DocumentValidationResult>(new Object[]{document, marks});
        }
    
        /// <summary>
        /// The trailing null fills the fourth CallAsync argument, which the callback overloads
        /// always leave unset; resultHandler and errorHandler are passed through as given.
        /// </summary>
        public void BuildInventoryReport(Boolean computeInternalBalances, Boolean computeInternalMovement, Boolean computeEgaisBalances, ICollection<String> fsRarIds, ICollection<DepartmentEntity> departments, Nullable<DateTime> dateFrom, Nullable<DateTime> dateTo, ICollection<Guid> braratroDocumentIds, AsyncErrorHandler errorHandler, Action<EgaisInventoryReport> resultHandler) {
            buildInventoryReportCaller.CallAsync<EgaisInventoryReport>(new Object[]{computeInternalBalances, computeInternalMovement, computeEgaisBalances, fsRarIds, departments, dateFrom, dateTo, braratroDocumentIds}, resultHandler, errorHandler, null);
        }
    
        public void SaveEgaisInventoryWithMarks(IncomingInventory document, List<EgaisMarkInventoryItem> marks, AsyncErrorHandler errorHandler, Action<DocumentValidationResult> resultHandler) {
            saveEgaisInventoryWithMarksCaller.CallAsync<DocumentValidationResult>(new Object[]{document, marks}, resultHandler, errorHandler, null);
        }
    
        /// <summary>
        /// asyncState is handed to Call as is, and requestTimeout defaults to null when the caller
        /// omits it.
        /// </summary>
        public System.Threading.Tasks.Task<EgaisInventoryReport> BuildInventoryReport(Boolean computeInternalBalances, Boolean computeInternalMovement, Boolean computeEgaisBalances, ICollection<String> fsRarIds, ICollection<DepartmentEntity> departments, Nullable<DateTime> dateFrom, Nullable<DateTime> dateTo, ICollection<Guid> braratroDocumentIds, Object asyncState, TimeSpan? requestTimeout = null) {
            return buildInventoryReportCaller.Call<EgaisInventoryReport>(new Object[]{computeInternalBalances, computeInternalMovement, computeEgaisBalances, fsRarIds, departments, dateFrom, dateTo, braratroDocumentIds}, asyncState, requestTimeout);
        }
    
        public System.Threading.Tasks.Task<DocumentValidationResult> SaveEgaisInventoryWithMarks(IncomingInventory document, List<EgaisMarkInventoryItem> marks, Object asyncState, TimeSpan? requestTimeout = null) {
            return saveEgaisInventoryWithMarksCaller.Call<DocumentValidationResult>(new Object[]{document, marks}, asyncState, requestTimeout);
        }
    }
}
