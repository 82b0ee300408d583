/*
 * Describes a certificate authorization screen as a digit-string card-number input plus a settable
 * full-keyboard toggle; it is IDisposable and has no OK-button flag.
 */
using System;

using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.BraratroCard51
{
    public interface IBraratroCardCertificateAuthModel : IDisposable
    {
        IDigitStringValueInputModel CardNumberNumpadState { get; }

        bool ShowFullKeyboard { get; set; }
    }
}
