/*
 * Describes one line of a repeal request, adding marks, a volume and a BRegId to the common item
 * data in EgaisAbstractDocumentItem. The full constructor sets only BRegId itself, so marks and
 * volume are set through properties.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Common;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClassAttribute("EgaisRequestRepealItem")]
	public class EgaisRequestRepealItem : EgaisAbstractDocumentItem
	{
		private List<EgaisMark> marks;
		private Int32? volume;
		private string bRegId;

		protected EgaisRequestRepealItem()
		{
		}

		public EgaisRequestRepealItem(
			Guid id,
			Int32 num,
			[NotNull] Product supplierProduct,
			[NotNull] MeasureUnit amountUnit,
			[CanBeNull] Guid? containerId,
			[NotNull] EgaisProductInfo productInfo,
			[CanBeNull] String bRegId
		) : base(id, num, supplierProduct, amountUnit, containerId, productInfo)
		{
			this.bRegId = bRegId;
		}

		/// <summary>
		/// Passes only the id and product info to the base, leaving BRegId, Volume and Marks null.
		/// </summary>
		public EgaisRequestRepealItem(Guid id, [NotNull] EgaisProductInfo productInfo) : base(id, productInfo)
		{
		}

		public List<EgaisMark> Marks
		{
			get => marks;
			set => marks = value;
		}

		public Int32? Volume
		{
			get => volume;
			set => volume = value;
		}

		public string BRegId
		{
			get => bRegId;
			set => bRegId = value;
		}
	}
}
