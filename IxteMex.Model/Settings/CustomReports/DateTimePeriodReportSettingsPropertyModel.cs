/*
 * Edits a report's begin/end period as two dependency properties that are copied from the settings
 * property at construction and written back only by ApplyChanges. Change callbacks keep Begin no
 * later than End: when one edit crosses the other bound, the other bound is shifted by whole days
 * so that it lies past the edited one.
 */
using System;
using System.Windows;
using Brarovo.CashServer.Services.Data.ReportSettings.CustomReports;
using Brarovo.CashServer.Services.Data.Reports;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings.CustomReports;
using Brarovo.Framework;

namespace IxteMex.Model.Settings.CustomReports
{
	internal class DateTimePeriodReportSettingsPropertyModel: ReportSettingsPropertyModel<DateTimePeriodReportSettingsProperty, DateTimePeriodReportParameter, DateTimePeriodReportSettingsPropertyModel>, IDateTimePeriodReportSettingsPropertyModel
	{
		#region Construtores

		internal DateTimePeriodReportSettingsPropertyModel(DateTimePeriodReportSettingsProperty property) : base(property)
		{
			this.Begin = Property.Begin;
			this.End = Property.End;
		}

		#endregion

		#region Métodos Públicos

		public override void ApplyChanges()
		{
			Property.Begin = this.Begin;
			Property.End = this.End;
		}

		#endregion

		#region Métodos Privados

		/// <summary>
		/// Example: Begin on day 10 and End on day 7 give a gap of 3 days, so End moves forward 4
		/// days to day 11. A sub-day gap gives Days = 0 and still moves End by one day, which is
		/// then past Begin, so EndChanged returns without change.
		/// </summary>
		private void BeginChanged()
		{
			if (this.Begin <= this.End) return;
			int periodInDays = (this.Begin - this.End).Days;
			this.End = this.End.AddDays(periodInDays + 1);
		}

		/// <summary>
		/// Days is negative here. Example: End on day 7 and Begin on day 10 give -3, so Begin moves
		/// back 4 days to day 6.
		/// </summary>
		private void EndChanged()
		{
			if (this.End >= this.Begin) return;
		    int periodInDays = (this.End - this.Begin).Days;
		    this.Begin = this.Begin.AddDays(periodInDays - 1);
		}

		private static void BeginChanged_UpdateCache(DateTimePeriodReportSettingsPropertyModel self, DpChangedEventArgs<DateTime> e)
		{
			self.BeginChanged();
		}

		private static void EndChanged_UpdateCache(DateTimePeriodReportSettingsPropertyModel self, DpChangedEventArgs<DateTime> e)
		{
			self.EndChanged();
		}

		#endregion

		#region Campos e Constantes

		/// <summary>
		/// These callbacks run on every change of Begin or End, including the assignments in the
		/// constructor and the corrections made by the callbacks themselves.
		/// </summary>
		public static readonly DependencyProperty BeginProperty = Register<DateTime>(
			o => o.Begin, BeginChanged_UpdateCache);
		public static readonly DependencyProperty EndProperty = Register<DateTime>(
			o => o.End, EndChanged_UpdateCache);

		#endregion

		#region Propriedades

		public DateTime Begin
		{
			get => (DateTime)GetValue(BeginProperty);
		    set => SetValue(BeginProperty, value);
		}

		public DateTime End
		{
			get => (DateTime)GetValue(EndProperty);
		    set => SetValue(EndProperty, value);
		}

		#endregion
	}
}
