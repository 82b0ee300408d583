/*
 * Describes a certificate activation screen: a card number entered through a digit-string input
 * state, the order being worked on, a settable full-keyboard toggle, OK-button availability and
 * settable authorization data. The model is IDisposable, so its owner must release it when the
 * screen closes.
 */
using System;

using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.BraratroCard51
{
    public interface IBraratroCard5CertificateActivationModel : IDisposable
    {
        IDigitStringValueInputModel CardNumberNumpadState { get; }
        IBaseOrder Order { get; }

        /// <summary>
        /// Settable, unlike the numpad state and the order, so the keyboard kind can be switched
        /// while the screen is open.
        /// </summary>
        bool ShowFullKeyboard { get; set; }
        bool IsOkButtonEnabled { get; }

        /// <summary>
        /// One of only two settable members here, so authorization data can be stored on the model
        /// after it is built.
        /// </summary>
        AuthorizationData AuthData { get; set; }
    }
}
