using System;
using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Reports.TemplateModels
{
    /// <summary>Delivery order as report templates see it.</summary>
    public interface IDelivery
    {
        DeliveryStatus Status { get; }
        int Number { get; }
        string Comment { get; }
        IUser Courier { get; }
        DateTime DeliverTime { get; }
        DateTime? ActualTime { get; }
        IOrder Order { get; }
        string CancelCause { get; }
    }
}
