using System;
using Brarovo.CashServer.Services.Data.Reports;

namespace Brarovo.CashServer.Services.Data.ReportSettings.CustomReports {
    /// <summary>
    /// Contains boolean report settings property.
    /// </summary>
    [Serializable]
    public sealed class BooleanReportSettingsProperty : ReportSettingsProperty<BooleanReportParameter> {
        /// <summary>
        /// Property value.
        /// </summary>
        private Boolean value;


        /// <summary>
        /// Creates boolean report settings property.
        /// </summary>
        /// <param name="parameter">Boolean parameter related to this property.</param>
        internal BooleanReportSettingsProperty(BooleanReportParameter parameter) : base(parameter) {
            // A new property always starts from the parameter default, so the value is valid
            // before any import.
            ResetValueToDefault();
        }


        /// <summary>
        /// Property value.
        /// </summary>
        public Boolean Value {
            get { return value; }
            set { this.value = value; }
        }


        /// <summary>
        /// Resets property value to default value from boolean report parameter related to this property.
        /// </summary>
        internal override void ResetValueToDefault() {
            value = Parameter.DefaultValue;
        }


        /// <summary>
        /// Updates property value on cafe session changed. Does nothing here.
        /// </summary>
        /// <param name="cafeSession">New cafe session.</param>
        internal override void UpdateValueOnCafeSessionChanged(ICafeSession cafeSession) {}


        /// <summary>
        /// Adds property value to report template settings.
        /// </summary>
        /// <param name="settings">Report template settings.</param>
        /// <exception cref="ArgumentNullException"><paramref name="settings"/> is <c>null</c>.</exception>
        internal override void AddValueTo(ReportTemplateSettings settings) {
            if (settings == null) {
                throw new ArgumentNullException("settings");
            }
            // Settings.Add throws if another property with the same name was already added.
            settings.Add(Name, value);
        }


        /// <summary>
        /// Exports boolean report settings property value.
        /// </summary>
        /// <returns>Boolean report settings property value.</returns>
        internal override Object ExportValue() {
            return value;
        }


        /// <summary>
        /// Tries to import boolean report settings property value.
        /// </summary>
        /// <param name="newValue">Boolean report settings property value.</param>
        /// <exception cref="ArgumentNullException"><paramref name="newValue"/> is <c>null</c>.</exception>
        internal override void TryImportValue(Object newValue) {
            // Null is an error, but a value of any other type is ignored and the current value is
            // kept.
            if (newValue == null) {
                throw new ArgumentNullException("newValue");
            }
            // Only a real boolean is taken; strings such as "true" are not parsed.
            if (newValue is Boolean) {
                value = (Boolean) newValue;
            }
        }
    }
}
