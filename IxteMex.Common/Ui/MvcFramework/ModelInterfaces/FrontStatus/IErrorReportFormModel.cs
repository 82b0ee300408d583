/*
 * Disposable form model holding error report text, previous steps, an HResult code, a user comment
 * and a settable CanExit flag.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.FrontStatus
{
    using System;

    public interface IErrorReportFormModel : IDisposable
    {
        string UnhandledException { get; set; }

        string PreviousSteps { get; set; }

        int HResult { get; set; }

        bool CanExit { get; set; }

        string Comments { get; set; }
    }
}
