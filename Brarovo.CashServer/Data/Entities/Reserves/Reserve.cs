/*
 * Immutable reservation or banquet, stored as a row of the Reserves table and tracked as a
 * synchronized front entity. Every value is set once by the long constructor, and changes go
 * through a ReserveBuilder from CreateBuilder. Members inherited from base classes are re-declared
 * with 'new' as get-only properties so they can carry the column mappings, with a second mapping
 * for SQLite that stores Guids as NOCASE TEXT. As an IFriendlyLockable it supplies localized lock
 * messages, worded for a banquet or a reserve by IsBanquet, and it reports its linked order as a
 * dependent lock.
 */
using System;
using System.Collections.Generic;
using LinqToDB;
using LinqToDB.Mapping;
using Brarovo.CashServer.EntityBuilders.Reserves;
using Brarovo.CashServer.LinqToDB;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.BusinessLogic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Reserves;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Localization.Resources;
using ReserveCancelCause = Brarovo.CashServer.Services.Data.ReserveCancelCause;
using ReserveStatus = Brarovo.CashServer.Services.Data.ReserveStatus;

namespace Brarovo.CashServer.Data.Entities.Reserves
{
    [FrontRootEntity(IsImmutable = true)]
    [Table("Reserves")]
    [GenerateAdoNetHelpers(UseBuilder = true)]
    public sealed class Reserve : SynchronizedFrontEntity, IReserveEntity, IReserve, IFriendlyLockable
    {
        private readonly DateTime created;
        private readonly int revision;
        private readonly DateTime dateTime;
        private readonly string activityType;
        private readonly int guests;
        private readonly TimeSpan duration;
        private readonly string comment;
        private readonly bool shouldRemind;

        [DefaultType(typeof(User))]
        private readonly IUser createdBy;

        [DefaultType(typeof(User))]
        private readonly IUser modifiedBy;

        private readonly DateTime modified;
        private readonly DateTime? guestComing;
        private readonly DateTime? guestGoOut;
        private readonly ReserveStatus status;
        private readonly TablesList reservedTables;
        private readonly ReserveCancelCause cancelCause;
        private readonly Guid orderId;
        private readonly Guid externalId;
        private readonly int number;
        private readonly bool isBanquet;
        private readonly Guid customerId;
        private readonly string phone;
        private readonly string email;
        
        /// <summary>
        /// Hides the base Id only to attach column attributes; the value still comes from the base.
        /// </summary>
        [Column(IsPrimaryKey = true)]
        [Column(IsPrimaryKey = true, DbType = "TEXT",
            CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public new Guid Id => base.Id;

        [Column(CanBeNull = false)]
        public DateTime Created => created;

        /// <summary>
        /// Get-only here, but the base setter stays reachable through a SynchronizedFrontEntity
        /// reference; the constructor uses it.
        /// </summary>
        [Column(CanBeNull = false)]
        [Column(CanBeNull = false, DbType = "TEXT",
                        CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public new Guid LastChangedTerminalId => base.LastChangedTerminalId;

        /// <summary>
        /// Revision is a separate field from SyncRevision and LocalRevision, and each of the three
        /// is stored in its own column.
        /// </summary>
        [Column(CanBeNull = false)]
        public int Revision => revision;

        [Column(CanBeNull = false)]
        public new int SyncRevision => base.SyncRevision;

        /// <summary>
        /// Comes from FrontEntity, whose setter the constructor reaches through base.
        /// </summary>
        [Column(CanBeNull = false)]
        public new int LocalRevision => base.LocalRevision;

        [Column(CanBeNull = false)]
        public DateTime DateTime => dateTime;

        /// <summary>
        /// Under the default configuration strings map to nvarchar(4000). ActivityType and Comment
        /// are non-null columns, while Phone and Email allow null.
        /// </summary>
        [Column(CanBeNull = false, DbType = "nvarchar(4000)")]
        public string ActivityType => activityType;

        [Column(CanBeNull = false)]
        public int GuestsCount => guests;

        /// <summary>
        /// Stored in a nullable bigint column through the TimeSpan member mapper rather than as a
        /// native time type.
        /// </summary>
        [Column(CanBeNull = true, DbType = "bigint", DataType = DataType.Int64)]
        [MemberMapper(typeof(System.TimeSpan))]
        public TimeSpan Duration => duration;

        [Column(CanBeNull = false, DbType = "nvarchar(4000)")]
        public string Comment => comment;

        [Column(CanBeNull = false)]
        public bool ShouldRemind => shouldRemind;

        /// <summary>
        /// Only the user reference goes to the CreatedByUserId column, converted by the IUser
        /// member mapper; ModifiedBy below is mapped the same way.
        /// </summary>
        [Column(CanBeNull = true, Name = "CreatedByUserId", DbType = "uniqueidentifier")]
        [Column(CanBeNull = true, Name = "CreatedByUserId", DbType = "TEXT",
            CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        [MemberMapper(typeof(IUser))]
        public IUser CreatedBy => createdBy;

        [Column(CanBeNull = true, Name = "ModifiedByUserId", DbType = "uniqueidentifier")]
        [Column(CanBeNull = true, Name = "ModifiedByUserId", DbType = "TEXT",
            CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        [MemberMapper(typeof(IUser))]
        public IUser ModifiedBy => modifiedBy;

        [Column(CanBeNull = false)]
        public DateTime Modified => modified;

        [Column]
        public DateTime? GuestComing => guestComing;

        [Column]
        public DateTime? GuestGoOut => guestGoOut;

        [Column(CanBeNull = false)]
        public ReserveStatus Status => status;

        /// <summary>
        /// It has no Column attribute, so reserved tables are not part of the Reserves row.
        /// </summary>
        public TablesList ReservedTables => reservedTables;

        [Column(CanBeNull = false)]
        public ReserveCancelCause CancelCause => cancelCause;

        /// <summary>
        /// Guid.Empty means there is no linked order, and GetDependents relies on that.
        /// </summary>
        [Column(CanBeNull = false)]
        [Column(CanBeNull = false, DbType = "TEXT",
            CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid OrderId => orderId;

        [Column(CanBeNull = false)]
        [Column(CanBeNull = false, DbType = "TEXT",
            CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid ExternalId => externalId;

        [Column(CanBeNull = false)]
        public int Number => number;

        [Column(CanBeNull = false)]
        public bool IsBanquet => isBanquet;

        [Column(CanBeNull = true, DbType = "uniqueidentifier")]
        [Column(CanBeNull = true, DbType = "TEXT",
            CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid CustomerId => customerId;

        [Column(DbType = "nvarchar(4000)")]
        public string Phone => phone;

        [Column(DbType = "nvarchar(4000)")]
        public string Email => email;

        #region Constructors
        private Reserve()
        {
        }

        /// <summary>
        /// Stores every argument as given, without validation; base(id) sets the identity before
        /// any field.
        /// </summary>
        public Reserve(Guid id,
                       int syncRevision,
                       int localRevision,
                       Guid lastChangedTerminalId,
                       int revision,
                       DateTime dateTime,
                       Guid orderId,
                       Guid externalId,
                       String activityType,
                       int guests,
                       TimeSpan duration,
                       string comment,
                       bool shouldRemind,
                       int number,
                       IUser createdBy,
                       IUser modifiedBy,
                       DateTime created,
                       DateTime modified,
                       DateTime? guestComing,
                       DateTime? guestGoOut,
                       ReserveStatus status,
                       ReserveCancelCause cancelCause,
                       TablesList reservedTables,
                       bool isBanquet,
                       Guid customerId,
                       string phone,
                       string email
            )
            : base(id)
        {
            this.revision = revision;
            this.dateTime = dateTime;
            this.created = created;
            this.guests = guests;
            this.duration = duration;
            this.comment = comment;
            this.shouldRemind = shouldRemind;
            this.createdBy = createdBy;
            this.modifiedBy = modifiedBy;
            this.modified = modified;
            this.guestComing = guestComing;
            this.guestGoOut = guestGoOut;
            this.status = status;
            this.reservedTables = reservedTables;
            this.cancelCause = cancelCause;
            this.orderId = orderId;
            this.externalId = externalId;
            this.number = number;
            this.isBanquet = isBanquet;
            this.customerId = customerId;
            this.phone = phone;
            this.email = email;

            this.activityType = activityType;
            // The base prefix is required here. SyncRevision, LocalRevision and
            // LastChangedTerminalId are hidden in this class by get-only properties, so only the
            // base members can be written.
            base.SyncRevision = syncRevision;
            base.LocalRevision = localRevision;
            base.LastChangedTerminalId = lastChangedTerminalId;
        }
        #endregion

        /// <summary>
        /// Both helpers return this instance itself, typed as the requested interface.
        /// </summary>
        public ISynchronizedFrontEntity AsSynchronizedLockable()
        {
            return this;
        }

        public IFriendlyLockable AsFriendlyLockable()
        {
            return this;
        }

        /// <summary>
        /// Because a Reserve never changes after construction, edits start from a builder seeded
        /// with this instance.
        /// </summary>
        public IReserveBuilder CreateBuilder()
        {
            return new ReserveBuilder(this);
        }

        #region IFriendlyLockable Members

        /// <summary>
        /// A null or empty user name selects the terminal-only message with one format argument;
        /// otherwise the terminal and user fill two. IsBanquet picks banquet or reserve wording, so
        /// a banquet locked by a named user gives BanquetLockedOnTerminalByUser.
        /// </summary>
        string IFriendlyLockable.GetAlreadyLockedMessage(string terminalName, string userName)
        {
            return string.IsNullOrEmpty(userName)
                ? string.Format(IsBanquet ? LockServiceLocalResources.BanquetLockedOnTerminal : LockServiceLocalResources.ReserveLockedOnTerminal, terminalName)
                : string.Format(IsBanquet ? LockServiceLocalResources.BanquetLockedOnTerminalByUser : LockServiceLocalResources.ReserveLockedOnTerminalByUser, terminalName, userName);
        }

        /// <summary>
        /// Like the other message methods, it returns the banquet text when IsBanquet is set and
        /// the reserve text otherwise.
        /// </summary>
        string IFriendlyLockable.GetTooSmallRevisionMessage()
        {
            return IsBanquet ? LockServiceLocalResources.BanquetRevisionIsTooSmall : LockServiceLocalResources.ReserveRevisionIsTooSmall;
        }

        string IFriendlyLockable.GetObjectNotFoundMessage()
        {
            return IsBanquet ? LockServiceLocalResources.BanquetNotFound : LockServiceLocalResources.ReserveNotFound;
        }

        string IFriendlyLockable.GetNewObjectIsFoundMessage()
        {
            return IsBanquet ? LockServiceLocalResources.NewBanquetIsFound : LockServiceLocalResources.NewReserveIsFound;
        }

        /// <summary>
        /// This is an iterator, so the order lookup runs only when the result is enumerated. It
        /// yields at most one item, the linked order. It yields nothing when OrderId is empty or
        /// the order is not found among front entities.
        /// </summary>
        public IEnumerable<ILockable> GetDependents()
        {
            if (this.OrderId != Guid.Empty)
            {
                var order = Services.FrontEntities.TryGet<IBaseOrderEntity>(this.OrderId);
                if (order != null)
                {
                    yield return order;
                }
            }
        }
        #endregion
    }
}
