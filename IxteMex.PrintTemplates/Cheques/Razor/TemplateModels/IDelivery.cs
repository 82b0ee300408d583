using System;
using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Delivery as print templates see it.</summary>
    public interface IDelivery {
        Guid DeliveryId { get; }
        IUser Courier { get; }
        IUser DeliveryOperator { get; }
        DeliveryStatus Status { get; }
        int Number { get; }
        string Comment { get; }
        DateTime Created { get; }
        DateTime? ConfirmTime { get; }
        DateTime DeliverTime { get; }
        DateTime? PrintTime { get; }
        DateTime? CookingFinishTime { get; }
        DateTime? BillTime { get; }
        DateTime? ActualDeliverTime { get; }
        DateTime? CancelTime { get; }
        DateTime? CourierSendTime { get; }
        DateTime? CloseTime { get; }
        string CancelCause { get; }
        ICustomer Customer { get; }
        IAddress Address { get; }
        string Phone { get; }
        string PhoneExtension { get; }
        string Email { get; }
        bool HasProblem { get; }
        string ProblemComment { get; }
        bool SplitBetweenPersons { get; }
        bool IsSelfService { get; }
        IOrder Order { get; }
        int PersonCount { get; }
        DateTime? PredictedCookingCompleteTime { get; }
        bool? IsAsap { get; }
        int RepeatDeliveryBillNumber { get; }
        bool IsPrintedBillActual { get; }
    }
}
