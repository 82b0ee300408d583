/*
 * Disposable editor for a customer's secondary data: emails, birthdate, gender, creation and last
 * order dates, three notification opt-ins, and personal data consent with its periods.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface ICustomerAdditionalInfoModel : IDisposable
    {
        PersonalDataProcessingSettings Settings { get; }

        bool CanEditConsent { get; }

        string EmailEditValue { get; set; }

        string Email { get; set; }

        ObservableCollectionEx<IEmailModel> Emails { get; set; }

        DateTime? Birthdate { get; set; }

        Brarovo.CashServer.Services.Data.Gender Gender { get; set; }

        DateTime? CreationDate { get; set; }

        DateTime? LastOrderDate { get; set; }

        bool ReceivesOrderStatusNotifications { get; set; }

        bool ReceivesLoyaltySystemNotifications { get; set; }

        bool ReceivesPromotionalNotifications { get; set; }

        /// <summary>
        /// Nullable bool, so consent can be yes, no or unset; the read-only Status gives a
        /// PersonalDataConsent value next to it.
        /// </summary>
        bool? PersonalDataConsent { get; set; }

        /// <summary>
        /// Consent and processing periods are each a pair of nullable dates, so either end may stay
        /// open.
        /// </summary>
        DateTime? ConsentDateFrom { get; set; }

        DateTime? ConsentDateTo { get; set; }

        DateTime? ProcessingDateFrom { get; set; }

        DateTime? ProcessingDateTo { get; set; }

        PersonalDataConsent Status { get; }

        bool CanEditNotifications { get; }
    }
}
