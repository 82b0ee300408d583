using System;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.Data.Orders
{
    public interface IDeliveryOrder : IOrder, IDeliveryOrderStub
    {
        Guid? SourceId { get; }
        Guid DeliveryId { get; }
        IClient Client { get; }
        IUser Courier { get; }
        IExternalCourierServiceData ExternalCourierServiceData { get; }
        IUser DeliveryOperator { get; }
        bool IsCourierSelectedManually { get; }
        DeliveryStatus DeliveryStatus { get; }
        IDeliveryCancelCause CancelCause { get; }
        string CancelComment { get; }
        DateTime? CancelTime { get; }
        string Phone { get; }
        string PhoneExtension { get; }
        string Email { get; }
        string ClientName { get; }
        IAddress Address { get; }
        DateTime CreateTime { get; }
        DateTime ExpectedDeliverTime { get; }
        DateTime? ConfirmTime { get; }
        DateTime? CookingFinishTime { get; }
        DateTime? PrintTime { get; }
        DateTime? PackedTime { get; }
        DateTime? SendTime { get; }
        DateTime? ActualDeliverTime { get; }
        DateTime? DeliveryCloseTime { get; }
        DateTime? PredictedCookingCompleteTime { get; }
        DateTime? PredictedDeliveryTime { get; }
        bool IsPrintedBillActual { get; }
        TimeSpan? Duration { get; }
        bool FixedRestrictions { get; }
        string CafeAddress { get; }
        bool HasProblem { get; }
        string ProblemComment { get; }
        bool SplitBetweenPersons { get; }
        IMarketingSource MarketingSource { get; }
        double? Latitude { get; }
        double? Longitude { get; }
        string Zone { get; }
        int? IndexInCourierRoute { get; }
        bool IsCustomerAuthorizedInBraratroBiz { get; }
        string LastVerifiedDeliveryRestrictionsHash { get; }
        string CustomApiData { get; }
        TimeSpan? ExpectedDuration { get; }
        Guid? MovedToDeliveryId { get; }
        Guid? MovedFromDeliveryId { get; }
        Guid? MovedToTerminalGroupId { get; }
        Guid? MovedFromTerminalGroupId { get; }
        bool? IsAsap { get; }
        DateTime? EstimatedTimeOfArrival { get; }
    }
}
