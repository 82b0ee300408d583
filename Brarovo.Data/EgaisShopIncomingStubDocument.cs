/*
 * Declares the stub form of a shop incoming document, adding nothing to EgaisAbstractStubDocument;
 * its constructors pass the id, incoming date, number and, in one form, a status to the base.
 */
using System;
using Brarovo.Framework.Common;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClassAttribute("EgaisShopIncomingStubDocument")]
	public class EgaisShopIncomingStubDocument : EgaisAbstractStubDocument
	{
		protected EgaisShopIncomingStubDocument()
		{}
		public EgaisShopIncomingStubDocument(Guid id, DateTime dateIncoming, String documentNumber, DocumentStatus status) : base(id, dateIncoming, documentNumber, status)
		{}
		public EgaisShopIncomingStubDocument(Guid id, DateTime dateIncoming, String documentNumber) : base(id, dateIncoming, documentNumber)
		{}
	}
}
