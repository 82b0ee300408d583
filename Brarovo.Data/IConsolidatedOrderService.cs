/*
 * Declares consolidated order operations: reading the consolidated document and its fields for a
 * date and a destination department, saving that document, finding the ids of documents linked to
 * it, and selecting integrated production orders over a date range. Each is offered in
 * IServiceMethodCall, callback and Task forms; the save has an Object result, so its callback form
 * takes a plain Action.
 */
namespace Brarovo.Data
{
    using System;
    using System.Threading.Tasks;
    using Brarovo.Events;

    public interface IConsolidatedOrderService
    {
        /// <summary>
        /// Returns ids grouped by DocumentType, each key mapping to a List&lt;Guid&gt;. Besides
        /// date and departmentTo it takes the same nullable orderBlankId as
        /// SelectConsolidatedOrderFields, plus two Boolean filters, includeDeleted and
        /// processedOnly.
        /// </summary>
        IServiceMethodCall<System.Collections.Generic.Dictionary<DocumentType, System.Collections.Generic.List<Guid>>> GetConsolidatedOrderLinkedDocumentsIds( DateTime? date, DepartmentEntity departmentTo, Guid? orderBlankId, Boolean includeDeleted, Boolean processedOnly );
        /// <summary>
        /// deleteOnly travels alongside the whole document, so one method covers both modes the
        /// flag selects.
        /// </summary>
        IServiceMethodCall<Object> SaveConsolidatedOrderDocument( ConsolidatedOrderDocument document, Boolean deleteOnly );
        /// <summary>
        /// Yields one ConsolidatedOrderDocument for the date and department, the same type that
        /// SaveConsolidatedOrderDocument takes.
        /// </summary>
        IServiceMethodCall<ConsolidatedOrderDocument> SelectConsolidatedOrder( DateTime? date, DepartmentEntity departmentTo );
        IServiceMethodCall<System.Collections.Generic.List<ConsolidatedOrderField>> SelectConsolidatedOrderFields( DateTime? date, DepartmentEntity departmentTo, Guid? orderBlankId );
        /// <summary>
        /// Unlike the other lookups, takes a range of two nullable dates and a BusinessDateSettings
        /// value instead of a department.
        /// </summary>
        IServiceMethodCall<System.Collections.Generic.List<IntegratedProductionOrder>> SelectIntegratedOrders( DateTime? dateFrom, DateTime? dateTo, BusinessDateSettings dateSettings );
        void GetConsolidatedOrderLinkedDocumentsIds( DateTime? date, DepartmentEntity departmentTo, Guid? orderBlankId, Boolean includeDeleted, Boolean processedOnly, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.Dictionary<DocumentType, System.Collections.Generic.List<Guid>>> resultHandler );
        void SaveConsolidatedOrderDocument( ConsolidatedOrderDocument document, Boolean deleteOnly, AsyncErrorHandler errorHandler, Action resultHandler );
        void SelectConsolidatedOrder( DateTime? date, DepartmentEntity departmentTo, AsyncErrorHandler errorHandler, Action<ConsolidatedOrderDocument> resultHandler );
        void SelectConsolidatedOrderFields( DateTime? date, DepartmentEntity departmentTo, Guid? orderBlankId, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.List<ConsolidatedOrderField>> resultHandler );
        void SelectIntegratedOrders( DateTime? dateFrom, DateTime? dateTo, BusinessDateSettings dateSettings, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.List<IntegratedProductionOrder>> resultHandler );
        Task<System.Collections.Generic.Dictionary<DocumentType, System.Collections.Generic.List<Guid>>> GetConsolidatedOrderLinkedDocumentsIds( DateTime? date, DepartmentEntity departmentTo, Guid? orderBlankId, Boolean includeDeleted, Boolean processedOnly, object asyncState, TimeSpan? requestTimeout = null );
        Task<Object> SaveConsolidatedOrderDocument( ConsolidatedOrderDocument document, Boolean deleteOnly, object asyncState, TimeSpan? requestTimeout = null );
        Task<ConsolidatedOrderDocument> SelectConsolidatedOrder( DateTime? date, DepartmentEntity departmentTo, object asyncState, TimeSpan? requestTimeout = null );
        Task<System.Collections.Generic.List<ConsolidatedOrderField>> SelectConsolidatedOrderFields( DateTime? date, DepartmentEntity departmentTo, Guid? orderBlankId, object asyncState, TimeSpan? requestTimeout = null );
        Task<System.Collections.Generic.List<IntegratedProductionOrder>> SelectIntegratedOrders( DateTime? dateFrom, DateTime? dateTo, BusinessDateSettings dateSettings, object asyncState, TimeSpan? requestTimeout = null );
    }
}
