/*
 * Declares two EGAIS balance operations. The first saves new balance request documents and returns
 * a list of validation results. The second sends documents chosen by Guid id. Each has the
 * IServiceMethodCall, callback and Task shapes.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brarovo.Data
{
    public interface IEgaisBalanceService
    {
        IServiceMethodCall<List<DocumentValidationResult>> SaveNewBalanceRequest(ICollection<EgaisBalanceDocument> newDocuments);
        IServiceMethodCall<Object> SendBalanceRequest(ICollection<Guid> documentIds);

        void SaveNewBalanceRequest(ICollection<EgaisBalanceDocument> newDocuments, AsyncErrorHandler errorHandler, Action<List<DocumentValidationResult>> resultHandler);

        void SendBalanceRequest(ICollection<Guid> documentIds, AsyncErrorHandler errorHandler, Action resultHandler);

        Task<List<DocumentValidationResult>> SaveNewBalanceRequest(ICollection<EgaisBalanceDocument> newDocuments, Object asyncState, TimeSpan? requestTimeout = null);

        Task<Object> SendBalanceRequest(ICollection<Guid> documentIds, Object asyncState, TimeSpan? requestTimeout = null);
    }
}
