/*
 * Holds a decimal report setting that must lie within the parameter's MinValue and MaxValue and
 * match the precision its kind requires: whole numbers for Integer, at most three decimal places
 * for Amount, and whatever NumberReportParameter.RoundMoneyValue leaves unchanged for Money. The
 * public setter throws on a violating value, while import applies the same checks but silently
 * keeps the current value.
 */
namespace Brarovo.CashServer.Services.Data.ReportSettings.CustomReports {
    using System;

    using Reports;

    public sealed class NumberReportSettingsProperty : ReportSettingsProperty<NumberReportParameter> {
        public decimal Value {
            get { return value; }
            set {
                // Bounds are inclusive: values equal to MinValue or MaxValue pass.
                if(value < Parameter.MinValue) {
                    throw new ArgumentOutOfRangeException("value", value, string.Format("value less than min value ({0})", Parameter.MinValue));
                }
                if(value > Parameter.MaxValue) {
                    throw new ArgumentOutOfRangeException("value", value, string.Format("value greater than max value ({0})", Parameter.MaxValue));
                }

                switch(Parameter.ParameterKind) {
                    case NumberReportParameterKind.Integer: {
                        // Precision is checked by rounding and comparing: 2.5 rounds to 2 under
                        // Math.Round's default banker's rounding, differs, and is rejected; 2.0
                        // equals its rounding and passes.
                        if(Math.Round(value) != value) {
                            throw new ArgumentOutOfRangeException("value", value, string.Format("value precision does not correspond to parameter kind ({0})", Parameter.ParameterKind));
                        }
                        break;
                    }
                    case NumberReportParameterKind.Amount:
                        // Example: 1.2346 rounds to 1.235 and is rejected, while 1.234 is
                        // unchanged and accepted.
                        if(Math.Round(value, 3) != value) {
                            throw new ArgumentOutOfRangeException("value", value, string.Format("value precision does not correspond to parameter kind ({0})", Parameter.ParameterKind));
                        }
                        break;

                    case NumberReportParameterKind.Money:
                        if(NumberReportParameter.RoundMoneyValue(value) != value) {
                            throw new ArgumentOutOfRangeException("value", value, string.Format("value precision does not correspond to parameter kind ({0})", Parameter.ParameterKind));
                        }
                        break;

                    // A kind outside these three throws rather than storing an unchecked value.
                    default: throw new Exception(string.Format("NumberReportParameterKind '{0}' not supported", Parameter.ParameterKind));
                }
                this.value = value;
            }
        }

        internal NumberReportSettingsProperty(NumberReportParameter parameter) : base(parameter) {
            ResetValueToDefault();
        }

        internal override void ResetValueToDefault() {
            // The default is stored directly, without the setter's checks.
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

            // Only a boxed decimal is accepted; other numeric types such as int or double are
            // ignored, not converted.
            if(!(newValue is decimal)) return;
            var newTypedValue = (decimal) newValue;

            // Out-of-range or wrongly precise values return early, so the value from the preceding
            // reset stays.
            if(newTypedValue < Parameter.MinValue || newTypedValue > Parameter.MaxValue) return;
            switch(Parameter.ParameterKind) {
                case NumberReportParameterKind.Integer:
                    if(Math.Round(newTypedValue) != newTypedValue) return;
                    break;
                    
                case NumberReportParameterKind.Amount:
                    if(Math.Round(newTypedValue, 3) != newTypedValue) return;
                    break;
                    
                case NumberReportParameterKind.Money:
                    if(NumberReportParameter.RoundMoneyValue(newTypedValue) != newTypedValue) return;
                    break;
                    
                default: throw new Exception(string.Format("NumberReportParameterKind '{0}' not supported", Parameter.ParameterKind));
            }
            value = newTypedValue;
        }

        private decimal value;
    }
}
