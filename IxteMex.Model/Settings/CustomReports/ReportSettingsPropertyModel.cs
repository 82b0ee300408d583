/*
 * Base for the models that edit one report settings property. It keeps the property it was built
 * from, exposes that property's parameter and the parameter's Label, and leaves ApplyChanges to
 * each subclass. Subclasses copy the value out at construction and write it back in ApplyChanges,
 * so edits stay in the model until that call.
 */
using System;
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.CashServer.Services.Data.ReportSettings.CustomReports;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings.CustomReports;

namespace IxteMex.Model.Settings.CustomReports
{
	/// <summary>
	/// TPropertyModel is the concrete subclass itself, passed on to DisposableModelBase.
	/// </summary>
	internal abstract class ReportSettingsPropertyModel<TReportSettingsProperty, TReportParameter, TPropertyModel> : DisposableModelBase<TPropertyModel>, IReportSettingsPropertyModel
		where TReportSettingsProperty : ReportSettingsProperty<TReportParameter>
		where TReportParameter : ReportParameter
		where TPropertyModel : ReportSettingsPropertyModel<TReportSettingsProperty, TReportParameter, TPropertyModel>
	{
		#region Campos e Constantes

		private readonly TReportSettingsProperty property;

		#endregion

		#region Construtores

		protected ReportSettingsPropertyModel(TReportSettingsProperty property)
		{
			if (property == null) throw new ArgumentNullException(nameof(property));
			this.property = property;
		}

		#endregion

		#region Propriedades

		public string Label => this.Parameter.Label;

		protected TReportSettingsProperty Property => this.property;

		/// <summary>
		/// Read through the property on each access rather than stored separately.
		/// </summary>
		protected TReportParameter Parameter => this.property.Parameter;

		#endregion

		#region Métodos Públicos

		/// <summary>
		/// Implementations write the edited values back into Property.
		/// </summary>
		public abstract void ApplyChanges();

		#endregion
	}
}
