/*
 * Edits a report parameter that holds a terminals scope value: the value is copied from the
 * settings property at construction, held in a dependency property while editing, and copied back
 * when ApplyChanges is called.
 */
using System.Windows;
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.CashServer.Services.Data.ReportSettings.CustomReports;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings.CustomReports;

namespace IxteMex.Model.Settings.CustomReports
{
	internal sealed class TerminalsScopeReportSettingsPropertyModel : ReportSettingsPropertyModel<TerminalsScopeReportSettingsProperty, TerminalsScopeReportParameter, TerminalsScopeReportSettingsPropertyModel>, ITerminalsScopeReportSettingsPropertyModel
	{
		#region Campos e Constantes

		#region Dependency Properties

		public static readonly DependencyProperty ValueProperty =
			Register<TerminalsScopeReportParameterValue>(o => o.Value);

		#endregion

		#endregion

		#region Construtores

		internal TerminalsScopeReportSettingsPropertyModel(TerminalsScopeReportSettingsProperty property) : base(property)
		{
			// Copies the stored value into the model, so edits stay local until ApplyChanges.
			this.Value = Property.Value;
		}

		#endregion

		#region Métodos Públicos

		/// <summary>
		/// Assigns the current Value back to the settings property; the value is not validated
		/// here.
		/// </summary>
		public override void ApplyChanges()
		{
			Property.Value = Value;
		}

		public TerminalsScopeReportParameterValue Value
		{
			get => (TerminalsScopeReportParameterValue)GetValue(ValueProperty);
		    set => SetValue(ValueProperty, value);
		}

		#endregion
	}
}
