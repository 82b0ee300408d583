/*
 * Holds a reconciliation document header and its items as a flat data object for a response. It
 * mirrors EgaisReconciliationDocument, but the id and date are nullable and the item type is
 * EgaisReconciliationDocumentItemResponse. The constructor fills the header fields only, so Items
 * stays null until it is assigned. None of the setters validate their input.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	/// <summary>
	/// [JSON] Response object for deserialization from ReconciliationDocument local class instance.
	/// </summary>
	[DataClass("EgaisReconciliationDocumentResponse")]
	public class EgaisReconciliationDocumentResponse {
		/// <summary>
		/// Nullable, unlike the Guid id required by the document's own constructors.
		/// </summary>
		private Guid? id;
		private string documentNumber;
		private DateTime? dateIncoming;
		private string fsRarId;
		private EgaisReconciliationDocumentStatus reconciliationStatus;
		/// <summary>
		/// Not set by the constructor, so it is null rather than empty until the setter runs.
		/// Readers must check for null before enumerating.
		/// </summary>
		private ICollection<EgaisReconciliationDocumentItemResponse> items;

		/// <summary>Protected constructor only for deserializing, don't use it for creation</summary>
		protected EgaisReconciliationDocumentResponse() {}

		// full constructor
		public EgaisReconciliationDocumentResponse(Guid? id, string documentNumber, DateTime? dateIncoming, string fsRarId, EgaisReconciliationDocumentStatus reconciliationStatus) {
			this.id = id;
			this.documentNumber = documentNumber;
			this.dateIncoming = dateIncoming;
			this.fsRarId = fsRarId;
			this.reconciliationStatus = reconciliationStatus;
		}

		public Guid? Id {
			set { id = value; }
			get { return id; }
		}

		public string DocumentNumber {
			set { documentNumber = value; }
			get { return documentNumber; }
		}

		public DateTime? DateIncoming {
			set { dateIncoming = value; }
			get { return dateIncoming; }
		}

		public string FsRarId {
			set { fsRarId = value; }
			get { return fsRarId; }
		}

		public EgaisReconciliationDocumentStatus ReconciliationStatus {
			set { reconciliationStatus = value; }
			get { return reconciliationStatus; }
		}

		/// <summary>
		/// Stores the caller's collection instance itself, so changes made to it later through that
		/// instance are visible here.
		/// </summary>
		public ICollection<EgaisReconciliationDocumentItemResponse> Items {
			set { items = value; }
			get { return items; }
		}
	}
}
