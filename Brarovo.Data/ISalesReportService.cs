/*
 * Declares the client contract for sales report queries: not-sold items over a period, and dish
 * sales selected by period, document ids or session ids. Each query appears as an
 * IServiceMethodCall, as a callback pair and as a Task with async state and an optional timeout,
 * with identical leading parameters across the three forms.
 */
using System.Threading.Tasks;
using Brarovo.Framework;
using Brarovo.Framework.Business.Reports.Notification;
using Brarovo.Framework.Commands;
using Brarovo.Framework.Commands.Data;
using Brarovo.Framework.Commands.Data.DocumentType;
using Brarovo.Framework.Commands.Data.Store;
using Brarovo.Framework.Tasks;
using Brarovo.Framework.Wcf.Client;

namespace Brarovo.Data
{
    public interface ISalesReportService
    {
        #region Service method calls

        /// <summary>
        /// Takes departments first and the nullable date range after, the reverse of
        /// GetPeriodSalesByDepartments. departments is an ICollection rather than a List.
        /// </summary>
        IServiceMethodCall<System.Collections.Generic.List<NotSoldItemRecord>> GetNotSoldItemsByPeriod(System.Collections.Generic.ICollection<DepartmentEntity> departments, System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo);

        /// <summary>
        /// Dates come first here. departments, stores and documentTypes are Lists, and two bool
        /// switches control modifiers and per-day grouping.
        /// </summary>
        IServiceMethodCall<System.Collections.Generic.List<DishSale>> GetPeriodSalesByDepartments(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, System.Collections.Generic.List<DepartmentEntity> departments, System.Collections.Generic.List<Store> stores, System.Collections.Generic.List<DocumentType> documentTypes, bool includeModifiers, bool groupByDay);

        /// <summary>
        /// Takes a List&lt;Guid&gt;, so duplicate ids are not removed by the collection type,
        /// unlike the HashSet filters in sales analysis.
        /// </summary>
        IServiceMethodCall<System.Collections.Generic.List<DishSale>> GetSalesByDocumentIds(System.Collections.Generic.List<System.Guid> ids);

        /// <summary>
        /// Mixes collection types: sessionIds and stores are ICollection, while departments and
        /// documentTypes are List. Callers must match each one.
        /// </summary>
        IServiceMethodCall<System.Collections.Generic.List<DishSale>> GetSalesBySessionIdsByDepartments(System.Collections.Generic.ICollection<System.Guid> sessionIds, System.Collections.Generic.List<DepartmentEntity> departments, System.Collections.Generic.ICollection<Store> stores, System.Collections.Generic.List<DocumentType> documentTypes);
        #endregion

        #region Callback counterparts for sync methods

        /// <summary>
        /// Callback form: the not-sold records reach resultHandler, because the method itself
        /// returns void.
        /// </summary>
        void GetNotSoldItemsByPeriod(System.Collections.Generic.ICollection<DepartmentEntity> departments, System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.List<NotSoldItemRecord>> resultHandler);

        void GetPeriodSalesByDepartments(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, System.Collections.Generic.List<DepartmentEntity> departments, System.Collections.Generic.List<Store> stores, System.Collections.Generic.List<DocumentType> documentTypes, bool includeModifiers, bool groupByDay, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.List<DishSale>> resultHandler);

        void GetSalesByDocumentIds(System.Collections.Generic.List<System.Guid> ids, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.List<DishSale>> resultHandler);

        void GetSalesBySessionIdsByDepartments(System.Collections.Generic.ICollection<System.Guid> sessionIds, System.Collections.Generic.List<DepartmentEntity> departments, System.Collections.Generic.ICollection<Store> stores, System.Collections.Generic.List<DocumentType> documentTypes, AsyncErrorHandler errorHandler, System.Action<System.Collections.Generic.List<DishSale>> resultHandler);
        #endregion

        #region Asynchronous counterparts for sync methods

        /// <summary>
        /// Task form: asyncState is required and requestTimeout may be omitted, matching the other
        /// service contracts.
        /// </summary>
        Task<System.Collections.Generic.List<NotSoldItemRecord>> GetNotSoldItemsByPeriod(System.Collections.Generic.ICollection<DepartmentEntity> departments, System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, object asyncState, System.TimeSpan? requestTimeout = null);

        Task<System.Collections.Generic.List<DishSale>> GetPeriodSalesByDepartments(System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, System.Collections.Generic.List<DepartmentEntity> departments, System.Collections.Generic.List<Store> stores, System.Collections.Generic.List<DocumentType> documentTypes, bool includeModifiers, bool groupByDay, object asyncState, System.TimeSpan? requestTimeout = null);

        Task<System.Collections.Generic.List<DishSale>> GetSalesByDocumentIds(System.Collections.Generic.List<System.Guid> ids, object asyncState, System.TimeSpan? requestTimeout = null);

        /// <summary>
        /// Resolves to the same List&lt;DishSale&gt; that the other two forms deliver.
        /// </summary>
        Task<System.Collections.Generic.List<DishSale>> GetSalesBySessionIdsByDepartments(System.Collections.Generic.ICollection<System.Guid> sessionIds, System.Collections.Generic.List<DepartmentEntity> departments, System.Collections.Generic.ICollection<Store> stores, System.Collections.Generic.List<DocumentType> documentTypes, object asyncState, System.TimeSpan? requestTimeout = null);
        #endregion
    }
}
