/*
 * Declares the sales document type as an EgaisAbstractInternalDocument with no fields of its own;
 * both constructors only forward to the base, one with a department id and one without.
 */
using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClassAttribute("EgaisSalesDocument")]
	public class EgaisSalesDocument : EgaisAbstractInternalDocument
	{
		protected EgaisSalesDocument()
		{
		}

		public EgaisSalesDocument(
			[EntityId] Guid id,
			Guid? departmentId,
			[CanBeNull] String sourceRarId,
			[Brarovo.Framework.Attributes.JetBrains.NotNull] EgaisInternalDocumentStatus status
		) : base(id, departmentId, sourceRarId, status)
		{
		}

		public EgaisSalesDocument(
			[EntityId] Guid id,
			String sourceRarId,
			[Brarovo.Framework.Attributes.JetBrains.NotNull] EgaisInternalDocumentStatus status
		) : base(id, sourceRarId, status)
		{
		}
	}
}
