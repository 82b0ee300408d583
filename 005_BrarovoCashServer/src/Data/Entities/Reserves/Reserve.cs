/*
 * Reserve is a read-only table reservation or banquet record, mapped to the "Reserves" table. All
 * of its data is set once through the public constructor and read back through getters that carry
 * the column mappings. Changes go through a builder from CreateBuilder, seeded with the current
 * instance. For locking, the instance returns itself through the lockable interfaces, and it picks
 * banquet or reserve wording for lock messages from IsBanquet. It reports its linked order, if one
 * can be found, as a dependent to lock along with it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LinqToDB.Mapping;
using Brarovo.CashServer.LinqToDB;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Default;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.LockInfo.Implementation;
using Brarovo.CashServer.Services.EntityBuilders.Reserves;
using Brarovo.CashServer.Services.EntityFilters;
using Brarovo.CashServer.Services.EntityFilters.SubFilters;
using Brarovo.CashServer.Services.Orders;
using Brarovo.CashServer.Services.Orders.Attributes;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IRmsReserveToOrdersLink = Brarovo.CashServer.Services.Data.IReserveToOrdersLink;
using Brarovo.Framework.Common.Linq2Db;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using IxteMex.Localization.Resources;
using IRmsUser = Brarovo.CashServer.Services.Data.IUser;
using Brarovo.CashServer.Services.FilterExpressions;
using System.Linq.Expressions;
using Brarovo.CashServer.Services.Orders.Actions;
using Brarovo.CashServer.Services.Orders.Attributes.Metas;
using Action = Brarovo.CashServer.Services.Orders.Actions.Action;

namespace Brarovo.CashServer.Data.Entities.Reserves
{
    /// <summary>
    /// The attributes mark the reservation as an immutable front root entity stored in "Reserves".
    /// Every field is readonly and assigned only in the public constructor. Later state has to come
    /// from a new instance, for example one produced through CreateBuilder.
    /// </summary>
    [FrontRootEntity(IsImmutable = true)]
    [Table("Reserves")]
    [GenerateAdoNetHelpers(UseBuilder = true)]
    sealed class Reserve : 
        SynchronizedFrontEntity, 
        IReserveEntity
    {
        /// <summary>
        /// Время создания брони
        /// </summary>
        private readonly DateTime created;

        /// <summary>
        /// Ревизия объекта
        /// </summary>
        private readonly int revision;

        /// <summary>
        /// Дата брони
        /// </summary>
        private readonly DateTime dateTime;

        /// <summary>
        /// Тип спец меню
        /// </summary>
        private readonly string activityType;

        /// <summary>
        /// Количество гостей
        /// </summary>
        private readonly int guests;

        /// <summary>
        /// Длительность брони
        /// </summary>
        private readonly TimeSpan duration;

        /// <summary>
        /// Комментарии к брони
        /// </summary>
        private readonly string comment;

        /// <summary>
        /// Напоминать о брони
        /// </summary>
        private readonly bool shouldRemind;

        /// <summary>
        /// Пользователь, создавший бронь
        /// </summary>
        [DefaultType(typeof(User))]
        private readonly IRmsUser createdBy;

        /// <summary>
        /// Пользователь, который в последний раз модифицировал бронь
        /// </summary>
        [DefaultType(typeof(User))]
        private readonly IRmsUser modifiedBy;

        /// <summary>
        /// Время последней модификации брони
        /// </summary>
        private readonly DateTime modified;

        /// <summary>
        /// Время прихода гостя по этой брони
        /// </summary>
        private readonly DateTime? guestComing;

        /// <summary>
        /// Время ухода гостя по этой брони
        /// </summary>
        private readonly DateTime? guestGoOut;

        /// <summary>
        /// Статус брони
        /// </summary>
        private readonly ReserveStatus status;

        /// <summary>
        /// Список столиков по броне
        /// </summary>
        private readonly TablesList reservedTables;

        /// <summary>
        /// Причина отмены брони
        /// </summary>
        private readonly ReserveCancelCause cancelCause;
        
        /// <summary>
        /// Заказ, по которому создана бронь
        /// </summary>
        private readonly Guid orderId;

        /// <summary>
        /// Внешний номер брони
        /// </summary>
        private readonly Guid externalId;

        /// <summary>
        /// Номер брони
        /// </summary>
        private readonly int number;

        /// <summary>
        /// Besides its own column, this flag decides which localized text each IFriendlyLockable
        /// message method returns: banquet wording when true, reserve wording otherwise.
        /// </summary>
        private readonly bool isBanquet;

        /// <summary>
        /// Held as a non-nullable Guid even though its column allows null, so a missing customer
        /// shows up here as Guid.Empty.
        /// </summary>
        private readonly Guid customerId;

        private readonly string phone;

        private readonly string email;

        #region IReserveEntity

        /// <summary>
        /// The new modifier re-exposes the base Id as a getter only, so that the primary-key column
        /// mapping can sit on a member of this class.
        /// </summary>
        [Column(IsPrimaryKey = true)]
        public new Guid Id
        {
            get { return base.Id; }
        }

        [Column(CanBeNull = false)]
        public DateTime Created
        {
            get { return created; }
        }

        /// <summary>
        /// This re-exposes the base value, which is set through the internal setter in the
        /// constructor, so that it can be mapped as a non-null column here.
        /// </summary>
        [Column(CanBeNull = false)]
        public new Guid LastChangedTerminalId
        {
            get { return base.LastChangedTerminalId; }
        }

        [Column(CanBeNull = false)]
        public int Revision
        {
            get { return revision; }
        }

        /// <summary>
        /// This re-exposes the base sync revision for column mapping. The value is written once, at
        /// the end of the constructor.
        /// </summary>
        [Column(CanBeNull = false)]
        public new int SyncRevision
        {
            get { return base.SyncRevision; }
        }

        [Column(CanBeNull = false)]
        public DateTime DateTime
        {
            get { return dateTime; }
        }

        [Column(CanBeNull = false, DbType = "nvarchar(4000)")]
        public string ActivityType
        {
            get { return activityType; }
        }

        [Column(CanBeNull = false)]
        public int GuestsCount
        {
            get { return guests; }
        }

        /// <summary>
        /// The TimeSpan is stored in a bigint column. The MemberMapper attribute handles the
        /// conversion between the 64-bit integer and the TimeSpan.
        /// </summary>
        [Column(CanBeNull = true, DataType = global::LinqToDB.DataType.Int64, DbType = "bigint")]
        [MemberMapper(typeof(TimeSpan))]
        public TimeSpan Duration
        {
            get { return duration; }
        }

        [Column(CanBeNull = false, DbType = "nvarchar(4000)")]
        public string Comment
        {
            get { return comment; }
        }

        [Column(CanBeNull = false)]
        public bool ShouldRemind
        {
            get { return shouldRemind; }
        }

        /// <summary>
        /// The user object is not stored whole. The column is a uniqueidentifier named
        /// CreatedByUserId, and the MemberMapper for IRmsUser maps between that id and the user.
        /// </summary>
        [Column(CanBeNull = true, Name = "CreatedByUserId", DbType = "uniqueidentifier")]
        [MemberMapper(typeof(IRmsUser))]
        public IRmsUser CreatedBy
        {
            get { return createdBy; }
        }

        /// <summary>
        /// This is mapped the same way as CreatedBy, to the ModifiedByUserId column.
        /// </summary>
        [Column(CanBeNull = true, Name = "ModifiedByUserId", DbType = "uniqueidentifier")]
        [MemberMapper(typeof(IRmsUser))]
        public IRmsUser ModifiedBy
        {
            get { return modifiedBy; }
        }

        [Column(CanBeNull = false)]
        public DateTime Modified
        {
            get { return modified; }
        }

        /// <summary>
        /// This is nullable. Null means no arrival time has been recorded for this reservation.
        /// </summary>
        [Column]
        public DateTime? GuestComing
        {
            get { return guestComing; }
        }

        [Column]
        public DateTime? GuestGoOut
        {
            get { return guestGoOut; }
        }

        [Column(CanBeNull = false)]
        public ReserveStatus Status
        {
            get { return status; }
        }

        /// <summary>
        /// This has no Column attribute, so the table list is not written as a column of "Reserves"
        /// by this mapping.
        /// </summary>
        public TablesList ReservedTables
        {
            get { return reservedTables; }
        }

        [Column(CanBeNull = false)]
        public ReserveCancelCause CancelCause
        {
            get { return cancelCause; }
        }

        /// <summary>
        /// Guid.Empty here means no linked order, and GetDependents then yields nothing.
        /// </summary>
        [Column(CanBeNull = false)]
        public Guid OrderId
        {
            get { return orderId; }
        }

        [Column(CanBeNull = false)]
        public Guid ExternalId
        {
            get { return externalId; }
        }

        [Column(CanBeNull = false)]
        public int Number
        {
            get { return number; }
        }

        [Column(CanBeNull = false)]
        public bool IsBanquet
        {
            get { return isBanquet; }
        }

        [Column(CanBeNull = true, DbType = "uniqueidentifier")]
        public Guid CustomerId
        {
            get { return customerId; }
        }

        [Column(DbType = "nvarchar(4000)")]
        public string Phone
        {
            get { return phone; }
        }

        [Column(DbType = "nvarchar(4000)")]
        public string Email
        {
            get { return email; }
        }

        #endregion

        /// <summary>
        /// The parameterless constructor is private and leaves every field at its default value.
        /// </summary>
        private Reserve()
        {
        }

        /// <summary>
        /// The parameters are assigned to the matching fields one by one. The id goes to the base
        /// constructor, and the sync data goes to the base setters at the end.
        /// </summary>
        public Reserve(
            Guid id,
            int syncRevision,
            Guid lastChangedTerminalId,
            int revision,
            DateTime dateTime,
            Guid orderId,
            Guid externalId,
            string activityType,
            int guests,
            TimeSpan duration,
            string comment,
            bool shouldRemind,
            int number,
            IRmsUser createdBy,
            IRmsUser modifiedBy,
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
            string email)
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
            // The base class setters are internal, so this class can write them directly. They are
            // not constructor arguments of the base.
            base.SyncRevision = syncRevision;
            base.LastChangedTerminalId = lastChangedTerminalId;
        }

        #region ILockable

        /// <summary>
        /// The entity is already an ISynchronizedFrontEntity, so it returns itself instead of a
        /// wrapper.
        /// </summary>
        public ISynchronizedFrontEntity AsSynchronizedLockable()
        {
            return this;
        }

        #endregion

        #region IFriendlyLockable

        public IFriendlyLockable AsFriendlyLockable()
        {
            return this;
        }

        /// <summary>
        /// The builder is given this instance. Because the reservation is immutable, edits are made
        /// through it rather than by changing fields.
        /// </summary>
        public IReserveBuilder CreateBuilder()
        {
            return new Brarovo.CashServer.EntityBuilders.Reserves.ReserveBuilder(this);
        }

        /// <summary>
        /// With a null or empty userName, the format has only the terminal name as its argument.
        /// Otherwise the terminal and user names are both passed, in that order. For example,
        /// userName "" on a banquet selects BanquetLockedOnTerminal formatted with terminalName.
        /// </summary>
        string IFriendlyLockable.GetAlreadyLockedMessage(string terminalName, string userName)
        {
            return string.IsNullOrEmpty(userName)
                       ? string.Format(IsBanquet
                                           ? LockServiceLocalResources.BanquetLockedOnTerminal
                                           : LockServiceLocalResources.ReserveLockedOnTerminal, terminalName)
                       : string.Format(IsBanquet
                                           ? LockServiceLocalResources.BanquetLockedOnTerminalByUser
                                           : LockServiceLocalResources.ReserveLockedOnTerminalByUser, terminalName,
                                       userName);
        }

        /// <summary>
        /// This returns a fixed text, either the banquet or the reserve variant, with no format
        /// arguments.
        /// </summary>
        string IFriendlyLockable.GetTooSmallRevisionMessage()
        {
            return IsBanquet
                       ? LockServiceLocalResources.BanquetRevisionIsTooSmall
                       : LockServiceLocalResources.ReserveRevisionIsTooSmall;
        }

        string IFriendlyLockable.GetObjectNotFoundMessage()
        {
            return IsBanquet ? LockServiceLocalResources.BanquetNotFound : LockServiceLocalResources.ReserveNotFound;
        }

        string IFriendlyLockable.GetNewObjectIsFoundMessage()
        {
            return IsBanquet
                       ? LockServiceLocalResources.NewBanquetIsFound
                       : LockServiceLocalResources.NewReserveIsFound;
        }

        #endregion

        #region ILockableWithDependents

        /// <summary>
        /// This is a lazy iterator. The order lookup runs only when the sequence is enumerated, and
        /// it yields at most one item.
        /// </summary>
        public IEnumerable<ILockable> GetDependents()
        {

            // An empty OrderId skips the lookup, so a reservation without an order has no
            // dependents.
            if (OrderId != Guid.Empty)
            {
                // TryGet can return null, for example if the order is not among the loaded front
                // entities. In that case nothing is yielded and no error is raised.
                var order = FrontEntity.Services.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(OrderId);
                if (order != null)
                {
                    yield return order;
                }
            }
        }

        #endregion
    }
}
