/*
 * Describes a card-number entry screen as a digit-string input state plus an OK-button flag; it is
 * IDisposable, so whoever creates the model must dispose it.
 */
using System;

using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.BraratroCard51
{
    public interface IBraratroCard51AuthModel : IDisposable
    {
        IDigitStringValueInputModel CardNumberNumpadState { get; }

        bool IsOkButtonEnabled { get; }
    }
}
