/*
 * Keeps one selected name out of the enum parameter's list of values, starting from the value
 * flagged as default. The public setter throws on a name not in the list, while import quietly
 * ignores it, so a stale saved name leaves the default in place.
 */
namespace Brarovo.CashServer.Services.Data.ReportSettings.CustomReports {
    using System;
    using System.Linq;
    
    using Reports;

    public sealed class CustomEnumReportSettingsProperty : ReportSettingsProperty<CustomEnumReportParameter> {
        public string Value {
            get { return value; }
            set {
                if(Parameter.Values.All(enumParameterValue => enumParameterValue.Name != value)) {
                    throw new ArgumentOutOfRangeException("value", value, "Invalid value");
                }
                this.value = value;
            }
        }

        internal CustomEnumReportSettingsProperty(CustomEnumReportParameter parameter) : base(parameter) {
            ResetValueToDefault();
        }

        internal override void ResetValueToDefault() {
            // Single throws unless exactly one value is marked default, so a parameter with none
            // or several cannot build this property.
            value = Parameter.Values.Single(enumParameterValue => enumParameterValue.IsDefault).Name;
        }

        internal override void UpdateValueOnCafeSessionChanged(ICafeSession cafeSession) {
        }

        internal override void AddValueTo(ReportTemplateSettings settings) {
            if(settings == null) throw new ArgumentNullException("settings");
            
            settings.Add(Name, value);
        }

        internal override object ExportValue() {
            return value;
        }

        internal override void TryImportValue(object newValue) {
            if(newValue == null) throw new ArgumentNullException("newValue");
            
            var newTypedValue = newValue as string;
            if(newTypedValue == null) return;
            
            // A name missing from Parameter.Values is skipped without error.
            if(Parameter.Values.All(enumParameterValue => enumParameterValue.Name != newTypedValue)) return;
            
            value = newTypedValue;
        }

        private string value;
    }
}
