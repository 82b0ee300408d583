/*
 * Holds a report's begin and end instants, defaulting from the parameter's preset: current or
 * previous day, week, month or year, the business day, or the open cafe session. The preset is
 * evaluated against DateTime.Now whenever the value is reset, including at construction and on
 * every cafe session change, which also replaces any user-set range. Export and import exchange
 * the two instants as a pair.
 */
namespace Brarovo.CashServer.Services.Data.ReportSettings.CustomReports {
    using System;
    using System.Globalization;
    
    using Framework.Data;
    
    using Reports;
    using Common;
    using Extensions;
    using Brarovo.Common;
    
    public sealed class DateTimePeriodReportSettingsProperty : ReportSettingsProperty<DateTimePeriodReportParameter> {
        public DateTime Begin {
            get { return begin; }
            set { begin = value; }
        }

        public DateTime End {
            get { return end; }
            set { end = value; }
        }

        internal DateTimePeriodReportSettingsProperty(DateTimePeriodReportParameter parameter) : base(parameter) {
            ResetValueToDefault();
        }

        internal override void ResetValueToDefault() {
            var dateTimeNow = DateTime.Now;
            // Midnight of today; the calendar presets count from here, while the session case uses
            // the full current time.
            var currentDateTime = dateTimeNow.Date;
            switch(Parameter.DefaultValue) {
                case DateTimePeriodReportParameterValue.BusinessDay: {
                    var closeDayTime = TimeSpan.FromMinutes(ServiceFactory.Instance.Config.RestarauntDepartment.OperationalDaySettings.DayCloseTime.Minutes);
                    begin = dateTimeNow.GetBusinessDayFor(closeDayTime);
                    // Begin and end are equal here; both are the value GetBusinessDayFor returns
                    // for the configured close time.
                    end = begin;
                    break;
                }
                case DateTimePeriodReportParameterValue.CafeSession: {
                    // Without a known session, as at construction before any session change, the
                    // range falls back to the whole current day; with one, it runs from the
                    // session's opening to now.
                    if(cafeSession == null) {
                        begin = currentDateTime;
                        // End is derived from the next period's start via NudgeDown; the same
                        // pattern closes every calendar preset.
                        end = begin.AddDays(1).NudgeDown();
                    } else {
                        begin = cafeSession.OpenDate;
                        end = dateTimeNow;
                    }
                    break;
                }
                case DateTimePeriodReportParameterValue.CurrentDay: {
                    begin = currentDateTime;
                    end = begin.AddDays(1).NudgeDown();
                    break;
                }
                case DateTimePeriodReportParameterValue.CurrentWeek: {
                    begin = StartOfWeek(currentDateTime);
                    end = begin.AddDays(7).NudgeDown();
                    break;
                }
                case DateTimePeriodReportParameterValue.CurrentMonth: {
                    begin = new DateTime(currentDateTime.Year, currentDateTime.Month, 1);
                    end = begin.AddMonths(1).NudgeDown();
                    break;
                }
                case DateTimePeriodReportParameterValue.CurrentYear: {
                    begin = new DateTime(currentDateTime.Year, 1, 1);
                    end = begin.AddYears(1).NudgeDown();
                    break;
                }
                case DateTimePeriodReportParameterValue.PreviousDay: {
                    begin = currentDateTime.AddDays(-1);
                    end = begin.AddDays(1).NudgeDown();
                    break;
                }
                case DateTimePeriodReportParameterValue.PreviousWeek: {
                    // Example: with Monday as the first day, on a Wednesday StartOfWeek gives this
                    // Monday, and seven days earlier is the previous Monday.
                    begin = StartOfWeek(currentDateTime).AddDays(-7);
                    end = begin.AddDays(7).NudgeDown();
                    break;
                }
                case DateTimePeriodReportParameterValue.PreviousMonth: {
                    // Building the month start first and then stepping back a month handles
                    // January: it yields December 1 of the previous year.
                    begin = new DateTime(currentDateTime.Year, currentDateTime.Month, 1).AddMonths(-1);
                    end = begin.AddMonths(1).NudgeDown();
                    break;
                }
                case DateTimePeriodReportParameterValue.PreviousYear: {
                    begin = new DateTime(currentDateTime.Year - 1, 1, 1);
                    end = begin.AddYears(1).NudgeDown();
                    break;
                }
                default:
                    // An unhandled preset value makes reset, and thus construction, throw.
                    throw new Exception(string.Format("Invalid default value '{0}'", Parameter.DefaultValue));
            }
        }
        
        private static DateTime StartOfWeek(DateTime dateTime) {
            // DayOfWeek counts from Sunday as 0, and a negative difference wraps by 7. Example:
            // with Monday first, a Sunday gives 0 minus 1 = -1, then 6, so the result is six days
            // back, the preceding Monday.
            int diff = dateTime.DayOfWeek - CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
            if (diff < 0) {
                diff += 7;
            }
            return dateTime.AddDays(-diff).Date;
        }

        internal override void UpdateValueOnCafeSessionChanged(ICafeSession newCafeSession) {
            // The session is stored before resetting so that the CafeSession preset sees it.
            cafeSession = newCafeSession;
            ResetValueToDefault();
        }

        internal override void AddValueTo(ReportTemplateSettings settings) {
            if(settings == null) throw new ArgumentNullException("settings");
            
            settings.AddDateTimePeriod(Name, begin, end);
        }

        internal override object ExportValue() {
            return new Pair(begin, end);
        }

        internal override void TryImportValue(object newValue) {
            if(newValue == null) throw new ArgumentNullException("newValue");
            
            var newTypedValue = newValue as Pair;
            if(newTypedValue == null) return;

            // Both elements must be DateTime, or the pair is ignored and the current range stays.
            if(newTypedValue.First is DateTime && newTypedValue.Second is DateTime) {
                begin = (DateTime)newTypedValue.First;
                end = (DateTime)newTypedValue.Second;
            }
        }

        private DateTime begin;

        private DateTime end;

        private ICafeSession cafeSession;
    }
}
