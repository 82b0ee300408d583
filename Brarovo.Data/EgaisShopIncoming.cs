/*
 * Models an internal shop incoming document. It extends EgaisAbstractInternalDocument with an
 * incoming type, an optional mixed writeoff registration id and a list of links to internal
 * documents, and it implements WithRequestRepealOutgoing. The incoming type is required and is
 * checked in its setter. The link list is created once with the object and is only changed in
 * place.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClassAttribute("EgaisShopIncoming")]
	public class EgaisShopIncoming : EgaisAbstractInternalDocument, WithRequestRepealOutgoing
	{
		[NotNullField]
		private EgaisShopIncomingType egaisIncomingType;
		private string mixedWriteoffRegId;

		[NotNullField]
		[HasDefaultValue]
		private readonly List<EgaisShopIncomingLink> internalDocuments = new List<EgaisShopIncomingLink>();

		[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public EgaisShopIncoming()
		{
		}

		public EgaisShopIncoming(
			[EntityId] Guid id,
			Guid? departmentId,
			[CanBeNull] String sourceRarId,
			[Brarovo.Framework.Attributes.JetBrains.NotNull] EgaisInternalDocumentStatus status,
			[Brarovo.Framework.Attributes.JetBrains.NotNull] EgaisShopIncomingType egaisIncomingType
		) : base(id, departmentId, sourceRarId, status)
		{
			this.egaisIncomingType = egaisIncomingType;
		}

		public EgaisShopIncoming(
			[EntityId] Guid id,
			String sourceRarId,
			[Brarovo.Framework.Attributes.JetBrains.NotNull] EgaisInternalDocumentStatus status,
			[Brarovo.Framework.Attributes.JetBrains.NotNull] EgaisShopIncomingType egaisIncomingType
		) : base(id, sourceRarId, status)
		{
			this.egaisIncomingType = egaisIncomingType;
		}
		public EgaisShopIncomingType EgaisIncomingType
		{
			get => egaisIncomingType;
			set => egaisIncomingType = value ?? throw new ArgumentNullException(nameof(value), "Unable to assign null to property marked as NotNull");
		}

		public string MixedWriteoffRegId
		{
			get => mixedWriteoffRegId;
			set => mixedWriteoffRegId = value;
		}

		[NotNull]
		public List<EgaisShopIncomingLink> InternalDocuments => internalDocuments;
	}
}
