/*
 * Declares front-side access to EGAIS documents: an optional current invoice, locking and saving
 * mark confirmations, and reading documents by connection or by id.
 */
using System.Collections.Generic;
using System;
using Brarovo.Data;

namespace Brarovo.CashServer.Services
{
    public interface IEgaisFrontDocumentsService
    {
        Guid? CurrentInvoice { get; set; }
        /// <summary>
        /// Lock returns a DocumentValidationResult. ReleaseLock takes the same EgaisMarkConfirm and
        /// returns nothing.
        /// </summary>
        DocumentValidationResult Lock(EgaisMarkConfirm markConfirm);
        void ReleaseLock(EgaisMarkConfirm markConfirm);

        IList<EgaisAbstractDocument> GetEgaisDocuments(ICollection<string> connections);
        /// <summary>
        /// Returns a collection even though it looks up one id, with the document type given
        /// separately.
        /// </summary>
        ICollection<EgaisAbstractDocument> GetEgaisDocumentById(Guid id, EgaisDocumentTypes egaisDocumentType);
        DocumentValidationResult SaveOrUpdateMarkConfirm(EgaisMarkConfirm egaisMarkConfirm);
    }
}
