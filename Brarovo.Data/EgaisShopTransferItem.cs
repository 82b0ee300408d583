/*
 * Represents one line of a shop transfer, adding a required BRegId to the item data in
 * EgaisAbstractDocumentItem. Unlike the short forms of the other item types, both constructors
 * here take a BRegId.
 */
using System;
using Brarovo.Framework.Common;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClassAttribute("EgaisShopTransferItem")]
	public class EgaisShopTransferItem : EgaisAbstractDocumentItem
	{
		[NotNullField]
		[HasDefaultValue]
		private string bRegId = "";

		[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public EgaisShopTransferItem()
		{
		}

		public EgaisShopTransferItem(
			Guid id,
			Int32 num,
			Product supplierProduct,
			[NotNull] MeasureUnit amountUnit,
			[CanBeNull] Guid? containerId,
			[NotNull] EgaisProductInfo productInfo,
			[NotNull] String bRegId
		) : base(id, num, supplierProduct, amountUnit, containerId, productInfo)
		{
			this.bRegId = bRegId;
		}

		public EgaisShopTransferItem(Guid id, [NotNull] EgaisProductInfo productInfo, [NotNull] String bRegId) : base(id, productInfo)
		{
			this.bRegId = bRegId;
		}
		public string BRegId
		{
			get => bRegId;
			set => bRegId = value ?? throw new ArgumentNullException(nameof(value), "Unable to assign null to property marked as NotNull");
		}
	}
}
