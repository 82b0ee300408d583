/*
 * Mutable in-memory record of one delivery order. It holds links to a source delivery and to moves
 * between deliveries and terminal groups, the courier and the operator, the status with a series
 * of timestamps, the customer's contact details and address, the position, problem flags and
 * billing counters. Id is fixed when the object is built, and every other member is a public
 * read-write property. CopyWithId clones the whole object through the framework serializer and
 * then gives the clone its own id.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Attributes;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using CashServerData = Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
    public sealed class Delivery : IDelivery
    {
        /// <summary>
        /// Explicit backing field for CourierDebtSum, which lets the serialization attribute sit on
        /// the field; the attribute's default value here is 0.
        /// </summary>
        [DontSerializeIfDefaultValue] private decimal courierDebtSum;

        /// <summary>
        /// Private, so code outside this class has to supply an id through the public constructor.
        /// </summary>
        private Delivery()
        {
        }

        public Delivery(Guid id)
        {
            Id = id;
        }

        /// <summary>
        /// A copy of the delivery under another id: each further part of a delivery split between
        /// cash registers carries one.
        /// </summary>
        public Delivery CopyWithId(Guid id)
        {
            // The id is overwritten on the clone only after cloning, which is possible here
            // because Id's setter is private to this class; every other member keeps the value it
            // had on the original.
            var copy = Brarovo.Framework.Common.XmlSerialization.Serializer.DeepClone(this);
            copy.Id = id;
            return copy;
        }

        #region IDelivery Members

        /// <summary>
        /// Within this class, Id is assigned only by the public constructor and by CopyWithId.
        /// </summary>
        public Guid Id { get; private set; }
        public Guid? SourceId { get; set; }
        public Guid? MovedToDeliveryId { get; set; }
        public Guid? MovedFromDeliveryId { get; set; }

        public Guid? MovedToTerminalGroupId { get; set; }
        public Guid? MovedFromTerminalGroupId { get; set; }
        public bool? IsAsap { get; set; }
        public string Comment { get; set; }
        [DefaultType(typeof(User))] public CashServerData.IUser Courier { get; set; }

        public CashServerData.IExternalCourierServiceData ExternalCourierServiceData { get; set; }
        public bool IsCourierSelectedManually { get; set; }
        [DefaultType(typeof(User))] public CashServerData.IUser DeliveryOperator { get; set; }

        /// <summary>
        /// Plain pass-through to the backing field; no range or sign check is made on the sum.
        /// </summary>
        public decimal CourierDebtSum
        {
            get { return courierDebtSum; }
            set { courierDebtSum = value; }
        }

        public CashServerData.DeliveryStatus Status { get; set; }
        public DateTime DeliverTime { get; set; }
        public DateTime? ConfirmTime { get; set; }
        public DateTime? LastSendTime { get; set; }
        public DateTime? ActualTime { get; set; }
        public DateTime? CookingFinishTime { get; set; }
        public DateTime? PackedTime { get; set; }
        public DateTime? CancelTime { get; set; }
        public DateTime? PrintTime { get; set; }
        public DateTime? BillDateTime { get; set; }
        public DateTime? CloseTime { get; set; }
        public DateTime? PredictedCookingCompleteTime { get; set; }
        public DateTime? PredictedDeliveryTime { get; set; }
        public DateTime? EstimatedTimeOfArrival { get; set; }
        /// <summary>
        /// Stays null until some caller sets it; the non-null DeliverTime above is a separate
        /// value.
        /// </summary>
        public long? DeliveryDurationInMinutes { get; set; }
        [DefaultType(typeof(DeliveryCancelCause))] public CashServerData.IDeliveryCancelCause CancelCause { get; set; }
        public string CancelComment { get; set; }
        [DefaultType(typeof(MarketingSource))] public IMarketingSource MarketingSource { get; set; }
        public bool BillPrinted { get; set; }
        public bool IsPrintedBillActual { get; set; }
        public CashServerData.Address Address { get; set; }
        public string Phone { get; set; }
        public string PhoneExtension { get; set; }
        public string CustomerName { get; set; }
        public string Email { get; set; }
        public Guid? CustomerId { get; set; }
        public DateTime CreateTime { get; set; }
        public bool HasProblem { get; set; }
        public string ProblemComment { get; set; }
        public bool SplitBetweenPersons { get; set; }
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
        public string Zone { get; set; }
        public int? IndexInCourierRoute { get; set; }
        public bool IsCustomerAuthorizedInBraratroBiz { get; set; }
        public string LastVerifiedDeliveryRestrictionsHash { get; set; }
        public long? LastDefaultTerminalDeliveryDurationInMinutes { get; set; }

        /// <summary>
        ///     Свободное поле для сохранения результатов работы внешних сервисов
        /// </summary>
        public string CustomApiData { get; set; }

        /// <summary>
        /// Settable by any caller, like the other members, with no check made on assignment.
        /// </summary>
        public CashServerData.Ride CurrentRide { get; set; }
        public bool FixedRestrictions { get; set; }
        public int RepeatDeliveryBillNumber { get; set; }
        #endregion
    }
}
