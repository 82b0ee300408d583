using System.Collections.Generic;

namespace Brarovo.Framework.Common.Currency
{
    /// <summary>A currency as the money helpers round and show it.</summary>
    public interface ICurrency
    {
        string IsoName { get; }

        string ShortNameForGui { get; }

        string ShortName { get; }

        string CentName { get; }

        string Code { get; }

        bool ShowFractionalPart { get; }

        bool ShowCurrency { get; }

        bool ShowCurrencyAfterSum { get; }

        /// <summary>The banknotes and coins offered for quick cash input.</summary>
        List<int> Denominations { get; }

        /// <summary>The smallest sum that can be paid in cash; 0 when sums are not rounded to it.</summary>
        decimal MinimumDenomination { get; set; }
    }
}
