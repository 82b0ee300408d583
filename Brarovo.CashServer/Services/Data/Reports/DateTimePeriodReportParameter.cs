/*
 * Wraps a data-layer date-and-time period report parameter. The base class copies the shared
 * fields, the default period is mapped onto this layer's enum, and the show-time-editor flag is
 * copied as is. All conversion happens once in the constructor, so the object does not change
 * afterwards, and a missing or unrecognized default period prevents it from being created at all.
 */
using System;

using R7Data = Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.Reports {
  public sealed class DateTimePeriodReportParameter : ReportParameter {
    private readonly DateTimePeriodReportParameterValue defaultValue;
    private readonly bool showTimeEditor;

    private DateTimePeriodReportParameter() {}

    internal DateTimePeriodReportParameter(R7Data::DateTimePeriodReportParameter parameter) : base(parameter) {
      // Convert throws on a null default, so the data-layer parameter must carry a default period.
      defaultValue = Convert(parameter.DefaultValue);
      showTimeEditor = parameter.ShowTimeEditor;
    }

    public DateTimePeriodReportParameterValue DefaultValue => defaultValue;

    public bool ShowTimeEditor => showTimeEditor;

    /// <summary>
    /// Compares the data-layer value with each of the ten known periods in turn, from the cafe
    /// session through the previous year, and returns the matching enum member; anything else
    /// throws ArgumentOutOfRangeException carrying the offending value.
    /// </summary>
    private static DateTimePeriodReportParameterValue Convert(R7Data::DateTimePeriodReportParameterValue value) {
      if (value == null) {
        throw new ArgumentNullException(nameof(value));
      }
      if (value == R7Data::DateTimePeriodReportParameterValue.CAFE_SESSION) {
        return DateTimePeriodReportParameterValue.CafeSession;
      }
      if (value == R7Data::DateTimePeriodReportParameterValue.BUSINESS_DAY) {
        return DateTimePeriodReportParameterValue.BusinessDay;
      }
      if (value == R7Data::DateTimePeriodReportParameterValue.CURRENT_DAY) {
        return DateTimePeriodReportParameterValue.CurrentDay;
      }
      if (value == R7Data::DateTimePeriodReportParameterValue.CURRENT_WEEK) {
        return DateTimePeriodReportParameterValue.CurrentWeek;
      }
      if (value == R7Data::DateTimePeriodReportParameterValue.CURRENT_MONTH) {
        return DateTimePeriodReportParameterValue.CurrentMonth;
      }
      if (value == R7Data::DateTimePeriodReportParameterValue.CURRENT_YEAR) {
        return DateTimePeriodReportParameterValue.CurrentYear;
      }
      if (value == R7Data::DateTimePeriodReportParameterValue.PREVIOUS_DAY) {
        return DateTimePeriodReportParameterValue.PreviousDay;
      }
      if (value == R7Data::DateTimePeriodReportParameterValue.PREVIOUS_WEEK) {
        return DateTimePeriodReportParameterValue.PreviousWeek;
      }
      if (value == R7Data::DateTimePeriodReportParameterValue.PREVIOUS_MONTH) {
        return DateTimePeriodReportParameterValue.PreviousMonth;
      }
      if (value == R7Data::DateTimePeriodReportParameterValue.PREVIOUS_YEAR) {
        return DateTimePeriodReportParameterValue.PreviousYear;
      }
      throw new ArgumentOutOfRangeException(nameof(value), value, "Unsupported value");
    }
  }
}
