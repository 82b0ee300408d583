/*
 * Read-only shape of a delivery event journal record, layered on the common group fields; the
 * delivery settings and delivery stop-list records extend it. It carries delivery number, dates,
 * parties, status, items, sum, problem and cancel details, persons count and source key. Every
 * value-type member is nullable, so a consumer must expect null for any of them.
 */
using System;
using Brarovo.CashServer.Services.EventsJournal;

namespace Brarovo.CashServer.Services.EventsJournal
{
    public interface IBraratroDelivery : ICommonGroup
    {
        string DeliveryNumber { get; }
        DateTime? DeliveryDate { get; }
        bool? DeliveryIsSelfService { get; }
        string DeliveryAddress { get; }
        string ModifyDeliveryTerminal { get; }
        string DeliveryCustomer { get; }
        string DeliveryStatus { get; }
        DateTime? DeliveryActualTime { get; }
        DateTime? DeliveryCloseTime { get; }
        string DeliveryCourier { get; }
        string DeliveryEcsCourier { get; }
        string DeliveryOperator { get; }
        string DeliveryTerminal { get; }

        string DeliveryComment { get; }
        string DeliveryItems { get; }
        decimal? DeliverySum { get; }
        bool? DeliveryHasProblem { get; }
        string DeliveryProblemComment { get; }
        string DeliveryCancelCause { get; }
        string DeliveryCancelComment { get; }
        int? DeliveryPersonsCount { get; }
        string DeliverySourceKey { get; }
    }
}
