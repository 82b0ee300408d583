/*
 * Routes the custom-report settings wizard's UI events to its models. Step navigation goes
 * straight to the wizard model, date, time and number edits open a popup and write back its
 * result, and counteragent edits run a user search. Every handler takes the model from the event
 * arguments rather than from a field, so one controller serves whichever property raised the
 * event. Edits stay pending on the property models until Complete applies them all and closes the
 * popup with an Ok result.
 */
using System.Linq;
using Brarovo.CashServer.Services.Data.Reports;
using IxteMex.Api;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings.CustomReports;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers.Settings
{
    internal sealed class CustomReportSettingsWizardController : PopupController
    {
        /// <summary>
        /// Subscriptions are made once here for the controller's lifetime, and each handler
        /// receives its target model through ModelEventArgs.
        /// </summary>
        internal CustomReportSettingsWizardController(IPopup control) : base(control)
        {
            Events.CustomReportSettingsWizardNextStep += NextStep;
            Events.CustomReportSettingsWizardPreviousStep += PreviousStep;
            Events.CustomReportSettingsWizardComplete += Complete;

            Events.DateTimePeriodReportSettingsPropertyChangeBeginDate += ChangeBeginDate;
            Events.DateTimePeriodReportSettingsPropertyChangeBeginTime += ChangeBeginTime;
            Events.DateTimePeriodReportSettingsPropertyChangeEndDate += ChangeEndDate;
            Events.DateTimePeriodReportSettingsPropertyChangeEndTime += ChangeEndTime;

            Events.NumberReportSettingsPropertyChangeValue += ChangeNumber;

            Events.CounteragentsReportSettingsPropertyChangeSelectedCounteragent += ChangeSelectedCounteragent;
            Events.CounteragentsReportSettingsPropertyChangeIsAllCounteragentsSelected += ChangeIsAllCounteragentsSelected;
        }

        private void NextStep(object sender, ModelEventArgs<ICustomReportSettingsWizardModel> args)
        {
            args.Model.NextStep();
        }

        private void PreviousStep(object sender, ModelEventArgs<ICustomReportSettingsWizardModel> args)
        {
            args.Model.PreviousStep();
        }

        private void Complete(object sender, ModelEventArgs<ICustomReportSettingsWizardModel> args)
        {
            // Flattens every step's properties and applies each one's pending change before the
            // popup closes, so the Ok result is returned only after all values are committed.
            args.Model.Steps.SelectMany(step => step.Properties).ForEach(property => property.ApplyChanges());
            ClosePopup(Common.MessageBox.DialogResult.Ok);
        }

        private void ChangeBeginDate(object sender, ModelEventArgs<IDateTimePeriodReportSettingsPropertyModel> args)
        {
            var model = args.Model;
            var date = ViewManager.ShowDatePopup(model.Begin);
            // A null result from the popup leaves Begin as it was; the other date, time and number
            // handlers below follow the same rule.
            model.Begin = date ?? model.Begin;
        }

        private void ChangeBeginTime(object sender, ModelEventArgs<IDateTimePeriodReportSettingsPropertyModel> args)
        {
            var model = args.Model;
            var date = ViewManager.ShowDateTimePopup(model.Begin, CommonUILocalResources.ChooseTime);
            model.Begin = date ?? model.Begin;
        }

        private void ChangeEndDate(object sender, ModelEventArgs<IDateTimePeriodReportSettingsPropertyModel> args)
        {
            var model = args.Model;
            var date = ViewManager.ShowDatePopup(model.End);
            model.End = date ?? model.End;
        }

        private void ChangeEndTime(object sender, ModelEventArgs<IDateTimePeriodReportSettingsPropertyModel> args)
        {
            var model = args.Model;
            var date = ViewManager.ShowDateTimePopup(model.End, CommonUILocalResources.ChooseTime);
            model.End = date ?? model.End;
        }

        private void ChangeNumber(object sender, ModelEventArgs<INumberReportSettingsPropertyModel> args)
        {
            var model = args.Model;
            var value = ViewManager.ShowNumberReportSettingsPropertyEditPopup(model);
            model.Value = value ?? model.Value;
        }

        private void ChangeSelectedCounteragent(object sender, ModelEventArgs<ICounteragentsReportSettingsPropertyModel> args)
        {
            ChangeCounteragent(args.Model);
        }

        private void ChangeIsAllCounteragentsSelected(object sender, ModelEventArgs<ICounteragentsReportSettingsPropertyModel> args)
        {
            var model = args.Model;
            // Searches only when nothing is selected yet; with a counteragent already chosen, the
            // toggle does nothing here.
            if (model.SelectedCounteragent != null) return;
            ChangeCounteragent(model);
        }

        private void ChangeCounteragent(ICounteragentsReportSettingsPropertyModel property)
        {
            var userResult = Controllers.GetUserOperation().SearchUser(property.CounteragentType.ToUserType(), ReportLocalResources.CounteragentChoosingListTitle, null);
            // A null search result keeps the previous selection, and the all-counteragents flag is
            // then derived from it: cancelling the search with nothing chosen leaves
            // SelectedCounteragent null and the flag true, while picking a user sets the flag
            // false.
            property.SelectedCounteragent = userResult == null ? property.SelectedCounteragent : userResult.User;
            property.IsAllCounteragentsSelected = property.SelectedCounteragent == null;
        }
    }
}
