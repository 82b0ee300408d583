using System.Linq;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession;

namespace IxteMex.Controllers {
    internal abstract partial class CafeSessionController {
        /// <summary>The steps skipped when attendances cannot or need not be confirmed.</summary>
        private static readonly CafeSessionWizardStep[] EmployeeAttendancesSteps = {
            CafeSessionWizardStep.CheckEmployeeAttendances,
            CafeSessionWizardStep.SetTimeEmployeeAttendances,
            CafeSessionWizardStep.CloseEmployeeAttendances,
            CafeSessionWizardStep.EmployeeAttendancesReport
        };

        /// <summary>
        /// Makes the wizard's steps of the given types (null: the employee attendance steps) active
        /// or skipped, then recounts the current step number and whether finishing is offered, as
        /// setting CurrentStep does.
        /// </summary>
        protected void SkipSteps(CafeSessionWizardStep[] stepTypes, bool isActive) {
            var types = stepTypes ?? EmployeeAttendancesSteps;
            foreach (var step in steps.Where(step => types.Contains(step.StepType))) {
                step.IsActive = isActive;
            }
            if (currentStepIndex < 0) {
                return;
            }
            cafeSessionWizardModel.StepNumber = steps.Take(currentStepIndex + 1).Count(step => step.IsActive);
            cafeSessionWizardModel.CanGoFinish = steps.Skip(currentStepIndex + 1).All(step => !step.IsActive);
        }
    }
}
