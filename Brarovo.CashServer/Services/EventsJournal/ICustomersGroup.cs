/*
 * Journal record for changes to a customer's consent and notification choices, on top of the
 * common group fields. The consent and processing periods each come as old and new from/to dates,
 * so one record can show the period before and after a change. The customer is marked not-null,
 * and every other member is a nullable value, so null must be handled for each.
 */
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.EventsJournal;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data.Storable;
using JetBrains.Annotations;

namespace Brarovo.CashServer.Services.EventsJournal
{
    public interface ICustomersGroup : ICommonGroup
    {
        [NotNull]
        Customer Customer { get; }
        bool? Consent { get; }
        DateTime? ConsentDateFromOld { get; }
        DateTime? ConsentDateToOld { get; }
        DateTime? ConsentDateFromNew { get; }
        DateTime? ConsentDateToNew { get; }
        DateTime? ProcessingDateFromOld { get; }
        DateTime? ProcessingDateToOld { get; }
        DateTime? ProcessingDateFromNew { get; }
        DateTime? ProcessingDateToNew { get; }
        bool? ReceivesOrderStatusNotifications { get; }
        bool? ReceivesLoyaltySystemNotifications { get; }
        bool? ReceivesPromotionalNotifications { get; }
        int? ProcessedCustomers { get; }
        bool? CustomerProcessingSuspended { get; }
    }
}
