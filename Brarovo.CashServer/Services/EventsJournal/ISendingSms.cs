/*
 * Notification journal record with the SMS receiver and text, the email receiver and subject, and
 * the related delivery number and nullable order number.
 */
using Brarovo.CashServer.Services.EventsJournal;

namespace Brarovo.CashServer.Services.EventsJournal
{
    public interface ISendingSms : ICommonGroup
    {
        string SmsReceiver { get;}
        string SmsText { get;}
        string DeliveryNumber { get;}
        int? OrderNum { get;}
        string EmailReceiver { get; }
        string EmailSubject { get; }
    }
}
