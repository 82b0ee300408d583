/*
 * Declares the stub form of a shop writeoff document, which adds nothing to
 * EgaisAbstractStubDocument and forwards the id, incoming date and number, with or without a
 * status, to the base.
 */
using System;
using Brarovo.Framework.Common;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClassAttribute("EgaisShopWriteoffStubDocument")]
	public class EgaisShopWriteoffStubDocument : EgaisAbstractStubDocument
	{
		protected EgaisShopWriteoffStubDocument()
		{}
		public EgaisShopWriteoffStubDocument(Guid id, DateTime dateIncoming, String documentNumber, DocumentStatus status) : base(id, dateIncoming, documentNumber, status)
		{}
		public EgaisShopWriteoffStubDocument(Guid id, DateTime dateIncoming, String documentNumber) : base(id, dateIncoming, documentNumber)
		{}
	}
}
