/*
 * Tracks one courier ride: its ids, its status with details, visit info for the source and
 * destination points, and its creation time. Status changes go through SetStatus. SetStatus also
 * clears the long-claim-draft flag that CheckClaimDraftStatusChangedInTime sets, so a ride stuck
 * in ClaimDraft is reported once per stay in that status. IsProblemStatus and IsPaidStatus
 * classify the current status for callers.
 */
using System;
using System.Linq;
using System.Text;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Data
{
    public sealed class Ride
    {
        /// <summary>
        /// The limit is in seconds, because it is read through TimeSpan.FromSeconds and compared
        /// with the time since creation.
        /// </summary>
        private const int MaxTimeInClaimDraftStatus = 30;

        private readonly Guid id;
        private readonly Guid externalCourierServiceId;
        private readonly string deliveryOfferId;
        private string externalId;
        private RideStatus status;
        private string statusDetails;
        /// <summary>
        /// Only the parameterized constructor sets this. The parameterless one leaves it at
        /// default(DateTime), so the claim draft check would then see a very large age.
        /// </summary>
        private readonly DateTime timeCreated;

        /// <summary>
        /// Set after the overdue ClaimDraft case has been reported, so that the check returns false
        /// only once. It is cleared when the status moves away from ClaimDraft.
        /// </summary>
        private bool isLongClaimDraftProblem;

        private RoutePointVisitInfo sourcePointVisitInfo;
        private RoutePointVisitInfo destinationPointVisitInfo;

        public Guid Id { get { return id; } }

        public Guid ExternalCourierServiceId { get { return externalCourierServiceId; } }

        public string DeliveryOfferId { get { return deliveryOfferId; } }

        public string ExternalId { get { return externalId; } }

        public RideStatus Status { get { return status; } }

        public string StatusDetails { get { return statusDetails; } }

        public bool IsProblemStatus
        {
            get
            {
                // Returning and Returned count both as problem statuses and as paid statuses.
                return Status.In(RideStatus.Cancelled, RideStatus.CancelledByTaxi, RideStatus.CancelledWithPayment,
                                 RideStatus.PerformerNotFound, RideStatus.Returning, RideStatus.Returned, RideStatus.Failed, RideStatus.Error);
            }
        }

        public bool IsPaidStatus
        {
            get
            {
                return Status.In(RideStatus.PickupArrived, RideStatus.ReadyForPickupConfirmation, RideStatus.Pickuped, RideStatus.PayWaiting,
                                 RideStatus.DeliveryArrived, RideStatus.ReadyForDeliveryConfirmation, RideStatus.Delivered, RideStatus.DeliveredFinish,
                                 RideStatus.Returning, RideStatus.ReturnArrived, RideStatus.ReadyForReturnConfirmation, RideStatus.Returned, RideStatus.ReturnedFinish);
            }
        }

        public RoutePointVisitInfo SourcePointVisitInfo { get { return sourcePointVisitInfo; } }

        public RoutePointVisitInfo DestinationPointVisitInfo { get { return destinationPointVisitInfo; } }

        public Ride()
        {
        }

        public Ride(Guid id, Guid externalCourierServiceId, string deliveryOfferId)
        {
            this.id = id;
            this.externalCourierServiceId = externalCourierServiceId;
            this.deliveryOfferId = deliveryOfferId;
            timeCreated = DateTime.Now;
        }

        public void SetStatus(RideStatus newStatus, string newStatusDetails)
        {
            // A repeated status is ignored entirely, so new details passed with an unchanged
            // status are dropped.
            if (status == newStatus)
                return;
            status = newStatus;
            statusDetails = newStatusDetails;
            // Leaving ClaimDraft resets the flag, so a later return to ClaimDraft can be reported
            // again.
            if (newStatus != RideStatus.ClaimDraft)
                isLongClaimDraftProblem = false;
        }

        public void SetExternalId(string newExternalId)
        {
            externalId = newExternalId;
        }

        public void SetRoutPointInfo(RoutePointVisitInfo newSourcePointVisitInfo, RoutePointVisitInfo newDestinationPointVisitInfo)
        {
            sourcePointVisitInfo = newSourcePointVisitInfo;
            destinationPointVisitInfo = newDestinationPointVisitInfo;
        }

        public bool CheckClaimDraftStatusChangedInTime(DateTime now)
        {
            if (Status != RideStatus.ClaimDraft)
                return true;
            // Example: a ride created at 12:00:00 and checked at 12:00:31 is 31 s old, which is
            // over 30 s, so the call returns false and sets the flag. A further call at 12:00:40
            // then returns true.
            if (!isLongClaimDraftProblem && now - timeCreated > TimeSpan.FromSeconds(MaxTimeInClaimDraftStatus))
            {
                isLongClaimDraftProblem = true;
                return false;
            }
            return true;
        }

        public override string ToString()
        {
            // DeliveryOfferId and ExternalId are left out. timeCreated is formatted with the
            // current culture, since no format provider is given.
            var resultBuilder = new StringBuilder(string.Format("Id = '{0}', ExternalCourierServiceId = '{1}', TimeCreated = '{2}', Status = '{3}'",
                Id,
                ExternalCourierServiceId, 
                timeCreated,
                status));

            if (!statusDetails.IsNullOrEmpty())
                resultBuilder.Append(", StatusDetails = '" + statusDetails + "'");

            return resultBuilder.ToString();
        }

    }
}
