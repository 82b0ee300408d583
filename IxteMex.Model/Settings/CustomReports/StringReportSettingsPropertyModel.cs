/*
 * Edits a text report parameter: Value is copied from the settings property at construction,
 * edited as a dependency property and written back by ApplyChanges. MaxLength exposes the
 * parameter's length limit.
 */
using System.Windows;
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.CashServer.Services.Data.ReportSettings.CustomReports;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings.CustomReports;

namespace IxteMex.Model.Settings.CustomReports
{
	internal sealed class StringReportSettingsPropertyModel : ReportSettingsPropertyModel<StringReportSettingsProperty, StringReportParameter, StringReportSettingsPropertyModel>, IStringReportSettingsPropertyModel
	{
		#region Campos e Constantes

		#region Dependency Properties

		public static readonly DependencyProperty ValueProperty = Register<string>(o => o.Value);

		#endregion

		#endregion

		#region Construtores

		internal StringReportSettingsPropertyModel(StringReportSettingsProperty property) : base(property)
		{
			this.Value = Property.Value;
		}

		#endregion

		#region Propriedades

		public string Value
		{
			get => (string)GetValue(ValueProperty);
		    set => SetValue(ValueProperty, value);
		}

		/// <summary>
		/// Only exposes the limit; nothing in this class shortens or checks Value against it.
		/// </summary>
		public int MaxLength => Parameter.MaxLength;

		#endregion

		#region Métodos Públicos

		public override void ApplyChanges()
		{
			// Writes the edited string back as it is, with no length check here.
			Property.Value = Value;
		}

		#endregion
	}
}
