/*
 * Links a shop incoming document to one internal document; it adds nothing to EgaisDocumentLink
 * and forwards the link id plus the target's type, id, number and date.
 */
using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClassAttribute("EgaisShopIncomingLink")]
	public class EgaisShopIncomingLink : EgaisDocumentLink
	{
		protected EgaisShopIncomingLink()
		{
		}

		public EgaisShopIncomingLink(
			[EntityId] Guid id,
			DocumentType internalDocumentType,
			[EntityId] Guid internalDocumentId,
			[CanBeNull] String internalDocumentNumber,
			DateTime internalDocumentDate
		) : base(id, internalDocumentType, internalDocumentId, internalDocumentNumber, internalDocumentDate)
		{
		}
	}
}
