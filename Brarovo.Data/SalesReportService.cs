/*
 * Exposes four operations of the remote "salesReport" service: items not sold in a period, sales
 * over a period by department, sales for given document ids, and sales for given session ids by
 * department. The constructor builds one readonly caller per operation with its ordered, typed
 * arguments. Each operation has three overloads that share that caller: an IServiceMethodCall from
 * CreateCall, a callback form through CallAsync, and a Task form through Call with asyncState and
 * an optional timeout. The methods only pack their parameters into Object arrays in registration
 * order.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Brarovo.Framework.Data;
using Brarovo.Framework.ServiceModel;
using IxteMex.Api.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Internal class with an internal constructor, so only this assembly, or ones it grants
    /// internal access, can create instances.
    /// </summary>
    internal class SalesReportService : ISalesReportService
    {
        private readonly RemoteMethodCaller getNotSoldItemsByPeriodCaller;
        private readonly RemoteMethodCaller getPeriodSalesByDepartmentsCaller;
        private readonly RemoteMethodCaller getSalesByDocumentIdsCaller;
        private readonly RemoteMethodCaller getSalesBySessionIdsByDepartmentsCaller;


        /// <summary>
        /// Argument order differs between operations: getNotSoldItemsByPeriod puts departments
        /// first and the dates after, while getPeriodSalesByDepartments starts with the dates. The
        /// public methods copy each order exactly.
        /// </summary>
        internal SalesReportService()
        {
            getNotSoldItemsByPeriodCaller = new RemoteMethodCaller("salesReport", "getNotSoldItemsByPeriod");
            // Registered as an ICollection rather than a List, unlike the departments arguments of
            // the other operations here.
            getNotSoldItemsByPeriodCaller.AddArg("departments", typeof(ICollection<DepartmentEntity>));
            getNotSoldItemsByPeriodCaller.AddArg("dateFrom", typeof(DateTime?));
            getNotSoldItemsByPeriodCaller.AddArg("dateTo", typeof(DateTime?));

            getPeriodSalesByDepartmentsCaller = new RemoteMethodCaller("salesReport", "getPeriodSalesByDepartments");
            getPeriodSalesByDepartmentsCaller.AddArg("dateFrom", typeof(DateTime?));
            getPeriodSalesByDepartmentsCaller.AddArg("dateTo", typeof(DateTime?));
            getPeriodSalesByDepartmentsCaller.AddArg("departments", typeof(List<DepartmentEntity>));
            getPeriodSalesByDepartmentsCaller.AddArg("stores", typeof(List<Store>));
            getPeriodSalesByDepartmentsCaller.AddArg("documentTypes", typeof(List<DocumentType>));
            // These two flags are plain Boolean, so they are always boxed as true or false and
            // never sent as null, unlike the nullable dates.
            getPeriodSalesByDepartmentsCaller.AddArg("includeModifiers", typeof(Boolean));
            getPeriodSalesByDepartmentsCaller.AddArg("groupByDay", typeof(Boolean));

            getSalesByDocumentIdsCaller = new RemoteMethodCaller("salesReport", "getSalesByDocumentIds");
            // The only argument of this operation, a List of Guid document ids. The methods below
            // pass it as given, with any duplicates.
            getSalesByDocumentIdsCaller.AddArg("ids", typeof(List<Guid>));

            getSalesBySessionIdsByDepartmentsCaller = new RemoteMethodCaller("salesReport", "getSalesBySessionIdsByDepartments");
            // Session ids and stores are ICollection, while departments and documentTypes are
            // List; the methods below keep those exact types.
            getSalesBySessionIdsByDepartmentsCaller.AddArg("sessionIds", typeof(ICollection<Guid>));
            getSalesBySessionIdsByDepartmentsCaller.AddArg("departments", typeof(List<DepartmentEntity>));
            getSalesBySessionIdsByDepartmentsCaller.AddArg("stores", typeof(ICollection<Store>));
            getSalesBySessionIdsByDepartmentsCaller.AddArg("documentTypes", typeof(List<DocumentType>));
        }


        public IServiceMethodCall<List<NotSoldItemRecord>> GetNotSoldItemsByPeriod(ICollection<DepartmentEntity> departments, DateTime? dateFrom, DateTime? dateTo)
        {
            return getNotSoldItemsByPeriodCaller.CreateCall<List<NotSoldItemRecord>>(
                new Object[] { departments, dateFrom, dateTo });
        }

        /// <summary>
        /// Seven values go into the array, with includeModifiers and groupByDay last, matching the
        /// constructor.
        /// </summary>
        public IServiceMethodCall<List<DishSale>> GetPeriodSalesByDepartments(DateTime? dateFrom, DateTime? dateTo, List<DepartmentEntity> departments, List<Store> stores, List<DocumentType> documentTypes, Boolean includeModifiers, Boolean groupByDay)
        {
            return getPeriodSalesByDepartmentsCaller.CreateCall<List<DishSale>>(
                new Object[] { dateFrom, dateTo, departments, stores, documentTypes, includeModifiers, groupByDay });
        }

        /// <summary>
        /// A single-element array holding the id list.
        /// </summary>
        public IServiceMethodCall<List<DishSale>> GetSalesByDocumentIds(List<Guid> ids)
        {
            return getSalesByDocumentIdsCaller.CreateCall<List<DishSale>>(
                new Object[] { ids });
        }

        /// <summary>
        /// The array order is sessionIds, departments, stores, documentTypes, as registered.
        /// </summary>
        public IServiceMethodCall<List<DishSale>> GetSalesBySessionIdsByDepartments(ICollection<Guid> sessionIds, List<DepartmentEntity> departments, ICollection<Store> stores, List<DocumentType> documentTypes)
        {
            return getSalesBySessionIdsByDepartmentsCaller.CreateCall<List<DishSale>>(
                new Object[] { sessionIds, departments, stores, documentTypes });
        }


        public void GetNotSoldItemsByPeriod(ICollection<DepartmentEntity> departments, DateTime? dateFrom, DateTime? dateTo, AsyncErrorHandler errorHandler, Action<List<NotSoldItemRecord>> resultHandler)
        {
            // CallAsync receives resultHandler before errorHandler, the reverse of this method's
            // parameters. The same swap holds in every callback overload of this class.
            getNotSoldItemsByPeriodCaller.CallAsync(
                new Object[] { departments, dateFrom, dateTo }, resultHandler, errorHandler);
        }

        /// <summary>
        /// Same seven-value array as the other two shapes of this operation, followed by the two
        /// handlers.
        /// </summary>
        public void GetPeriodSalesByDepartments(DateTime? dateFrom, DateTime? dateTo, List<DepartmentEntity> departments, List<Store> stores, List<DocumentType> documentTypes, Boolean includeModifiers, Boolean groupByDay, AsyncErrorHandler errorHandler, Action<List<DishSale>> resultHandler)
        {
            getPeriodSalesByDepartmentsCaller.CallAsync(
                new Object[] { dateFrom, dateTo, departments, stores, documentTypes, includeModifiers, groupByDay }, resultHandler, errorHandler);
        }

        public void GetSalesByDocumentIds(List<Guid> ids, AsyncErrorHandler errorHandler, Action<List<DishSale>> resultHandler)
        {
            getSalesByDocumentIdsCaller.CallAsync(
                new Object[] { ids }, resultHandler, errorHandler);
        }

        public void GetSalesBySessionIdsByDepartments(ICollection<Guid> sessionIds, List<DepartmentEntity> departments, ICollection<Store> stores, List<DocumentType> documentTypes, AsyncErrorHandler errorHandler, Action<List<DishSale>> resultHandler)
        {
            getSalesBySessionIdsByDepartmentsCaller.CallAsync(
                new Object[] { sessionIds, departments, stores, documentTypes }, resultHandler, errorHandler);
        }


        /// <summary>
        /// The Task overloads forward asyncState as given, and forward requestTimeout as null when
        /// it is omitted.
        /// </summary>
        public Task<List<NotSoldItemRecord>> GetNotSoldItemsByPeriod(ICollection<DepartmentEntity> departments, DateTime? dateFrom, DateTime? dateTo, Object asyncState, TimeSpan? requestTimeout = null)
        {
            return getNotSoldItemsByPeriodCaller.Call<List<NotSoldItemRecord>>(
                new Object[] { departments, dateFrom, dateTo }, asyncState, requestTimeout);
        }
        /// <summary>
        /// The two Boolean flags sit between documentTypes and asyncState, so named arguments make
        /// calls easier to read than positional ones.
        /// </summary>
        public Task<List<DishSale>> GetPeriodSalesByDepartments(DateTime? dateFrom, DateTime? dateTo, List<DepartmentEntity> departments, List<Store> stores, List<DocumentType> documentTypes, Boolean includeModifiers, Boolean groupByDay, Object asyncState, TimeSpan? requestTimeout = null)
        {
            return getPeriodSalesByDepartmentsCaller.Call<List<DishSale>>(
                new Object[] { dateFrom, dateTo, departments, stores, documentTypes, includeModifiers, groupByDay }, asyncState, requestTimeout);
        }
        public Task<List<DishSale>> GetSalesByDocumentIds(List<Guid> ids, Object asyncState, TimeSpan? requestTimeout = null)
        {
            return getSalesByDocumentIdsCaller.Call<List<DishSale>>(
                new Object[] { ids }, asyncState, requestTimeout);
        }
        /// <summary>
        /// The last Task overload. Like the others, it only forwards its array, state and timeout
        /// to the shared caller.
        /// </summary>
        public Task<List<DishSale>> GetSalesBySessionIdsByDepartments(ICollection<Guid> sessionIds, List<DepartmentEntity> departments, ICollection<Store> stores, List<DocumentType> documentTypes, Object asyncState, TimeSpan? requestTimeout = null)
        {
            return getSalesBySessionIdsByDepartmentsCaller.Call<List<DishSale>>(
                new Object[] { sessionIds, departments, stores, documentTypes }, asyncState, requestTimeout);
        }
    }
}
