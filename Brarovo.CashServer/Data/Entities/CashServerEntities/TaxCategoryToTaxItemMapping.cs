/*
 * Maps a tax category id and a percent to a fiscal register tax item. The constructor copies the
 * three values from a data-layer mapping, and ConvertTo builds a new data object from the same
 * three values.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
	public class TaxCategoryToTaxItemMapping : ITaxCategoryToTaxItemMapping, IRmsCompatible<Brarovo.Data.TaxCategoryToTaxItemMapping>
	{
		public Guid? TaxCategoryId { get { return taxCategoryId; } }
		public decimal TaxPercent { get { return taxPercent; } }
		public FiscalRegisterTaxItem TaxItem { get { return taxItem; } }

		private Guid? taxCategoryId;
		private decimal taxPercent;
		private FiscalRegisterTaxItem taxItem;

		/// <summary>
		/// Leaves TaxCategoryId null, TaxPercent at 0 and TaxItem at its default.
		/// </summary>
		public TaxCategoryToTaxItemMapping()
		{}

		public TaxCategoryToTaxItemMapping(Brarovo.Data.TaxCategoryToTaxItemMapping taxCategoryToTaxItemMapping)
		{
			// A null source fails here with ArgumentNullException instead of a
			// NullReferenceException on the first field read.
			if (taxCategoryToTaxItemMapping == null) throw new ArgumentNullException("taxCategoryToTaxItemMapping");
			taxCategoryId = taxCategoryToTaxItemMapping.TaxCategoryId;
			taxPercent = taxCategoryToTaxItemMapping.TaxPercent;
			taxItem = taxCategoryToTaxItemMapping.TaxItem;
		}

		public Brarovo.Data.TaxCategoryToTaxItemMapping ConvertTo()
		{
			return new Brarovo.Data.TaxCategoryToTaxItemMapping(TaxCategoryId, TaxPercent, TaxItem);
		}
	}
}
