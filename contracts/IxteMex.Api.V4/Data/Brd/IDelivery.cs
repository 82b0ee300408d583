using System;
using IxteMex.Api.V4.Data.Common;
using IxteMex.Api.V4.Data.Orders;
using IxteMex.Api.V4.Data.Security;

namespace IxteMex.Api.V4.Data.Brd
{
    /// <summary>
    /// IDelivery of plug-in API V4 (implemented by Delivery).
    /// </summary>
    public interface IDelivery : IEntity
    {
        Nullable<Guid> SourceId { get; }
        IDeliveryOrder Order { get; }
        IClient Client { get; }
        Int32 Number { get; }
        IUser Courier { get; }
        IUser DeliveryOperator { get; }
        Boolean IsCourierSelectedManually { get; }
        DeliveryStatus Status { get; }
        IDeliveryCancelCause CancelCause { get; }
        Nullable<DateTime> CancelTime { get; }
        String Phone { get; }
        String Email { get; }
        String Comment { get; }
        IAddress Address { get; }
        DateTime CreateTime { get; }
        DateTime ExpectedDeliverTime { get; }
        Nullable<DateTime> ConfirmTime { get; }
        Nullable<DateTime> BillTime { get; }
        Nullable<DateTime> PrintTime { get; }
        Nullable<DateTime> SendTime { get; }
        Nullable<DateTime> ActualDeliverTime { get; }
        Nullable<DateTime> CloseTime { get; }
        Nullable<DateTime> PredictedCookingCompleteTime { get; }
        Nullable<DateTime> PredictedDeliveryTime { get; }
        Boolean IsPrintedBillActual { get; }
        Nullable<TimeSpan> Duration { get; }
        Boolean HasProblem { get; }
        String ProblemComment { get; }
        String SourceKey { get; }
        Boolean SplitBetweenPersons { get; }
        Int32 PersonsCount { get; }
        IMarketingSource MarketingSource { get; }
        Nullable<Double> Latitude { get; }
        Nullable<Double> Longitude { get; }
        Nullable<Int32> IndexInCourierRoute { get; }
        Boolean IsCustomerAuthorizedInBraratroNet { get; }
        Boolean IsCustomerAuthorizedInBraratroBiz { get; }
        Int32 Revision { get; }
    }
}
