/*
 * Holds a text report setting limited to the parameter's MaxLength. The setter throws on null or
 * overlong text; import ignores any non-string or overlong value and keeps the current one.
 */
namespace Brarovo.CashServer.Services.Data.ReportSettings.CustomReports {
    using System;

    using Reports;

    public sealed class StringReportSettingsProperty : ReportSettingsProperty<StringReportParameter> {
        public string Value {
            get { return value; }
            set {
                if(value == null) throw new ArgumentNullException("value");
                // A length equal to MaxLength is allowed: with MaxLength 5, "abcde" passes and
                // "abcdef" throws.
                if(value.Length > Parameter.MaxLength) {
                    throw new ArgumentOutOfRangeException("value", value, string.Format("value length greater than max length ({0})", Parameter.MaxLength));
                }
                this.value = value;
            }
        }

        internal StringReportSettingsProperty(StringReportParameter parameter) : base(parameter) {
            ResetValueToDefault();
        }

        internal override void ResetValueToDefault() {
            // The default is stored directly, without the length check.
            value = Parameter.DefaultValue;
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

            // Example: with MaxLength 5, an imported six-character string is dropped without
            // error.
            if(newTypedValue.Length > Parameter.MaxLength) return;
            value = newTypedValue;
        }

        private string value;
    }
}
