using System;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Security;

namespace IxteMex.Api.Data.Orders
{
    /// <summary>
    /// IDeliveryOrder of plug-in API V6 (implemented by DeliveryOrder).
    /// </summary>
    public interface IDeliveryOrder : IOrder
    {
        Guid? SourceId { get; }
        Guid DeliveryId { get; }
        IClient Client { get; }
        IUser Courier { get; }
        IUser DeliveryOperator { get; }
        bool IsCourierSelectedManually { get; }
        DeliveryStatus DeliveryStatus { get; }
        IDeliveryCancelCause CancelCause { get; }
        string CancelComment { get; }
        DateTime? CancelTime { get; }
        string Phone { get; }
        string Email { get; }
        string Comment { get; }
        IAddress Address { get; }
        DateTime CreateTime { get; }
        DateTime ExpectedDeliverTime { get; }
        DateTime? ConfirmTime { get; }
        DateTime? CookingFinishTime { get; }
        DateTime? PrintTime { get; }
        DateTime? SendTime { get; }
        DateTime? ActualDeliverTime { get; }
        DateTime? PredictedCookingCompleteTime { get; }
        DateTime? PredictedDeliveryTime { get; }
        bool IsPrintedBillActual { get; }
        TimeSpan? Duration { get; }
        bool HasProblem { get; }
        string ProblemComment { get; }
        bool SplitBetweenPersons { get; }
        IMarketingSource MarketingSource { get; }
        double? Latitude { get; }
        double? Longitude { get; }
        int? IndexInCourierRoute { get; }
        bool IsCustomerAuthorizedInBraratroNet { get; }
        bool IsCustomerAuthorizedInBraratroBiz { get; }
        string LastVerifiedDeliveryRestrictionsHash { get; }
        string CustomApiData { get; }
        long? LastDefaultTerminalDeliveryDurationInMinutes { get; }
    }
}
