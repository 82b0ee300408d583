/*
 * Declares a shop incoming line with no data of its own. Both constructors forward to
 * EgaisAbstractDocumentItem: the full one with number, supplier product, unit, container id and
 * product info, the short one with only the id and product info.
 */
using System;
using Brarovo.Framework.Common;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClassAttribute("EgaisShopIncomingItem")]
	public class EgaisShopIncomingItem : EgaisAbstractDocumentItem
	{
		[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public EgaisShopIncomingItem()
		{
		}

		public EgaisShopIncomingItem(
			Guid id,
			Int32 num,
			Product supplierProduct,
			[NotNull] MeasureUnit amountUnit,
			[CanBeNull] Guid? containerId,
			[NotNull] EgaisProductInfo productInfo
		) : base(id, num, supplierProduct, amountUnit, containerId, productInfo)
		{
		}

		public EgaisShopIncomingItem(Guid id, [NotNull] EgaisProductInfo productInfo) : base(id, productInfo)
		{
		}
	}
}
