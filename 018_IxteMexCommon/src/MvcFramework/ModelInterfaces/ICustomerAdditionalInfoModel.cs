/*
 * Customer details beyond name and phone: an email with a separate edit value and a list of
 * emails, birthdate, gender, creation and last order dates, three notification opt-ins, and
 * personal data consent with its consent and processing date ranges. Settings, Status and the two
 * CanEdit flags are read-only.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface ICustomerAdditionalInfoModel
    {
        PersonalDataProcessingSettings Settings { get; }

        bool CanEditConsent { get; }
        string EmailEditValue { get; set; }
        string Email { get; set; }
        ObservableCollectionEx<IEmailModel> Emails { get; set; }
        DateTime? Birthdate { get; set; }
        Gender Gender { get; set; }
        DateTime? CreationDate { get; set; }
        DateTime? LastOrderDate { get; set; }
        bool ReceivesOrderStatusNotifications { get; set; }
        bool ReceivesLoyaltySystemNotifications { get; set; }
        bool ReceivesPromotionalNotifications { get; set; }
        /// <summary>
        /// Nullable, so consent can be left unset as well as given or refused.
        /// </summary>
        bool? PersonalDataConsent { get; set; }
        DateTime? ConsentDateFrom { get; set; }
        DateTime? ConsentDateTo { get; set; }
        DateTime? ProcessingDateFrom { get; set; }
        DateTime? ProcessingDateTo { get; set; }
        PersonalDataConsent Status { get; }
        bool CanEditNotifications { get; }
    }
}
