using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	/// <summary>
	/// Открытый ЕГАИС-документ.
	/// </summary>
	[DataClass("EgaisOutgoingInvoiceStubDocument")]
	public class EgaisOutgoingInvoiceStubDocument : EgaisAbstractStubDocument {
		/// <summary>Protected constructor only for deserializing, don't use it for creation</summary>
		protected EgaisOutgoingInvoiceStubDocument() : base() {}

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="id">Внутренний идентификатор документа</param>
		/// <param name="dateIncoming">Дата документа</param>
		/// <param name="documentNumber">Номер документа</param>
		/// <param name="status">Статус документа</param>
		public EgaisOutgoingInvoiceStubDocument(Guid id, DateTime dateIncoming, string documentNumber, DocumentStatus status) : base(id, dateIncoming, documentNumber, status) {}

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="dateIncoming">Дата документа</param>
		/// <param name="documentNumber">Номер документа</param>
		/// <param name="id">Внутренний идентификатор документа</param>
		public EgaisOutgoingInvoiceStubDocument(Guid id, DateTime dateIncoming, string documentNumber) : base(id, dateIncoming, documentNumber) {}
	}
}
