/*
 * Declares one operation that builds an AlcoholJournal from nullable date bounds and a set of
 * EGAIS document ids, in IServiceMethodCall, callback and Task shapes.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brarovo.Data
{
    public interface IEgaisDeclarationService
    {
        IServiceMethodCall<AlcoholJournal> BuildAlcoholSalesReport(DateTime? dateFrom, DateTime? dateTo, HashSet<Guid> egaisDocumentsIds);

        void BuildAlcoholSalesReport(DateTime? dateFrom, DateTime? dateTo, HashSet<Guid> egaisDocumentsIds, AsyncErrorHandler errorHandler, Action<AlcoholJournal> resultHandler);

        Task<AlcoholJournal> BuildAlcoholSalesReport(DateTime? dateFrom, DateTime? dateTo, HashSet<Guid> egaisDocumentsIds, Object asyncState, TimeSpan? requestTimeout = null);
    }
}
