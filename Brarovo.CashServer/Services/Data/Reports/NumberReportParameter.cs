/*
 * Wraps a data-layer numeric report parameter and, for money parameters, adapts its limits to the
 * current currency's fractional digits. The raw minimum, maximum and default are stored unchanged.
 * The Money adjustments are recomputed on every property read, so they follow the current currency
 * setting.
 */
using System;

using Brarovo.Common.Extensions;
using Brarovo.Framework.Common.Currency;
using R7Data = Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.Reports {
  public sealed class NumberReportParameter : ReportParameter {
    private readonly NumberReportParameterKind parameterKind;
    private readonly decimal minValue;
    private readonly decimal maxValue;
    private readonly decimal defaultValue;

    /// <summary>
    /// Clamps a negative fractional length to zero so that rounding and the maximum below get a
    /// valid digit count.
    /// </summary>
    private static int CurrentCurrencyDecimals => Math.Max(0, CurrencyHelper.CurrentCurrencyFractionalPartLength);

    private static decimal CurrentCurrencyMaxValue {
      get {
        decimal maximumInteger = 10000000000; // можно ввести число формата 10^XX
        // With 2 decimals this yields 10000000000 - 0.01 = 9999999999.99; with 0 decimals it
        // yields 9999999999.
        return maximumInteger - (decimal)Math.Pow(10, -CurrentCurrencyDecimals);
      }
    }

    internal static decimal RoundMoneyValue(decimal value) {
      // AwayFromZero rounds midpoints outward: with 2 decimals, 2.345 becomes 2.35 and -2.345
      // becomes -2.35.
      return Math.Round(value, CurrentCurrencyDecimals, MidpointRounding.AwayFromZero);
    }

    private NumberReportParameter() {}

    internal NumberReportParameter(R7Data::NumberReportParameter parameter) : base(parameter) {
      parameterKind = Convert(parameter.ParameterKind);
      minValue = parameter.MinValue.GetValueOrFakeDefault();
      maxValue = parameter.MaxValue.GetValueOrFakeDefault();
      defaultValue = parameter.DefaultValue.GetValueOrFakeDefault();
    }

    public NumberReportParameterKind ParameterKind => parameterKind;

    public decimal MinValue {
      get {
        if(parameterKind == NumberReportParameterKind.Money) {
          // The minimum is lowered to the default when needed, so for money DefaultValue never
          // falls below MinValue.
          return Math.Min(RoundMoneyValue(minValue), DefaultValue);
        }

        return minValue;
      }
    }

    public decimal MaxValue {
      get {
        if(parameterKind == NumberReportParameterKind.Money) {
          return Math.Min(maxValue, CurrentCurrencyMaxValue);
        }

        return maxValue;
      }
    }

    public decimal DefaultValue {
      get {
        if(parameterKind == NumberReportParameterKind.Money) {
          // Capping at MaxValue keeps the default inside the range; for example, 12.346 with 2
          // decimals rounds to 12.35 before the cap applies.
          return Math.Min(RoundMoneyValue(defaultValue), MaxValue);
        }
        return defaultValue;
      }
    }

    private static NumberReportParameterKind Convert(R7Data::NumberReportParameterKind parameterKind) {
      if (parameterKind == null) {
        throw new ArgumentNullException(nameof(parameterKind));
      }
      if (parameterKind == R7Data::NumberReportParameterKind.INTEGER) {
        return NumberReportParameterKind.Integer;
      }
      if (parameterKind == R7Data::NumberReportParameterKind.AMOUNT) {
        return NumberReportParameterKind.Amount;
      }
      if (parameterKind == R7Data::NumberReportParameterKind.MONEY) {
        return NumberReportParameterKind.Money;
      }
      throw new ArgumentOutOfRangeException(nameof(parameterKind), parameterKind, "Unsupported parameter kind");
    }
  }
}
