using System;
using System.Diagnostics.CodeAnalysis;
using Brarovo.CashServer.Services.Data.Settings;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Common;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data.ReportSettings {
    /// <summary>
    /// Contains interval report settings.
    /// </summary>
    [Serializable]
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "This type is serializable and IDisposable can't be serializable")]
    public class IntervalReportSettings : ReportSettingsBase, Interfaces.IIntervalReportSettings {
        /// <summary>
        /// Period start date and time.
        /// </summary>
        [Transient()]
        private DateTime from;


        /// <summary>
        /// Period end date and time.
        /// </summary>
        [Transient()]
        private DateTime to;


        /// <summary>
        /// Show time or not.
        /// </summary>
        [Transient()]
        private Boolean showTime;


        /// <summary>
        /// Creates interval report settings.
        /// </summary>
        public IntervalReportSettings() {
            // Defaults to the calendar day: for example, with today as the 5th, the interval runs
            // from the 5th at 00:00 up to just before the 6th at 00:00, so the end stays inside
            // the day.
            DateBegin = DateTime.Today;
            DateEnd = DateBegin.AddDays(1).NudgeDown();
        }


        /// <summary>
        /// Period start date and time.
        /// </summary>
        public DateTime DateBegin {
            get { return from; }
            set { from = value; }
        }
        
        
        /// <summary>
        /// Period end date and time.
        /// </summary>
        public DateTime DateEnd {
            get { return to;}
            set { to = value; }
        }

        /// <summary>
        /// Show time or not.
        /// </summary>
        public Boolean ShowTime
        {
            get { return showTime; }
            set { showTime = value; }
        }

        /// <summary>
        /// Инициализация интервала текущей датой и временем начала нового операционного дня
        /// </summary>
        protected void InitIntervalWithBusinessDay()
        {
            // Only the minutes part of the close time is used, so a close time of 1 hour 30
            // minutes counts as 30 minutes.
            DateBegin = DateTime.Now.GetBusinessDayFor(
                TimeSpan.FromMinutes(ServiceFactory.Instance.Config.RestarauntDepartment.OperationalDaySettings.
                    DayCloseTime.Minutes));
            // The end is one day after the business-day start, nudged down so it doesn't overlap
            // the start of the next day.
            DateEnd = DateBegin.AddDays(1).NudgeDown();
        }

        public override ReportTemplateSettings ConvertToReportTemplateSettings(
            RmsEntityRazorWrappers.WrapContext context) {

            // Built from scratch rather than by a base call, as the base method is abstract.
            var settings = new ReportTemplateSettings(context);
            // Raw fields are passed, so templates read the interval as ReportInterval.Begin and
            // ReportInterval.End.
            settings.AddDateTimePeriod("ReportInterval", this.from, this.to);
            return settings;
        }
    }
}
