/*
 * Holds every field of a reservation in mutable form so it can be edited and then turned back into
 * an entity. A builder starts either from a bare id, with the other fields at their defaults, or
 * from an existing IReserveEntity whose values are all copied in. Callers then change values
 * through the setters and call ToReserve to get a new Data.Entities.Reserves.Reserve. Setters
 * store values exactly as given, with no validation and no change tracking, and Id stays fixed for
 * the builder's lifetime.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Reserves;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.EntityBuilders.Reserves
{
    public sealed class ReserveBuilder : IReserveBuilder
    {
        /// <summary>
        /// Readonly and set only by the constructors; ToReserve passes it as the first argument.
        /// </summary>
        private readonly Guid id;
        private Guid lastChangedTerminalId;
        /// <summary>
        /// Revision, syncRevision and localRevision are separate counters that pass through
        /// unchanged. The builder never increments any of them, so a caller that needs a new
        /// revision must set it explicitly.
        /// </summary>
        private int revision;
        private int syncRevision;
        private int localRevision;
        private DateTime dateTime;
        /// <summary>
        /// Starts empty rather than null for an id-only builder. The entity constructor overwrites
        /// it with whatever the entity holds, null included.
        /// </summary>
        private string activityType = string.Empty;
        private int guests;
        private TimeSpan duration;
        /// <summary>
        /// Same empty-string default as activityType.
        /// </summary>
        private string comment = string.Empty;
        private bool shouldRemind;
        private IUser createdBy;
        private DateTime created;
        private IUser modifiedBy;
        private DateTime modified;
        /// <summary>
        /// The nullable visit times keep null through both the entity constructor and ToReserve.
        /// </summary>
        private DateTime? guestComing;
        private DateTime? guestGoOut;
        /// <summary>
        /// New is the status an id-only builder hands to ToReserve unless a caller changes it.
        /// </summary>
        private ReserveStatus status = ReserveStatus.New;
        /// <summary>
        /// Taken from the entity and handed to ToReserve as is. This class never makes its own copy
        /// of the tables list.
        /// </summary>
        private TablesList reservedTables;
        private ReserveCancelCause cancelCause;
        private int number;
        private bool isBanquet;
        private Guid orderId;
        private Guid externalId;
        /// <summary>
        /// Unlike activityType and comment, email and phone have no initializer, so an id-only
        /// builder passes null for both.
        /// </summary>
        private string email;
        private string phone;
        private Guid customerId;

        public Guid Id
        {
            get { return id; }
        }

        public Guid LastChangedTerminalId
        {
            get
            {
                return lastChangedTerminalId;
            }
            set
            {
                lastChangedTerminalId = value;
            }
        }

        public int Revision
        {
            get
            {
                return revision;
            }
            set
            {
                revision = value;
            }
        }

        public int SyncRevision
        {
            get
            {
                return syncRevision;
            }
            set
            {
                syncRevision = value;
            }
        }

        public int LocalRevision
        {
            get
            {
                return localRevision;
            }
            set
            {
                localRevision = value;
            }
        }

        /// <summary>
        /// Named like its type. Inside this class DateTime still resolves as the type, by C#'s rule
        /// for a member whose name matches its type.
        /// </summary>
        public DateTime DateTime
        {
            get
            {
                return dateTime;
            }
            set
            {
                dateTime = value;
            }
        }

        public string ActivityType
        {
            get
            {
                return activityType;
            }
            set
            {
                activityType = value;
            }
        }

        /// <summary>
        /// Backed by the field guests, which is the value ToReserve passes along.
        /// </summary>
        public int GuestsCount
        {
            get
            {
                return guests;
            }
            set
            {
                guests = value;
            }
        }

        public TimeSpan Duration
        {
            get
            {
                return duration;
            }
            set
            {
                duration = value;
            }
        }

        public string Comment
        {
            get
            {
                return comment;
            }
            set
            {
                comment = value;
            }
        }

        public bool ShouldRemind
        {
            get
            {
                return shouldRemind;
            }
            set
            {
                shouldRemind = value;
            }
        }

        public IUser CreatedBy
        {
            get
            {
                return createdBy;
            }
            set
            {
                createdBy = value;
            }
        }

        public DateTime Created
        {
            get
            {
                return created;
            }
            set
            {
                created = value;
            }
        }

        public IUser ModifiedBy
        {
            get
            {
                return modifiedBy;
            }
            set
            {
                modifiedBy = value;
            }
        }

        public DateTime Modified
        {
            get
            {
                return modified;
            }
            set
            {
                modified = value;
            }
        }

        public DateTime? GuestComing
        {
            get
            {
                return guestComing;
            }
            set
            {
                guestComing = value;
            }
        }

        public DateTime? GuestGoOut
        {
            get
            {
                return guestGoOut;
            }
            set
            {
                guestGoOut = value;
            }
        }

        public ReserveStatus Status
        {
            get
            {
                return status;
            }
            set
            {
                status = value;
            }
        }

        public TablesList ReservedTables
        {
            get
            {
                return reservedTables;
            }
            set
            {
                reservedTables = value;
            }
        }

        public ReserveCancelCause CancelCause
        {
            get
            {
                return cancelCause;
            }
            set
            {
                cancelCause = value;
            }
        }

        public int Number
        {
            get
            {
                return number;
            }
            set
            {
                number = value;
            }
        }

        public bool IsBanquet
        {
            get
            {
                return isBanquet;
            }
            set
            {
                isBanquet = value;
            }
        }

        public Guid OrderId
        {
            get
            {
                return orderId;
            }
            set
            {
                orderId = value;
            }
        }

        public Guid ExternalId
        {
            get
            {
                return externalId;
            }
            set
            {
                externalId = value;
            }
        }

        public string Email
        {
            get
            {
                return email;
            }
            set
            {
                email = value;
            }
        }

        public string Phone
        {
            get
            {
                return phone;
            }
            set
            {
                phone = value;
            }
        }

        public Guid CustomerId
        {
            get
            {
                return customerId;
            }
            set
            {
                customerId = value;
            }
        }

        /// <summary>
        /// Leaves everything except id at its default: Guid fields Guid.Empty, DateTime fields
        /// DateTime.MinValue, counters 0, users, tables and cancel cause null or default, and the
        /// nullable times null.
        /// </summary>
        public ReserveBuilder(Guid id)
        {
            this.id = id;
        }

        /// <summary>
        /// There is no null check, so a null reserve throws NullReferenceException on the first
        /// read. Each value is copied field by field. A new reservation field therefore needs a
        /// line here, a property, and an argument in ToReserve.
        /// </summary>
        public ReserveBuilder(IReserveEntity reserve)
        {
            id = reserve.Id;
            lastChangedTerminalId = reserve.LastChangedTerminalId;
            revision = reserve.Revision;
            syncRevision = reserve.SyncRevision;
            localRevision = reserve.LocalRevision;
            dateTime = reserve.DateTime;
            activityType = reserve.ActivityType;
            guests = reserve.GuestsCount;
            duration = reserve.Duration;
            comment = reserve.Comment;
            shouldRemind = reserve.ShouldRemind;
            createdBy = reserve.CreatedBy;
            created = reserve.Created;
            modifiedBy = reserve.ModifiedBy;
            modified = reserve.Modified;
            guestComing = reserve.GuestComing;
            guestGoOut = reserve.GuestGoOut;
            status = reserve.Status;
            reservedTables = reserve.ReservedTables;
            cancelCause = reserve.CancelCause;
            number = reserve.Number;
            isBanquet = reserve.IsBanquet;
            orderId = reserve.OrderId;
            externalId = reserve.ExternalId;
            email = reserve.Email;
            phone = reserve.Phone;
            customerId = reserve.CustomerId;
        }

        /// <summary>
        /// Creates a new entity on every call. The argument order follows the Reserve constructor,
        /// not the field order here: syncRevision and localRevision come before
        /// lastChangedTerminalId and revision, and phone before email. Many neighbouring arguments
        /// share a type, so swapping two Guid, int or DateTime arguments would still compile.
        /// </summary>
        public IReserveEntity ToReserve()
        {
            return new Data.Entities.Reserves.Reserve(
                id,
                syncRevision,
                localRevision,
                lastChangedTerminalId,
                revision,
                dateTime,
                orderId,
                externalId,
                activityType,
                guests,
                duration,
                comment,
                shouldRemind,
                number,
                createdBy,
                modifiedBy,
                created,
                modified,
                guestComing,
                guestGoOut,
                status,
                cancelCause,
                reservedTables,
                isBanquet,
                customerId,
                phone,
                email);
        }
    }
}
