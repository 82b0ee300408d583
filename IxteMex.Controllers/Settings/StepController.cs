/*
 * Generic base for settings step controllers that holds the step model given at construction and
 * offers empty enter and leave hooks.
 */
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Settings;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces.Settings;

namespace IxteMex.Controllers.Settings
{
    public class StepController<TStepModel> : Controller, IStepController
        where TStepModel : ISettingsStepModelBase
    {
        private readonly TStepModel model;

        public TStepModel Model
        {
            get { return model; }
        }

        public StepController(TStepModel model)
        {
            this.model = model;
        }

        /// <summary>
        /// Overrides can attach handlers here and detach them in OnLeaveStep.
        /// </summary>
        public virtual void OnEnterStep(){}
        public virtual void OnLeaveStep() {}
    }
}
