/*
 * Declares the state for editing a customer's referrer: authorization data, phone and email
 * inputs, and saved and can-save flags.
 */
using System;
using Brarovo.CashServer.Services.Data.BraratroCard51;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces {
    public interface ICustomerReferrerEditModel : IDisposable {
        AuthorizationData CustomerAuthData { get; }
        bool ReferrerExist { get; set; }
        string Phone { get; set; }
        string Email { get; set; }
        bool IsSaved { get; set; }
        bool CanBeSaved { get; }
    }
}
