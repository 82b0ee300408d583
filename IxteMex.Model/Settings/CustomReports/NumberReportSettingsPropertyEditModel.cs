/*
 * Pairs a number property model with a value-input model that the property builds at construction
 * from its own kind, limits and current value. Dispose disposes only that input model, which this
 * object created; the property model is not disposed here.
 */
using System;
using Brarovo.CashServer.Services.Data.Reports;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings.CustomReports;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Model.Settings.CustomReports
{
	internal sealed class NumberReportSettingsPropertyEditModel : INumberReportSettingsPropertyEditModel, IDisposable
	{
		#region Campos e Constantes

		private readonly INumberReportSettingsPropertyModel property;
		private readonly IBaseDecimalValueInputModel valueInput;

		#endregion

		#region Construtores

		internal NumberReportSettingsPropertyEditModel(INumberReportSettingsPropertyModel property)
		{
			if (property == null) throw new ArgumentNullException(nameof(property));

			this.property = property;
			// The input starts from the property's current Value and the parameter's min and max.
			this.valueInput = property.CreateValueInputModel();
		}

		#endregion

		#region Propriedades

		public INumberReportSettingsPropertyModel Property => this.property;

		public IBaseDecimalValueInputModel ValueInput => this.valueInput;
		#endregion

		#region Implementação de IDisposable

		public void Dispose()
		{
			valueInput.Dispose();
		}

		#endregion
	}
}
