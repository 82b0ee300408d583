/*
 * Models an internal shop writeoff document. Besides the EgaisAbstractInternalDocument data, it
 * keeps a required register and writeoff type, an optional time of last automatic update, an
 * optional group id and a list of links to internal documents. Like EgaisShopIncoming, it
 * implements WithRequestRepealOutgoing. Both constructors take the register and the type, and one
 * of them also takes a department id.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClassAttribute("EgaisShopWriteoff")]
	public class EgaisShopWriteoff : EgaisAbstractInternalDocument, WithRequestRepealOutgoing
	{
		/// <summary>
		/// Required together with egaisWriteoffType. Both are set by each non-obsolete constructor
		/// and checked against null in their setters, but both stay null after the parameterless
		/// constructor.
		/// </summary>
		[NotNullField]
		private EgaisRegister egaisRegister;

		[NotNullField]
		private EgaisShopWriteoffType egaisWriteoffType;
		private DateTime? dateLastAutomaticUpdate;
		private Guid? groupId;

		[NotNullField]
		[HasDefaultValue]
		private readonly List<EgaisShopWriteoffLink> internalDocuments = new List<EgaisShopWriteoffLink>();

		[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public EgaisShopWriteoff()
		{}

		public EgaisShopWriteoff([EntityId] Guid id, [CanBeNull] Guid? departmentId, [CanBeNull] String sourceRarId, [Brarovo.Framework.Attributes.JetBrains.NotNull] EgaisInternalDocumentStatus status, [Brarovo.Framework.Attributes.JetBrains.NotNull] EgaisRegister egaisRegister, [Brarovo.Framework.Attributes.JetBrains.NotNull] EgaisShopWriteoffType egaisWriteoffType) : base(id, departmentId, sourceRarId, status)
		{
			this.egaisRegister = egaisRegister;
			this.egaisWriteoffType = egaisWriteoffType;
		}

		public EgaisShopWriteoff([EntityId] Guid id, [CanBeNull] String sourceRarId, [Brarovo.Framework.Attributes.JetBrains.NotNull] EgaisInternalDocumentStatus status, [Brarovo.Framework.Attributes.JetBrains.NotNull] EgaisRegister egaisRegister, [Brarovo.Framework.Attributes.JetBrains.NotNull] EgaisShopWriteoffType egaisWriteoffType) : base(id, sourceRarId, status)
		{
			this.egaisRegister = egaisRegister;
			this.egaisWriteoffType = egaisWriteoffType;
		}
		public EgaisRegister EgaisRegister
		{
			get => egaisRegister;
			set => egaisRegister = value ?? throw new ArgumentNullException(nameof(value), "Unable to assign null to property marked as NotNull");
		}

		public EgaisShopWriteoffType EgaisWriteoffType
		{
			get => egaisWriteoffType;
			set => egaisWriteoffType = value ?? throw new ArgumentNullException(nameof(value), "Unable to assign null to property marked as NotNull");
		}

		[NotNull]
		public List<EgaisShopWriteoffLink> InternalDocuments => internalDocuments;

		public DateTime? DateLastAutomaticUpdate
		{
			get => dateLastAutomaticUpdate;
			set => dateLastAutomaticUpdate = value;
		}

		public Guid? GroupId
		{
			get => groupId;
			set => groupId = value;
		}
	}
}
