/*
 * Represents one line of a sales document, adding a sale sum, a volume, a single mark and a BRegId
 * to the common item data in EgaisAbstractDocumentItem. The full constructor fills all four of
 * these, while the short one passes only the id and product info to the base.
 */
using System;
using Brarovo.Framework.Common;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClassAttribute("EgaisSalesDocumentItem")]
	public class EgaisSalesDocumentItem : EgaisAbstractDocumentItem
	{
		private Decimal? saleSum;
		private Int32? volume;
		/// <summary>
		/// Holds one mark per line, unlike the repeal and writeoff items, which hold a list of
		/// marks.
		/// </summary>
		private EgaisMark mark;
		private string bRegId;

		[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public EgaisSalesDocumentItem()
		{
		}

		public EgaisSalesDocumentItem(
			Guid id,
			Int32 num,
			Product supplierProduct,
			[NotNull] MeasureUnit amountUnit,
			[CanBeNull] Guid? containerId,
			[NotNull] EgaisProductInfo productInfo,
			[CanBeNull] Decimal? saleSum,
			[CanBeNull] Int32? volume,
			[CanBeNull] EgaisMark mark,
			[CanBeNull] String bRegId
		) : base(id, num, supplierProduct, amountUnit, containerId, productInfo)
		{
			this.saleSum = saleSum;
			this.volume = volume;
			this.mark = mark;
			this.bRegId = bRegId;
		}

		/// <summary>
		/// Leaves saleSum, volume, mark and bRegId null.
		/// </summary>
		public EgaisSalesDocumentItem(Guid id, [NotNull] EgaisProductInfo productInfo) : base(id, productInfo)
		{
		}

		public Decimal? SaleSum
		{
			get => saleSum;
			set => saleSum = value;
		}

		public Int32? Volume
		{
			get => volume;
			set => volume = value;
		}

		public EgaisMark Mark
		{
			get => mark;
			set => mark = value;
		}

		public string BRegId
		{
			get => bRegId;
			set => bRegId = value;
		}
	}
}
