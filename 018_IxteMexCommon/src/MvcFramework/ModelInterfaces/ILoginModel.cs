/*
 * Declares disposable login screen state: block page type, current reserves, pinpad input state,
 * license and progress texts, and flags for hint, progress bar and keyboard input.
 */
using System;
using System.Windows.Media.Imaging;
using Brarovo.CashServer.Services.Core;
using IxteMex.Common.Core.Collections;
using IxteMex.Common.MVCFramework.ModelInterfaces.Reserves;
using IxteMex.Common.MVCFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	public interface ILoginModel : IDisposable
	{
		bool LoginDisabled { get; }
		BlockPageType BlockPage { get; }
		IReadOnlyObservableCollection<IReserveModel> CurrentReserves { get; }
		IDigitStringValueInputModel PinpadNumpadState { get; }
		/// <summary>
		/// Returns an IDisposable, so a caller can scope the suspension in a using block.
		/// </summary>
		IDisposable WithSuspendedLogin();
		bool CanViewTechSupport { get; }
		string LicenseExpiration { get; }
		string ProgressText { get; set; }
		bool HintVisible { get; set; }
		bool ProgressBarVisible { get; set; }
		string CompanyNameByLicense { get; }
		BitmapImage BrarovoImage { get; set; }
		bool IsKeyboardInput { get; set; }
	}
}
