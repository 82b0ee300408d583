/*
 * Models a transfer between shop registers as an EgaisAbstractInternalDocument with one required
 * direction. Both constructors set the direction after the base stores the id, source id and
 * status, and one of them also takes a department id.
 */
using System;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClassAttribute("EgaisShopTransfer")]
	public class EgaisShopTransfer : EgaisAbstractInternalDocument
	{
		/// <summary>
		/// Null after the parameterless constructor. Otherwise it is checked against null only in
		/// the Direction setter, not in the constructors.
		/// </summary>
		[NotNullField]
		private EgaisShopTransferDirection direction;

		[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public EgaisShopTransfer()
		{}

		public EgaisShopTransfer([EntityId] Guid id, [CanBeNull] Guid? departmentId, [CanBeNull] String sourceRarId, [Brarovo.Framework.Attributes.JetBrains.NotNull] EgaisInternalDocumentStatus status, [Brarovo.Framework.Attributes.JetBrains.NotNull] EgaisShopTransferDirection direction) : base(id, departmentId, sourceRarId, status)
		{
			this.direction = direction;
		}

		public EgaisShopTransfer([EntityId] Guid id, [CanBeNull] String sourceRarId, [Brarovo.Framework.Attributes.JetBrains.NotNull] EgaisInternalDocumentStatus status, [Brarovo.Framework.Attributes.JetBrains.NotNull] EgaisShopTransferDirection direction) : base(id, sourceRarId, status)
		{
			this.direction = direction;
		}
		public EgaisShopTransferDirection Direction
		{
			get => direction;
			set => direction = value ?? throw new ArgumentNullException(nameof(value), "Unable to assign null to property marked as NotNull");
		}
	}
}
