/*
 * Declares the login screen state: pin pad input, progress and hint visibility, current reserves,
 * license details, an image and a keyboard input flag.
 */
using System;
using System.Windows.Media.Imaging;
using Brarovo.CashServer.Services.Core;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Reserves;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces {
    public interface ILoginModel : IDisposable {
        bool LoginDisabled { get; }

        string ProgressText { get; set; }

        bool HintVisible { get; set; }

        bool ProgressBarVisible { get; set; }

        BlockPageType BlockPage { get; }

        IReadOnlyObservableCollection<IReserveModel> CurrentReserves { get; }

        string LicenseExpiration { get; }

        string CompanyNameByLicense { get; }

        IDigitStringValueInputModel PinpadNumpadState { get; }

        BitmapImage BrarovoImage { get; set; }
        
        bool IsKeyboardInput { get; set; }

        /// <summary>
        /// Returns an IDisposable, so a caller can hold the suspension inside a using block.
        /// </summary>
        IDisposable WithSuspendedLogin();

        bool CanViewTechSupport { get; }
    }
}
