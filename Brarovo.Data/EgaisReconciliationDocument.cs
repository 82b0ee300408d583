using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	/// <summary>
	/// Проверка по обороту АП (закрытый ЕГАИС-документ).
	/// </summary>
	[DataClass("EgaisReconciliationDocument")]
	public class EgaisReconciliationDocument : ProcessableDocument {
		/// <summary>
		/// Статус сверки
		/// </summary>
		private EgaisReconciliationDocumentStatus reconciliationStatus;
		/// <summary>
		/// Номер ЕГАИС сверки
		/// </summary>
		[NotNullField, HasDefaultValue]
		private string fsRarId = "";

		/// <summary>
		/// The list is created once with the object and never replaced, so Items always returns the
		/// same non-null instance that callers add to.
		/// </summary>
		[NotNullField, HasDefaultValue]
		private readonly System.Collections.Generic.List<EgaisReconciliationDocumentItem> items = new System.Collections.Generic.List<EgaisReconciliationDocumentItem>();

		/// <summary>Protected constructor only for deserializing, don't use it for creation</summary>
		protected EgaisReconciliationDocument() {}

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="id">Внутренний идентификатор документа</param>
		/// <param name="dateIncoming">Дата документа</param>
		/// <param name="documentNumber">Номер документа</param>
		/// <param name="status">Статус документа</param>
		/// <param name="fsRarId">Номер ЕГАИС сверки</param>
		/// <param name="reconciliationStatus">Статус сверки</param>
		public EgaisReconciliationDocument(Guid id, DateTime dateIncoming, string documentNumber, DocumentStatus status, string fsRarId, EgaisReconciliationDocumentStatus reconciliationStatus) : base(id, dateIncoming, documentNumber, status) {
			// Neither constructor checks fsRarId for null, although the property setter rejects
			// it.
			this.fsRarId = fsRarId;
			// reconciliationStatus has no NotNull mark and may be null.
			this.reconciliationStatus = reconciliationStatus;
		}

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="dateIncoming">Дата документа</param>
		/// <param name="documentNumber">Номер документа</param>
		/// <param name="id">Внутренний идентификатор документа</param>
		/// <param name="fsRarId">Номер ЕГАИС сверки</param>
		/// <param name="reconciliationStatus">Статус сверки</param>
		public EgaisReconciliationDocument(Guid id, DateTime dateIncoming, string documentNumber, string fsRarId, EgaisReconciliationDocumentStatus reconciliationStatus) : base(id, dateIncoming, documentNumber) {
			this.fsRarId = fsRarId;
			this.reconciliationStatus = reconciliationStatus;
		}

		/// <summary>
		/// Номер ЕГАИС сверки
		/// </summary>
		public string FsRarId {
			// Null is rejected here to keep the NotNull field rule; an empty string is allowed and
			// is the default.
			set {
				if (value == null) {
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				this.fsRarId = value;
			}
			get { return fsRarId; }
		}
		/// <summary>
		/// Статус сверки
		/// </summary>
		public EgaisReconciliationDocumentStatus ReconciliationStatus {
			set { reconciliationStatus = value; }
			get { return reconciliationStatus; }
		}

		/// <summary>
		/// Read-only reference; the contents are changed through the returned list itself.
		/// </summary>
		public System.Collections.Generic.List<EgaisReconciliationDocumentItem> Items {
			get { return items; }
		}
	}
}
