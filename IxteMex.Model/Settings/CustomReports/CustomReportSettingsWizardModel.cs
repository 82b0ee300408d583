/*
 * Drives a step-by-step editor over the pages of a custom report's settings, with one step model
 * per kept page. The constructor filters the pages, builds the read-only step list, makes the
 * first step current and starts a static tracker. The tracker recomputes the read-only
 * CanGoNextStep and CanGoPreviousStep flags whenever CurrentStep changes. NextStep and
 * PreviousStep check those flags and move CurrentStep by one position in the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data.ReportSettings.CustomReports;
using Brarovo.CashServer.Services.Data.Reports;
using Brarovo.Data;
using DateTimePeriodReportParameter = Brarovo.CashServer.Services.Data.Reports.DateTimePeriodReportParameter;
using Brarovo.Framework.Data;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings.CustomReports;
using Brarovo.Framework;

namespace IxteMex.Model.Settings.CustomReports
{
	internal sealed class CustomReportSettingsWizardModel : DisposableModelBase<CustomReportSettingsWizardModel>, ICustomReportSettingsWizardModel
	{
		#region Campos e Constantes

		private readonly string title;
		private readonly bool canCancelSettings;
		private readonly ReadOnlyCollection<ICustomReportSettingsStepModel> steps;

		#region Dependency Properties

		public static readonly DependencyProperty CurrentStepProperty = Register<ICustomReportSettingsStepModel>(o => o.CurrentStep);

		private static readonly DependencyPropertyKey CanGoNextStepPropertyKey = RegisterReadOnly<Boolean>(o => o.CanGoNextStep);
		public static readonly DependencyProperty CanGoNextStepProperty = CanGoNextStepPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey CanGoPreviousStepPropertyKey = RegisterReadOnly<Boolean>(o => o.CanGoPreviousStep);
		public static readonly DependencyProperty CanGoPreviousStepProperty = CanGoPreviousStepPropertyKey.DependencyProperty;

		#endregion
		
		#endregion

		#region Métodos Privados

		/// <summary>
		/// CanGoNextStep is false on the last step and CanGoPreviousStep is false on the first
		/// step, so with a single step both are false; the steps are compared by reference.
		/// </summary>
		[UsedImplicitly]
		private static readonly DependenciesTracker<CustomReportSettingsWizardModel> Tracker =
			new DependenciesTracker<CustomReportSettingsWizardModel>()
				.AddDependency(CanGoNextStepPropertyKey, m => m.steps.Last() != m.CurrentStep, CurrentStepProperty)
				.AddDependency(CanGoPreviousStepPropertyKey, m => m.steps.First() != m.CurrentStep, CurrentStepProperty);

		#endregion

		#region Construtores

		internal CustomReportSettingsWizardModel(string title, CustomReportSettings settings, bool canCancelSettings, bool canSelectPeriod)
		{
			if (title == null) throw new ArgumentNullException(nameof(title));
			if (settings == null) throw new ArgumentNullException(nameof(settings));

			this.title = title;
			this.canCancelSettings = canCancelSettings;
			// A page is kept if period selection is allowed, if it has any count of parameters
			// other than one, or if its lone parameter is not a date-time period; with
			// canSelectPeriod false, a page holding only a period parameter is dropped, but a page
			// with a period plus one more parameter stays.
			this.steps = AddCollectionWithDisposableItems(settings.Pages
				.Where(page => canSelectPeriod ||
							page.Parameters.Count() != 1 ||
							!(page.Parameters.Single() is DateTimePeriodReportParameter))
				.Select(page => new CustomReportSettingsStepModel(settings, page))
				.ToList<ICustomReportSettingsStepModel>()
				.AsReadOnly());

			// Reached when settings has no pages or the filter removed every page, for example
			// when all pages hold only a period parameter and canSelectPeriod is false.
			if (this.steps.IsEmpty()) throw new ArgumentException("Settings contains no pages");
			this.CurrentStep = this.steps.First();

			StartTracking(Tracker);
		}

		#endregion

		#region Propriedades

		public string Title => this.title;

		public IEnumerable<ICustomReportSettingsStepModel> Steps => this.steps;

		public bool CanCancelSettings => this.canCancelSettings;
		
		#endregion

		#region Métodos Públicos

		public void NextStep()
		{
			// The flag check keeps currentStepIndex + 1 inside the list.
			if (!CanGoNextStep) throw new InvalidOperationException();
			int currentStepIndex = this.steps.IndexOf(CurrentStep);
			CurrentStep = this.steps[currentStepIndex + 1];
		}

		public void PreviousStep()
		{
			// The flag check keeps currentStepIndex - 1 at zero or above.
			if (!CanGoPreviousStep) throw new InvalidOperationException();
			int currentStepIndex = this.steps.IndexOf(CurrentStep);
			CurrentStep = this.steps[currentStepIndex - 1];
		}

		/// <summary>
		/// The setter is public and accepts any step; for a value not in Steps, IndexOf returns -1,
		/// so NextStep would move to the first step.
		/// </summary>
		public ICustomReportSettingsStepModel CurrentStep
		{
			get => (ICustomReportSettingsStepModel)GetValue(CurrentStepProperty);
		    set => SetValue(CurrentStepProperty, value);
		}

		public bool CanGoNextStep => (bool)GetValue(CanGoNextStepProperty);

		public bool CanGoPreviousStep => (bool)GetValue(CanGoPreviousStepProperty);

		#endregion
	}
}
