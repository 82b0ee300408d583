/*
 * Declares the stub form of a shop transfer document; it adds nothing to EgaisAbstractStubDocument
 * and forwards the id, incoming date, number and optionally a status to the base.
 */
using System;
using Brarovo.Framework.Common;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClassAttribute("EgaisShopTransferStubDocument")]
	public class EgaisShopTransferStubDocument : EgaisAbstractStubDocument
	{
		protected EgaisShopTransferStubDocument()
		{}
		public EgaisShopTransferStubDocument(Guid id, DateTime dateIncoming, String documentNumber, DocumentStatus status) : base(id, dateIncoming, documentNumber, status)
		{}
		public EgaisShopTransferStubDocument(Guid id, DateTime dateIncoming, String documentNumber) : base(id, dateIncoming, documentNumber)
		{}
	}
}
