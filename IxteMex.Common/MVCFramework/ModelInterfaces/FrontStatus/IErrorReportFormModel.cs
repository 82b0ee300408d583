/*
 * Declares the editable fields of an error report form: exception text, previous steps, HResult,
 * comments and permission to exit.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.FrontStatus
{
	public interface IErrorReportFormModel
	{
		string UnhandledException { get; set; }

		string PreviousSteps { get; set; }

		int HResult { get; set; }

		bool CanExit { get; set; }

		string Comments { get; set; }
	}
}
