/*
 * Shared base for the cafe session open and close wizards. It holds the injected session settings,
 * an optional link to an operational-day wizard, and three bindable values that the concrete
 * wizards and their callers read and write: the step number, the current step and whether Finish
 * is allowed.
 */
using System.Windows;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement;

namespace IxteMex.Model.CafeSession
{
    internal abstract class CafeSessionWizardModel : 
        DisposableModelBase<CafeSessionWizardModel>,
        ICafeSessionWizardModel
    {
        /// <summary>
        /// Step numbering starts at 1 by default, so a new wizard reports its first step without
        /// any setter call.
        /// </summary>
        public static readonly DependencyProperty StepNumberProperty =
            Register<int>(o => o.StepNumber, 1);

        public static readonly DependencyProperty CurrentStepProperty =
            Register<CafeSessionWizardStep>(o => o.CurrentStep);

        public IOperationalDayWizardModel OperationalDayWizardModel { get; set; }

        public ICafeSessionSettings CafeSessionSettings { get; }

        protected CafeSessionWizardModel(ICafeSessionSettings cafeSessionSettings)
        {
            CafeSessionSettings = cafeSessionSettings;
        }

        public int StepNumber
        {
            get { return (int)GetValue(StepNumberProperty); }
            set { SetValue(StepNumberProperty, value); }
        }

        public CafeSessionWizardStep CurrentStep
        {
            get { return (CafeSessionWizardStep)GetValue(CurrentStepProperty); }
            set { SetValue(CurrentStepProperty, value); }
        }

        /// <summary>
        /// No default is given here, so the bool is false and Finish stays disabled until a caller
        /// sets it.
        /// </summary>
        public static readonly DependencyProperty CanGoFinishProperty =
            Register<bool>(o => o.CanGoFinish);

        public bool CanGoFinish
        {
            get { return (bool)GetValue(CanGoFinishProperty); }
            set { SetValue(CanGoFinishProperty, value); }
        }
    }
}
