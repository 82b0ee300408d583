/*
 * Wraps a closed order item's local taxes in one of two forms and reports their included and
 * excluded sums: a PastOrderLocalTaxes snapshot (PastOrderTaxes) or an IOrderEntryLocalTax
 * (ClosedOrderTaxes). Each constructor fills at most one form. The options are up to five raw
 * LocalTaxInfo values with their in-price flags, a snapshot rescaled by a ratio, or either form
 * with optional return corrections applied. Both sum methods use ClosedOrderTaxes when it is set,
 * fall back to the snapshot, and return 0 when neither is set.
 */
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data.PastOrders;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.Orders;

public class ClosedOrderItemLocalTaxes : IClosedOrderItemLocalTaxes
{
    public PastOrderLocalTaxes? PastOrderTaxes { get; init; }
    public IOrderEntryLocalTax? ClosedOrderTaxes { get; init; }

    /// <summary>
    /// Leaves both forms null, so both sums are 0 unless an object initializer sets one.
    /// </summary>
    public ClosedOrderItemLocalTaxes()
    {
    }
    
    public ClosedOrderItemLocalTaxes(LocalTaxInfo? tax1,
        LocalTaxInfo? tax2,
        LocalTaxInfo? tax3,
        LocalTaxInfo? tax4,
        LocalTaxInfo? tax5,
        bool tax1Included,
        bool tax2Included,
        bool tax3Included,
        bool tax4Included,
        bool tax5Included)
    {
        // A missing tax stays a null slot rather than being wrapped, so each tax keeps its
        // position 1–5 and the summaries skip it.
        PastOrderTaxes = new PastOrderLocalTaxes(tax1 == null?null:new PastOrderLocalTaxInfo(tax1), 
            tax2 == null?null:new PastOrderLocalTaxInfo(tax2),
            tax3 == null?null:new PastOrderLocalTaxInfo(tax3), 
            tax4 == null?null:new PastOrderLocalTaxInfo(tax4), 
            tax5 == null?null:new PastOrderLocalTaxInfo(tax5), 
            tax1Included,
            tax2Included,
            tax3Included,
            tax4Included,
            tax5Included);
    }

    public ClosedOrderItemLocalTaxes(PastOrderLocalTaxes taxes, decimal taxRatio)
    {
        // A zero ratio is not stored by the copy constructor, so TaxRatio stays 0, which GetTaxSum
        // treats as no division.
        PastOrderTaxes = new PastOrderLocalTaxes(taxes, taxRatio);
    }
    
    public ClosedOrderItemLocalTaxes(PastOrderLocalTaxes? taxes, IEnumerable<ReturnProductLocalTaxCorrection>? taxCorrectionList = null)
    {
        // With no snapshot both forms stay null, and every sum comes out 0.
        if (taxes is null)
            return;
        
        PastOrderTaxes = taxes;
        if (taxes != null && taxCorrectionList != null)
        {
            // Absolute values are summed so that opposite signs cannot cancel; TaxSum -5 and +5
            // give 10, and the correction is still applied. Only a list whose entries are all zero
            // is skipped.
            var correction = taxCorrectionList.Sum(x => System.Math.Abs(x.TaxSum) + System.Math.Abs(x.TaxVatSum));
            if (correction > 0)
            {
                PastOrderTaxes = PastOrderTaxes.SetCorrection(taxCorrectionList);
            }
        }
    }
    
    public ClosedOrderItemLocalTaxes(IOrderEntryLocalTax? taxes, IEnumerable<ReturnProductLocalTaxCorrection>? taxCorrectionList = null)
    {
        if (taxes is null)
            return;
        
        ClosedOrderTaxes = taxes;
        if (taxes != null && taxCorrectionList != null)
        {
            var correction = taxCorrectionList.Sum(x => System.Math.Abs(x.TaxSum) + System.Math.Abs(x.TaxVatSum));
            if (correction > 0)
            {
                // SetCorrection returns a new value, which replaces the uncorrected one.
                ClosedOrderTaxes = ClosedOrderTaxes.SetCorrection(taxCorrectionList);
            }
        }
    }
    
    public decimal GetIncludedTaxesSum()
    {
        if (ClosedOrderTaxes is not null)
        {
            var sum = ClosedOrderTaxes.GetIncludedTaxesSum(false, true);
            return sum;
        }
        if (PastOrderTaxes is not null)
        {
            // The snapshot yields one total per included slot; with no included slots the sum is
            // 0.
            var sum = PastOrderTaxes.SummarizeIncludedLocalTaxes().Sum();
            return sum;
        }
        return 0;
    }

    public decimal GetExcludedTaxesSum()
    {
        if (ClosedOrderTaxes is not null)
        {
            var sum = ClosedOrderTaxes.GetExcludedTaxesSum(false, true);
            return sum;
        }

        if (PastOrderTaxes is not null)
        {
            // Excluded slots are those whose in-price flag is false.
            var sum = PastOrderTaxes.SummarizeExcludedLocalTaxes().Sum();
            return sum;
        }
        return 0;
    }
}
