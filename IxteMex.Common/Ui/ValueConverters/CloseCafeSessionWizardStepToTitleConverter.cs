/*
 * Maps each CafeSessionWizardStep value to a localized title from CashPageLocalResources for
 * display through WPF bindings. Convert switches over the bound step and returns the matching
 * resource string, and some steps share the same title. The conversion is one-way: ConvertBack
 * always throws, so the converter only suits bindings that never write back to the source.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.Ui.ValueConverters
{
    /// <summary>
    /// Конвертер для приведения названий шагов закрытия смены к отображаемому названиию.
    /// </summary>
    [ValueConversion(typeof(CafeSessionWizardStep), typeof(string))]
    internal sealed class CloseCafeSessionWizardStepToTitleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The bound value is unboxed straight to the enum, so a null value throws here instead
            // of reaching the switch.
            switch ((CafeSessionWizardStep)value)
            {
                case CafeSessionWizardStep.WaiterDebt:
                    return CashPageLocalResources.Step0WaitersDebts;
                case CafeSessionWizardStep.UnclosedOrders:
                    return CashPageLocalResources.Step1UnclosedOrders;
                case CafeSessionWizardStep.PreliminaryOrders:
                    return CashPageLocalResources.StepPreliminaryOrders;
                // Recalculate and RecalculateCashDrawer both return Step2Recalculate, so the two
                // steps cannot be told apart by their title alone.
                case CafeSessionWizardStep.Recalculate:
                    return CashPageLocalResources.Step2Recalculate;
                case CafeSessionWizardStep.RecalculateCashDrawer:
                    return CashPageLocalResources.Step2Recalculate;
                // PayOutCashDrawer and CloseSession both show the Step3TakingCash title, while
                // CloseSessionWithoutPayOut uses StepClosingSession.
                case CafeSessionWizardStep.PayOutCashDrawer:
                    return CashPageLocalResources.Step3TakingCash;
                case CafeSessionWizardStep.Reports:
                    return CashPageLocalResources.Step6Reports;
                case CafeSessionWizardStep.CloseSession:
                    return CashPageLocalResources.Step3TakingCash;
                case CafeSessionWizardStep.CloseSessionWithoutPayOut:
                    return CashPageLocalResources.StepClosingSession;
                case CafeSessionWizardStep.PersonalSessions:
                    return CashPageLocalResources.Step4VerifyPersonal;
                case CafeSessionWizardStep.Shutdown:
                    return CashPageLocalResources.Step11Shutdown;
                case CafeSessionWizardStep.CloseEmployeeAttendances:
                    return CashPageLocalResources.Step7CloseEmployeeAttendances;
                case CafeSessionWizardStep.CheckEmployeeAttendances:
                    return CashPageLocalResources.Step8CheckEmployeeAttendances;
                case CafeSessionWizardStep.SetTimeEmployeeAttendances:
                    return CashPageLocalResources.Step9SetTimeEmployeeAttendances;
                case CafeSessionWizardStep.EmployeeAttendancesReport:
                    return CashPageLocalResources.Step10EmployeeAttendancesReport;
                case CafeSessionWizardStep.PrintXReport:
                    return CashPageLocalResources.Step1PrintXReport;
                case CafeSessionWizardStep.CheckXReport:
                    return CashPageLocalResources.Step2CheckXReport;
                case CafeSessionWizardStep.PayIn:
                    return CashPageLocalResources.StepPayIn;
            }
            // Reached for any enum value without a case above, including numbers cast into the
            // enum that name no member; the exception carries the parameter name "value".
            throw new ArgumentOutOfRangeException("value");
        }

        /// <summary>
        /// Always throws NotSupportedException, so a TwoWay or OneWayToSource binding through this
        /// converter fails on write-back.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
