/*
 * Declares the queries that fetch price list updates as PriceListUpdateDto objects.
 * GetPriceListUpdate and GetPriceListUpdateFlushed share one parameter list and differ only in
 * name. That list is a known revision, known and target days, a flag for next prices, and sets of
 * departments, products and schedule ids. GetPriceListUpdateByKnownRevisions instead takes a known
 * revision per date plus known departments, and returns a list. Each query comes as an
 * IServiceMethodCall, a callback pair, or a Task with an optional timeout.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    public interface IPriceListUpdateService
    {
        /// <summary>
        /// The schedules set is written with its full namespace here but is the same
        /// HashSet&lt;Guid&gt; used in the other overloads, so all forms line up. Being HashSets,
        /// the department, product and schedule filters cannot hold duplicate entries.
        /// </summary>
        IServiceMethodCall<PriceListUpdateDto> GetPriceListUpdate(int knownRevision, DateTime? knownDay, DateTime? targetDay, bool includeNextPrices, HashSet<DepartmentEntity> departments, HashSet<Product> products, System.Collections.Generic.HashSet<Guid> schedules);
        /// <summary>
        /// knownRevisionsByDates is a Dictionary keyed by DateTime, so a caller can give only one
        /// known revision for each date.
        /// </summary>
        IServiceMethodCall<List<PriceListUpdateDto>> GetPriceListUpdateByKnownRevisions(Dictionary<DateTime, int> knownRevisionsByDates, HashSet<DepartmentEntity> knownDepartments);
        IServiceMethodCall<PriceListUpdateDto> GetPriceListUpdateFlushed(int knownRevision, DateTime? knownDay, DateTime? targetDay, bool includeNextPrices, HashSet<DepartmentEntity> departments, HashSet<Product> products, HashSet<Guid> schedules);
        void GetPriceListUpdate(int knownRevision, DateTime? knownDay, DateTime? targetDay, bool includeNextPrices, HashSet<DepartmentEntity> departments, HashSet<Product> products, HashSet<Guid> schedules, AsyncErrorHandler errorHandler, Action<PriceListUpdateDto> resultHandler);
        void GetPriceListUpdateByKnownRevisions(Dictionary<DateTime, int> knownRevisionsByDates, HashSet<DepartmentEntity> knownDepartments, AsyncErrorHandler errorHandler, Action<List<PriceListUpdateDto>> resultHandler);
        void GetPriceListUpdateFlushed(int knownRevision, DateTime? knownDay, DateTime? targetDay, bool includeNextPrices, HashSet<DepartmentEntity> departments, HashSet<Product> products, HashSet<Guid> schedules, AsyncErrorHandler errorHandler, Action<PriceListUpdateDto> resultHandler);
        Task<PriceListUpdateDto> GetPriceListUpdate(int knownRevision, DateTime? knownDay, DateTime? targetDay, bool includeNextPrices, HashSet<DepartmentEntity> departments, HashSet<Product> products, HashSet<Guid> schedules, object asyncState, TimeSpan? requestTimeout = null);
        Task<List<PriceListUpdateDto>> GetPriceListUpdateByKnownRevisions(Dictionary<DateTime, int> knownRevisionsByDates, HashSet<DepartmentEntity> knownDepartments, object asyncState, TimeSpan? requestTimeout = null);
        Task<PriceListUpdateDto> GetPriceListUpdateFlushed(int knownRevision, DateTime? knownDay, DateTime? targetDay, bool includeNextPrices, HashSet<DepartmentEntity> departments, HashSet<Product> products, HashSet<Guid> schedules, object asyncState, TimeSpan? requestTimeout = null);
    }
}
