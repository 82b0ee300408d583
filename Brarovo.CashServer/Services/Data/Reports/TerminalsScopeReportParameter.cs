using System;

namespace Brarovo.CashServer.Services.Data.Reports {
    /// <summary>
    /// Contains terminals scope report parameter properties.
    /// </summary>
    public sealed class TerminalsScopeReportParameter : ReportParameter {
        /// <summary>
        /// Terminals scope parameter default value.
        /// </summary>
        private readonly TerminalsScopeReportParameterValue defaultValue;


        /// <summary>
        /// Creates terminals scope report parameter.
        /// </summary>
        private TerminalsScopeReportParameter() {}

        
        /// <summary>
        /// Creates terminals scope report parameter.
        /// </summary>
        /// <param name="parameter">Terminals scope parameter.</param>
        /// <exception cref="ArgumentNullException">
        ///  <paramref name="parameter"/> is <c>null</c>.
        ///  <para>-or-</para>
        ///  <para><c>parameter.DefaultValue</c> is <c>null</c>.</para>
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException"><c>parameter.DefaultValue</c> has unsupported value.</exception>
        internal TerminalsScopeReportParameter(Brarovo.Data.TerminalsScopeReportParameter parameter) : base(parameter) {
            // The base constructor runs first, so a null parameter fails there before its
            // DefaultValue is read.
            defaultValue = Convert(parameter.DefaultValue);
        }


        /// <summary>
        /// Terminals scope parameter default value.
        /// </summary>
        public TerminalsScopeReportParameterValue DefaultValue {
            get { return defaultValue; }
        }


        /// <summary>
        /// Converts terminals scope report parameter default value.
        /// </summary>
        /// <param name="value">Terminals scope parameter default value.</param>
        /// <returns>Terminals scope report parameter default value.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="value"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="value"/> is unsupported.</exception>
        private static TerminalsScopeReportParameterValue Convert(Brarovo.Data.TerminalsScopeReportParameterValue value) {
            // Unlike the string parameter, a missing default is an error here, not replaced by a
            // fallback value.
            if (value == null) {
                throw new ArgumentNullException("value");
            }
            if (value == Brarovo.Data.TerminalsScopeReportParameterValue.ALL_TERMINALS) {
                return TerminalsScopeReportParameterValue.AllTerminals;
            }
            if (value == Brarovo.Data.TerminalsScopeReportParameterValue.CURRENT_TERMINAL) {
                return TerminalsScopeReportParameterValue.CurrentTerminal;
            }
            // Only two scopes exist; a new storage-side scope must be mapped here or every report
            // using it fails to load.
            throw new ArgumentOutOfRangeException("value", value, "Unsupported value");
        }
    }
}
