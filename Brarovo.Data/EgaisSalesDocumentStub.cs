/*
 * Declares the stub form of a sales document; it adds nothing to EgaisAbstractStubDocument and
 * forwards the id, incoming date, number and, in one form, a status to the base.
 */
using System;
using Brarovo.Framework.Common;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClassAttribute("EgaisSalesDocumentStub")]
	public class EgaisSalesDocumentStub : EgaisAbstractStubDocument
	{
		protected EgaisSalesDocumentStub()
		{}
		public EgaisSalesDocumentStub(Guid id, DateTime dateIncoming, String documentNumber, DocumentStatus status) : base(id, dateIncoming, documentNumber, status)
		{}
		public EgaisSalesDocumentStub(Guid id, DateTime dateIncoming, String documentNumber) : base(id, dateIncoming, documentNumber)
		{}
	}
}
