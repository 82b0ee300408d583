/*
 * Turns the DocumentSettings supplied by the server into one optional default time for each of six
 * document types. The constructor reads DefaultDocumentTimes once and calls GetDocumentDefaultTime
 * for each type. The results are stored in properties with private setters, so they do not change
 * after construction.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.Common.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Data.Documents
{
    using DocumentType = Brarovo.Data.DocumentType;

    internal sealed class DocumentProcessingSettings : IDocumentProcessingSettings
    {
        public TimeSpan? IncomingInventoryDefaultTime { get; private set; }
        public TimeSpan? InternalTransferDefaultTime { get; private set; }
        public TimeSpan? TransformationDefaultTime { get; private set; }
        public TimeSpan? ProductionDefaultTime { get; private set; }
        public TimeSpan? WriteoffDefaultTime { get; private set; }
        public TimeSpan? OutgoingInvoiceDefaultTime { get; private set; }

        /// <summary>
        /// Assigns nothing, so all six default times stay null.
        /// </summary>
        private DocumentProcessingSettings()
        {
        }

        public DocumentProcessingSettings(DocumentSettings source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            // A null DefaultDocumentTimes is not checked here. It is passed on and rejected by the
            // first GetDocumentDefaultTime call, with defaultTimes as the parameter name.
            var defaultTimes = source.DefaultDocumentTimes;
            IncomingInventoryDefaultTime = GetDocumentDefaultTime(defaultTimes, DocumentType.INCOMING_INVENTORY);
            InternalTransferDefaultTime = GetDocumentDefaultTime(defaultTimes, DocumentType.INTERNAL_TRANSFER);
            TransformationDefaultTime = GetDocumentDefaultTime(defaultTimes, DocumentType.TRANSFORMATION_DOCUMENT);
            ProductionDefaultTime = GetDocumentDefaultTime(defaultTimes, DocumentType.PRODUCTION_DOCUMENT);
            WriteoffDefaultTime = GetDocumentDefaultTime(defaultTimes, DocumentType.WRITEOFF_DOCUMENT);
            OutgoingInvoiceDefaultTime = GetDocumentDefaultTime(defaultTimes, DocumentType.OUTGOING_INVOICE);
        }

        private static TimeSpan? GetDocumentDefaultTime(IReadOnlyDictionary<DocumentType, DefaultDocumentTime> defaultTimes, DocumentType documentType)
        {
            if (defaultTimes == null)
            {
                throw new ArgumentNullException(nameof(defaultTimes));
            }
            if (documentType == null)
            {
                throw new ArgumentNullException(nameof(documentType));
            }

            // Null is returned both when GetOrDefault yields no entry for the type and when the
            // entry's TimeType is CURRENT_TIME, so callers cannot tell those two cases apart. Only
            // an entry with any other TimeType produces DocumentTime.ToTimeSpan().
            var defaultDocumentTime = defaultTimes.GetOrDefault(documentType);
            if (defaultDocumentTime == null || defaultDocumentTime.TimeType == DocumentTimeType.CURRENT_TIME)
            {
                return null;
            }

            return defaultDocumentTime.DocumentTime.ToTimeSpan();
        }
    }
}
