/*
 * Describes one printable cheque line as a ChequeSale extended with an optional product id, a
 * deleted flag, a separately kept initial amount and a nested collection of further PrintItemInfo
 * items. Values only flow in through the constructors and setters. No method here computes or
 * checks anything.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Audit;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Attributes;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Updating;

namespace Brarovo.Data
{
	[DataClass("PrintItemInfo")]
	public class PrintItemInfo : ChequeSale
	{
		protected PrintItemInfo()
		{
		}
		
		public PrintItemInfo(string name, decimal? price, decimal? amount, int section, decimal? nds, decimal? discountSum, decimal? increaseSum, decimal? sum, decimal? initialAmount) : base(name, price, amount, section, nds, discountSum, increaseSum, sum)
		{
			this.initialAmount = initialAmount;
		}


		private Guid? productId;
		public Guid? ProductId
		{
			get { return productId; }
			set { productId = value; }
		}

		[HasDefaultValue]
		private bool deleted;
		public bool Deleted
		{
			get { return deleted; }
			set { deleted = value; }
		}

		private decimal? initialAmount;
		public decimal? InitialAmount
		{
			get { return initialAmount; }
			set { initialAmount = value; }
		}
		
		/// <summary>
		/// May be null: nothing here creates the collection, so a caller must assign one before
		/// adding choices.
		/// </summary>
		private ICollection<PrintItemInfo> choices;
		public ICollection<PrintItemInfo> Choices
		{
			get { return choices; }
			set { choices = value; }
		}
	}
}
