/*
 * Holds up to five positional local-tax slots of an order item, each with an in-price flag, plus a
 * ratio that divides the reported sums. The Summarize methods lazily yield one total per included
 * or excluded slot: the tax plus its VAT, divided by the ratio when it is a whole number above 1.
 * SetCorrection leaves the instance unchanged. It builds a new one in which return corrections are
 * added slot by slot in list order, keeping flags and ratio. GetTaxes lists the raw infos of every
 * filled slot.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common.Currency;
using Brarovo.Data;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Data.PastOrders;

public class PastOrderLocalTaxes
{
    /// <summary>
    /// The slot constructor sets 1. The copy constructor leaves 0 when given 0, and GetTaxSum
    /// treats any ratio that is not an integer above 1 as no division.
    /// </summary>
    public decimal TaxRatio { get; init; }
    
    public PastOrderLocalTaxInfo? Tax1 { get; init; }
    public PastOrderLocalTaxInfo? Tax2 { get; init; }
    public PastOrderLocalTaxInfo? Tax3 { get; init; }
    public PastOrderLocalTaxInfo? Tax4 { get; init; }
    public PastOrderLocalTaxInfo? Tax5 { get; init; }
    
    public bool Tax1Included { get; init; }
    public bool Tax2Included { get; init; }
    public bool Tax3Included { get; init; }
    public bool Tax4Included { get; init; }
    public bool Tax5Included { get; init; }

    public PastOrderLocalTaxes(PastOrderLocalTaxInfo? tax1, PastOrderLocalTaxInfo? tax2, PastOrderLocalTaxInfo? tax3,
        PastOrderLocalTaxInfo? tax4, PastOrderLocalTaxInfo? tax5, bool tax1Included, bool tax2Included, bool tax3Included, bool tax4Included,
        bool tax5Included)
    {
        TaxRatio = 1;
        
        Tax1 = tax1;
        Tax2 = tax2;
        Tax3 = tax3;
        Tax4 = tax4;
        Tax5 = tax5;
        
        Tax1Included = tax1Included;
        Tax2Included = tax2Included;
        Tax3Included = tax3Included;
        Tax4Included = tax4Included;
        Tax5Included = tax5Included;
    }

    public PastOrderLocalTaxes(PastOrderLocalTaxes taxes, decimal taxRatio)
    {
        if (taxRatio != 0)
        {
            TaxRatio = taxRatio;
        }
        // Slot objects are shared with the source, not copied.
        Tax1 = taxes.Tax1;
        Tax2 = taxes.Tax2;
        Tax3 = taxes.Tax3;
        Tax4 = taxes.Tax4;
        Tax5 = taxes.Tax5;
        Tax1Included = taxes.Tax1Included;
        Tax2Included = taxes.Tax2Included;
        Tax3Included = taxes.Tax3Included;
        Tax4Included = taxes.Tax4Included;
        Tax5Included = taxes.Tax5Included;
    }

    public PastOrderLocalTaxes SetCorrection(IEnumerable<ReturnProductLocalTaxCorrection>? taxCorrectionsList)
    {
        // Materialized once so it can be indexed per slot without enumerating the source again.
        var taxCorrection = taxCorrectionsList?.ToList();
        // Correction i goes to slot i+1 by position. A two-entry list changes Tax1 and Tax2 only,
        // and Tax3–Tax5 are rebuilt with no correction.
        var tax1 = CreatePastOrderLocalTaxInfo(Tax1, taxCorrection, 0);
        var tax2 = CreatePastOrderLocalTaxInfo(Tax2, taxCorrection, 1);
        var tax3 = CreatePastOrderLocalTaxInfo(Tax3, taxCorrection, 2);
        var tax4 = CreatePastOrderLocalTaxInfo(Tax4, taxCorrection, 3);
        var tax5 = CreatePastOrderLocalTaxInfo(Tax5, taxCorrection, 4);

        var newTaxes = new PastOrderLocalTaxes(tax1, tax2, tax3, tax4, tax5,
            Tax1Included,
            Tax2Included,
            Tax3Included,
            Tax4Included,
            Tax5Included);
        // The slot constructor resets the ratio to 1, so wrapping passes the current ratio on to
        // the result.
        return new PastOrderLocalTaxes(newTaxes, TaxRatio);
    }

    private PastOrderLocalTaxInfo? CreatePastOrderLocalTaxInfo(PastOrderLocalTaxInfo? tax,
        List<ReturnProductLocalTaxCorrection>? corrections, int index)
    {
        PastOrderLocalTaxInfo? result = null;
        // An empty slot stays empty, and any correction at its position is ignored.
        if (tax != null)
        {
            ReturnProductLocalTaxCorrection? correction = null;
            // A list shorter than the slot's index leaves that slot uncorrected.
            if (corrections != null && corrections?.Count > index)
            {
                correction = corrections[index];
            }
            // A fresh info is built even without a correction, so the result never shares infos
            // with this instance.
            result = new PastOrderLocalTaxInfo(new LocalTaxInfoInternal(tax.Info, correction));
        }
        return result;
    }
    /// <summary>
    /// Evaluated lazily, so every enumeration reads the slots again.
    /// </summary>
    public IEnumerable<decimal> SummarizeExcludedLocalTaxes()
    {
        if (Tax1 != null && !Tax1Included)
            yield return GetTaxSum(Tax1);

        if (Tax2 != null && !Tax2Included)
            yield return GetTaxSum(Tax2);

        if (Tax3 != null && !Tax3Included)
            yield return GetTaxSum(Tax3);

        if (Tax4 != null && !Tax4Included)
            yield return GetTaxSum(Tax4);

        if (Tax5 != null && !Tax5Included)
            yield return GetTaxSum(Tax5);
    }

    public IEnumerable<decimal> SummarizeIncludedLocalTaxes()
    {
        if (Tax1 != null && Tax1Included)
            yield return GetTaxSum(Tax1);

        if (Tax2 != null && Tax2Included)
            yield return GetTaxSum(Tax2);

        if (Tax3 != null && Tax3Included)
            yield return GetTaxSum(Tax3);

        if (Tax4 != null && Tax4Included)
            yield return GetTaxSum(Tax4);

        if (Tax5 != null && Tax5Included)
            yield return GetTaxSum(Tax5);
    }

    public IEnumerable<LocalTaxInfo> GetTaxes()
    {
        if (Tax1 != null)
            yield return Tax1.Info;

        if (Tax2 != null)
            yield return Tax2.Info;

        if (Tax3 != null)
            yield return Tax3.Info;

        if (Tax4 != null)
            yield return Tax4.Info;

        if (Tax5 != null)
            yield return Tax5.Info;
    }

    private decimal GetTaxSum(PastOrderLocalTaxInfo tax)
    {
        // A null VatSum counts as 0. With Sum 10, VatSum 2 and ratio 3, this gives 12/3 = 4 after
        // currency rounding. A ratio of 1 or 2.5 leaves 12 unchanged.
        var sum = tax.Info.Sum + (tax.Info.VatSum ?? 0);
        if (TaxRatio > 1 && DecimalUtils.IsIntegral(TaxRatio))
        {
            sum = CurrencyHelper.CurrencySpecificFractionalMoneyRound(sum/TaxRatio, false);
        }
        return sum;
    }
    /// <summary>
    /// Copies a tax info and adds the correction's TaxSum to Sum. The correction's VAT is added
    /// only when the info has a VatSum; a null VatSum stays null and that correction VAT is
    /// dropped.
    /// </summary>
    class LocalTaxInfoInternal : LocalTaxInfo
    {
        public LocalTaxInfoInternal(LocalTaxInfo info, ReturnProductLocalTaxCorrection? correction)
        {
            LocalTax = info.LocalTax;
            Percent = info.Percent;
            var sum = info.Sum;
            Sum = sum + (correction?.TaxSum ?? 0);
            VatPercent = info.VatPercent;
            VatSum = info.VatSum;
            if (VatSum != null)
            {
                var vatSum = correction?.TaxVatSum ?? 0;
                VatSum += vatSum;
            }
        }
    }
}

/// <summary>
/// Wraps one LocalTaxInfo for a tax slot; the constructor rejects null.
/// </summary>
public sealed class PastOrderLocalTaxInfo
{
    public PastOrderLocalTaxInfo()
    {
    }
    
    public PastOrderLocalTaxInfo(LocalTaxInfo info)
    {
        if (info == null)
        {
            throw new ArgumentNullException(nameof(info));
        }
        Info = info;
    }
    
    public LocalTaxInfo Info { get; init; }
}
