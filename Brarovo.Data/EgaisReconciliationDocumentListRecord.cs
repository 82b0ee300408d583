using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	/// <summary>
	/// Document list record for ProcessableDocument type.
	/// Transfer class.
	/// </summary>
	[DataClass("EgaisReconciliationDocumentListRecord")]
	public class EgaisReconciliationDocumentListRecord : AbstractDocumentListRecord {
		/// <summary>
		/// Unlike the document entity, this record allows null for FsRarId; no check is made on
		/// assignment.
		/// </summary>
		private string fsRarId;
		private EgaisReconciliationDocumentStatus reconciliationStatus;

		/// <summary>Protected constructor only for deserializing, don't use it for creation</summary>
		protected EgaisReconciliationDocumentListRecord() {}

		// full constructor
		public EgaisReconciliationDocumentListRecord(Guid? documentID, DateTime? date, string number, DocumentType type, bool processed, bool deleted, DateTime? dateCreated, DateTime? dateModified, User userCreated, User userModified, string comment, string documentSummary, string fsRarId, EgaisReconciliationDocumentStatus reconciliationStatus) : base(documentID, date, number, type, processed, deleted, dateCreated, dateModified, userCreated, userModified, comment, documentSummary) {
			// The base record receives the common list columns; only the reconciliation-specific
			// pair is kept here.
			this.fsRarId = fsRarId;
			this.reconciliationStatus = reconciliationStatus;
		}
		/// <summary>
		/// ЕГАИС Id для сверки остатков.
		/// </summary>
		public string FsRarId {
			set { fsRarId = value; }
			get { return fsRarId; }
		}
		/// <summary>
		/// Статус документа сверки остатков.
		/// </summary>
		public EgaisReconciliationDocumentStatus ReconciliationStatus {
			set { reconciliationStatus = value; }
			get { return reconciliationStatus; }
		}
	}
}
