/*
 * Declares one purchasing report query in three calling forms: a returned IServiceMethodCall, a
 * void form with an error handler and a result callback, and a Task. Each form takes nullable date
 * bounds plus HashSet filters of User suppliers and Store stores.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  public interface IPurchasingReportService
  {
    IServiceMethodCall<ICollection<PurchasingReportRecord>> BuildReport(DateTime? dateFrom, DateTime? dateTo, HashSet<User> suppliers, HashSet<Store> stores);

    void BuildReport(DateTime? dateFrom, DateTime? dateTo, HashSet<User> suppliers, HashSet<Store> stores, AsyncErrorHandler errorHandler, Action<ICollection<PurchasingReportRecord>> resultHandler);

    Task<ICollection<PurchasingReportRecord>> BuildReport(DateTime? dateFrom, DateTime? dateTo, HashSet<User> suppliers, HashSet<Store> stores, object asyncState, TimeSpan? requestTimeout = null);
  }
}
