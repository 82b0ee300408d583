/*
 * Cached entity recording the state of one UTM document: its source id, type, query, reply id,
 * file name, status, presence, processing date and error message, plus two request flags and a
 * failed-attempt counter. Every value is a plain settable property, with no logic linking one to
 * another.
 */
using System;
using JetBrains.Annotations;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("UtmDocumentStatus")]
    public class UtmDocumentStatus : CachedEntity
    {
        private string sourceRarId;
        private UtmDocumentType type;
        private string query;
        private string replyId;
        private string fileName;
        private UtmDocumentState status;
        private UtmDocumentPresence presence;
        private DateTime? processingDate;
        private string errorMessage;
        private bool toDeleteRequest;
        private bool toProcessRequest;
        /// <summary>
        /// Neither constructor sets it, so it starts at 0 and changes only through its setter;
        /// nothing here increments it or resets it when ToProcessRequest changes.
        /// </summary>
        [HasDefaultValue]
        private int badAttemptsToProcessRequest;

        /// <summary>
        /// The JetBrains attribute marks this constructor as used without a visible call, so
        /// annotation-aware tools do not flag it as unused.
        /// </summary>
        [UsedImplicitly]
        protected UtmDocumentStatus()
        {
        }

        /// <summary>
        /// Assigns every field except the attempt counter; passing true for both flags is accepted,
        /// since nothing here makes them exclusive.
        /// </summary>
        public UtmDocumentStatus(Guid id, string sourceRarId, UtmDocumentType type, string query, string replyId,
            string fileName, UtmDocumentState status, UtmDocumentPresence presence, DateTime? processingDate,
            string errorMessage, bool toDeleteRequest, bool toProcessRequest) : base(id)
        {
            this.sourceRarId = sourceRarId;
            this.type = type;
            this.query = query;
            this.replyId = replyId;
            this.fileName = fileName;
            this.status = status;
            this.presence = presence;
            this.processingDate = processingDate;
            this.errorMessage = errorMessage;
            this.toDeleteRequest = toDeleteRequest;
            this.toProcessRequest = toProcessRequest;
        }

        /// <summary>
        /// Sets only the id; every other field keeps its default, so the strings and the date are
        /// null, both flags are false and the counter is 0.
        /// </summary>
        public UtmDocumentStatus(Guid id)
            : base(id)
        {
        }

        public string SourceRarId
        {
            get => sourceRarId;
            set => sourceRarId = value;
        }

        public UtmDocumentType Type
        {
            get => type;
            set => type = value;
        }

        public string Query
        {
            get => query;
            set => query = value;
        }

        public string ReplyId
        {
            get => replyId;
            set => replyId = value;
        }

        public string FileName
        {
            get => fileName;
            set => fileName = value;
        }

        public UtmDocumentState Status
        {
            get => status;
            set => status = value;
        }

        public UtmDocumentPresence Presence
        {
            get => presence;
            set => presence = value;
        }

        public DateTime? ProcessingDate
        {
            get => processingDate;
            set => processingDate = value;
        }

        /// <summary>
        /// Set independently of Status; nothing here clears it when the status changes.
        /// </summary>
        public string ErrorMessage
        {
            get => errorMessage;
            set => errorMessage = value;
        }

        public bool ToDeleteRequest
        {
            get => toDeleteRequest;
            set => toDeleteRequest = value;
        }

        public bool ToProcessRequest
        {
            get => toProcessRequest;
            set => toProcessRequest = value;
        }

        public int BadAttemptsToProcessRequest
        {
            get => badAttemptsToProcessRequest;
            set => badAttemptsToProcessRequest = value;
        }
    }
}
