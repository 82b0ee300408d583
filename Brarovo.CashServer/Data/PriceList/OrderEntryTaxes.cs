/*
 * Immutable tax breakdown for one order entry. It holds the amounts exactly as passed in, while
 * the VAT percent and category name are read live from the tax category, giving 0 and null when
 * there is none.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.Data;

namespace Brarovo.CashServer.Data.PriceList
{
	/// <inheritdoc cref="IOrderEntryTaxes"/>
	public sealed class OrderEntryTaxes : IOrderEntryTaxes
	{
		/// <summary>
		/// The constructor checks none of its arguments; null local taxes or a null tax category
		/// are tolerated and yield zero percentages and a null category name.
		/// </summary>
		public OrderEntryTaxes(IOrderEntryLocalTax localTaxes, decimal priceWithVat, decimal costWithVat, decimal priceWithAllTaxes,
			decimal costWithAllTaxes, decimal costWithoutDiscounts, decimal discountSum, ITaxSumEntry vatSum, ITaxCategory taxCategory, TaxationSystem taxationSystem)
		{
			LocalTaxes = localTaxes;
			PriceWithVat = priceWithVat;
			CostWithVat = costWithVat;
			PriceWithAllTaxes = priceWithAllTaxes;
			CostWithAllTaxes = costWithAllTaxes;
			CostWithoutDiscounts = costWithoutDiscounts;
			DiscountSum = discountSum;
			TaxCategory = taxCategory;
			TaxationSystem = taxationSystem;
			VatSum = vatSum;
			// The local tax percentage is computed once here with fixed flags, so later changes
			// inside the LocalTaxes object are not reflected; with no local taxes it is 0.
			LocalTaxesPercentage = localTaxes != null ? localTaxes.GetTotalPercentage(false, true, true, false) : 0;
		}

		/// <inheritdoc />
		public decimal PriceWithVat { get; }

		/// <inheritdoc />
		public decimal CostWithVat { get; }

		/// <inheritdoc />
		public decimal PriceWithAllTaxes { get; }

		/// <inheritdoc />
		public decimal CostWithAllTaxes { get; }

		/// <inheritdoc />
		public decimal CostWithoutDiscounts { get; }

		/// <inheritdoc />
		public decimal DiscountSum { get; }

		/// <inheritdoc />
		public ITaxCategory TaxCategory { get; }

		/// <inheritdoc />
		public decimal VatPercent => TaxCategory?.VatPercent ?? 0;

		/// <inheritdoc />
		public ITaxSumEntry VatSum { get; }

		/// <inheritdoc />
		public decimal LocalTaxesPercentage { get; }

		/// <inheritdoc />
		public string VatCategoryName => TaxCategory?.Name;

		/// <inheritdoc />
		public TaxationSystem TaxationSystem { get; }

		/// <inheritdoc />
		public IOrderEntryLocalTax LocalTaxes { get; }
	}
}
