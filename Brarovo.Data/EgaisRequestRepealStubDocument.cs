/*
 * Declares the stub form of a repeal request document, which adds nothing to
 * EgaisAbstractStubDocument and forwards its id, incoming date and number, with or without a
 * status, to the base.
 */
using System;
using Brarovo.Framework.Common;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClassAttribute("EgaisRequestRepealStubDocument")]
	public class EgaisRequestRepealStubDocument : EgaisAbstractStubDocument
	{
		protected EgaisRequestRepealStubDocument()
		{}
		public EgaisRequestRepealStubDocument(Guid id, DateTime dateIncoming, String documentNumber, DocumentStatus status) : base(id, dateIncoming, documentNumber, status)
		{}
		public EgaisRequestRepealStubDocument(Guid id, DateTime dateIncoming, String documentNumber) : base(id, dateIncoming, documentNumber)
		{}
	}
}
