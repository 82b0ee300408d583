/*
 * Holds which terminals a report covers as a TerminalsScopeReportParameterValue, starting from the
 * parameter's default. The template settings receive only a flag telling whether the value is
 * AllTerminals, while export and import pass the enum value itself.
 */
namespace Brarovo.CashServer.Services.Data.ReportSettings.CustomReports {
    using System;
    
    using Reports;
    using RmsEntityRazorWrappers;
    
    public sealed class TerminalsScopeReportSettingsProperty : ReportSettingsProperty<TerminalsScopeReportParameter> {
        public TerminalsScopeReportParameterValue Value {
            get { return value; }
            set { this.value = value; }
        }

        internal TerminalsScopeReportSettingsProperty(TerminalsScopeReportParameter parameter) : base(parameter) {
            ResetValueToDefault();
        }

        internal override void ResetValueToDefault() {
            value = Parameter.DefaultValue;
        }

        internal override void UpdateValueOnCafeSessionChanged(ICafeSession cafeSession) {
        }

        internal override void AddValueTo(ReportTemplateSettings settings) {
            if(settings == null) throw new ArgumentNullException("settings");
            
            // Any value other than AllTerminals is passed on as false.
            settings.AddTerminalsScope(Name, value == TerminalsScopeReportParameterValue.AllTerminals);
        }

        internal override object ExportValue() {
            return value;
        }

        internal override void TryImportValue(object newValue) {
            if(newValue == null) throw new ArgumentNullException("newValue");

            // A value of any other type, such as a string holding the enum's name, is ignored and
            // the current value stays.
            if(newValue is TerminalsScopeReportParameterValue) {
                value = (TerminalsScopeReportParameterValue) newValue;
            }
        }

        private TerminalsScopeReportParameterValue value;
    }
}
