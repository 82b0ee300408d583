/*
 * Edits the begin and end of a time-interval settings step through date and time popups. Its
 * handlers are attached only while the step is current: OnEnterStep subscribes them and
 * OnLeaveStep removes the same four, so the two calls must come in pairs or handlers accumulate.
 */
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces.Settings;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers.Settings
{
    internal class TimeIntervalStepController : StepController<ITimeIntervalSettingsStepModel>, ITimeIntervalStepController
    {
        public TimeIntervalStepController(ITimeIntervalSettingsStepModel model)
            : base (model)
        {}

        public override void OnEnterStep()
        {
            base.OnEnterStep();

            Events.ChangeBeginDate += Events_ChangeBeginDate;
            Events.ChangeBeginTime += Events_ChangeBeginTime;
            Events.ChangeEndDate += Events_ChangeEndDate;
            Events.ChangeEndTime += Events_ChangeEndTime;
        }

        /// <summary>
        /// Handlers are detached before the base hook runs, the reverse of OnEnterStep, which calls
        /// the base first.
        /// </summary>
        public override void OnLeaveStep()
        {
            Events.ChangeBeginDate -= Events_ChangeBeginDate;
            Events.ChangeBeginTime -= Events_ChangeBeginTime;
            Events.ChangeEndDate -= Events_ChangeEndDate;
            Events.ChangeEndTime -= Events_ChangeEndTime;

            base.OnLeaveStep();
        }

        private void Events_ChangeEndTime(object sender, ModelEventArgs<ITimeIntervalSettingsStepModel> e)
        {
            // Each handler ignores the event's model and edits this step's own Model; a null popup
            // result keeps the current value.
            Model.End = ViewManager.ShowDateTimePopup(Model.End, CommonUILocalResources.ChooseTime) ?? Model.End;
        }

        private void Events_ChangeEndDate(object sender, ModelEventArgs<ITimeIntervalSettingsStepModel> e)
        {
            Model.End = ViewManager.ShowDatePopup(Model.End) ?? Model.End;
        }

        private void Events_ChangeBeginTime(object sender, ModelEventArgs<ITimeIntervalSettingsStepModel> e)
        {
            Model.Begin = ViewManager.ShowDateTimePopup(Model.Begin, CommonUILocalResources.ChooseTime) ?? Model.Begin;
        }

        private void Events_ChangeBeginDate(object sender, ModelEventArgs<ITimeIntervalSettingsStepModel> e)
        {
            Model.Begin = ViewManager.ShowDatePopup(Model.Begin) ?? Model.Begin;
        }
    }
}
