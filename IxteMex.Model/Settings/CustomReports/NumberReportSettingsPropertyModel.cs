/*
 * Edits a numeric report parameter whose kind is integer, amount or money. Value is copied from
 * the settings property at construction and written back by ApplyChanges. A static tracker
 * recomputes the read-only StringValue from Value each time Value changes, formatting by kind.
 * CreateValueInputModel builds an input model matching the same kind. Any other kind makes both
 * the formatter and the factory throw.
 */
using System;
using System.Globalization;
using System.Windows;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.CashServer.Services.Data.ReportSettings.CustomReports;
using Brarovo.Data;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings.CustomReports;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;
using Brarovo.Framework;
using Brarovo.Framework.Common.Currency;
using NumberReportParameter = Brarovo.CashServer.Services.Data.Reports.NumberReportParameter;
using NumberReportParameterKind = Brarovo.CashServer.Services.Data.Reports.NumberReportParameterKind;

namespace IxteMex.Model.Settings.CustomReports
{
	internal sealed class NumberReportSettingsPropertyModel : ReportSettingsPropertyModel<NumberReportSettingsProperty, NumberReportParameter, NumberReportSettingsPropertyModel>, INumberReportSettingsPropertyModel
	{
		#region Campos e Constantes

		#region Dependency Properties

		public static readonly DependencyProperty ValueProperty = Register<decimal>(o => o.Value);

		private static readonly DependencyPropertyKey StringValuePropertyKey = RegisterReadOnly<String>(o => o.StringValue);
		public static readonly DependencyProperty StringValueProperty = StringValuePropertyKey.DependencyProperty;

		#endregion
		
		#endregion

		#region Métodos Privados

		/// <summary>
		/// The tracker makes StringValue depend only on ValueProperty, so changes made any other
		/// way do not refresh it.
		/// </summary>
		[UsedImplicitly]
		private static readonly DependenciesTracker<NumberReportSettingsPropertyModel> Tracker =
			new DependenciesTracker<NumberReportSettingsPropertyModel>()
				.AddDependency(StringValuePropertyKey, m => m.CalculateStringValue(), ValueProperty);

		/// <summary>
		/// Uses the current culture. For example, 1234.56 gives "1,235" for Integer with "n0" and
		/// "1,234.560" for Amount with "n3" under an English culture. Money goes to CurrencyHelper.
		/// </summary>
		private string CalculateStringValue()
		{
			switch (this.Parameter.ParameterKind)
			{
				case NumberReportParameterKind.Integer:
					return this.Value.ToString("n0", CultureInfo.CurrentCulture);
				case NumberReportParameterKind.Amount:
					return this.Value.ToString("n3", CultureInfo.CurrentCulture);
				case NumberReportParameterKind.Money:
					return CurrencyHelper.MoneyToString(this.Value, false, true);
				default:
					throw new Exception($"Parameter kind '{this.Parameter.ParameterKind}' not supported");
			}
		}

		#endregion

		#region Construtores

		internal NumberReportSettingsPropertyModel(NumberReportSettingsProperty property) : base(property)
		{
			// Value is set before StartTracking so that the tracker starts from the copied value.
			this.Value = property.Value;
			StartTracking(Tracker);
		}

		#endregion

		#region Propriedades

		public NumberReportParameterKind ParameterKind => Parameter.ParameterKind;

		/// <summary>
		/// Integer and Amount both use the number input, in Count and Weight mode, and Money uses
		/// the money input. Each is given the parameter's max, then its min, then the current
		/// Value.
		/// </summary>
		public IBaseDecimalValueInputModel CreateValueInputModel()
		{
			switch (this.Parameter.ParameterKind)
			{
				case NumberReportParameterKind.Integer:
					return ModelFactory.GetNumberValueInput(NumberValueInputModelMode.Count, this.Parameter.MaxValue,
						this.Parameter.MinValue, this.Value, false);
				case NumberReportParameterKind.Amount:
					return ModelFactory.GetNumberValueInput(NumberValueInputModelMode.Weight, this.Parameter.MaxValue,
						this.Parameter.MinValue, this.Value, false);
				case NumberReportParameterKind.Money:
					return ModelFactory.GetMoneyValueInput(this.Parameter.MaxValue, this.Parameter.MinValue, this.Value);
				default:
					throw new Exception($"Parameter kind '{this.Parameter.ParameterKind}' not supported");
			}
		}

		#endregion

		#region Métodos Públicos

		public override void ApplyChanges()
		{
			Property.Value = this.Value;
		}

		public decimal Value
		{
			get => (decimal)GetValue(ValueProperty);
		    set => SetValue(ValueProperty, value);
		}

		public string StringValue => (String)GetValue(StringValueProperty);

		#endregion
	}
}
