/*
 * Describes a verification-code screen bound to an order and a phone number. A digit-string input
 * state collects the code, and settable counters record how many codes were sent and how many
 * checks were made. Another member starts a timeout on the send-code button; the remaining
 * read-only members report the timeout and whether each button is enabled. The model is
 * IDisposable.
 */
using System;

using Brarovo.CashServer.Services.Data.Orders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.BraratroCard51
{
    public interface IBraratroCard5VerificationModel : IDisposable
    {
        IDigitStringValueInputModel VerificationCodeNumpadState { get; }
        /// <summary>
        /// Settable and separate from the numpad input, so the code being checked can be stored
        /// apart from what the user types.
        /// </summary>
        string CurrentVerificationCode { get; set; }
        /// <summary>
        /// Both counters are settable and are kept on the model, so their values last as long as
        /// the model does.
        /// </summary>
        int SentVerificationCodesCount { get; set; }
        int TryVerifyCurrentCodeCount { get; set; }
        IBaseOrder Order { get; }
        string PhoneNumber { get; }
        /// <summary>
        /// Takes the timeout in whole seconds; SendVerificationCodeButtonTimeoutSec exposes a value
        /// in that same unit.
        /// </summary>
        void StartSendVerificationCodeButtonTimeout(int timeoutSec);

        bool IsOkButtonEnabled { get; }
        bool IsSendVerificationCodeButtonEnabled { get; }
        int SendVerificationCodeButtonTimeoutSec { get; }
    }
}
