/*
 * Represents one line of a shop writeoff, adding a sale sum, a volume, a list of marks, a BRegId
 * and internally written-off liters to the item data in EgaisAbstractDocumentItem. Only BRegId can
 * be set through the full constructor; the other values are set through properties.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Common;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClassAttribute("EgaisShopWriteoffItem")]
	public class EgaisShopWriteoffItem : EgaisAbstractDocumentItem
	{
		private Decimal? sumSale;
		private Int32? volume;
		/// <summary>
		/// Not initialized, so it stays null until assigned, unlike the link lists in the document
		/// classes.
		/// </summary>
		private List<EgaisMark> marks;
		private string bRegId;
		private Decimal? internalWriteoffLiters;

		[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public EgaisShopWriteoffItem()
		{
		}

		public EgaisShopWriteoffItem(
			Guid id,
			Int32 num,
			[CanBeNull] Product supplierProduct,
			[NotNull] MeasureUnit amountUnit,
			[CanBeNull] Guid? containerId,
			[NotNull] EgaisProductInfo productInfo,
			[CanBeNull] String bRegId
		) : base(id, num, supplierProduct, amountUnit, containerId, productInfo)
		{
			this.bRegId = bRegId;
		}

		/// <summary>
		/// Leaves all of this class's own fields null, BRegId included.
		/// </summary>
		public EgaisShopWriteoffItem(Guid id, [NotNull] EgaisProductInfo productInfo) : base(id, productInfo)
		{
		}

		public Decimal? SumSale
		{
			get => sumSale;
			set => sumSale = value;
		}

		public Int32? Volume
		{
			get => volume;
			set => volume = value;
		}

		public List<EgaisMark> Marks
		{
			get => marks;
			set => marks = value;
		}

		public string BRegId
		{
			get => bRegId;
			set => bRegId = value;
		}

		public Decimal? InternalWriteoffLiters
		{
			get => internalWriteoffLiters;
			set => internalWriteoffLiters = value;
		}
	}
}
