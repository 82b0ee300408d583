/*
 * Maps a table reservation or banquet to the "Reserves" table and supplies its lock behaviour to
 * the cash server. The lock interfaces get localized "already locked", "revision too small", "not
 * found" and "new object found" texts, each worded for a banquet or a reserve according to
 * IsBanquet. GetDependents is how a lock on a banquet reaches its order: the order linked by
 * OrderId is looked up in the shared front-entity registry and handed back as a dependent
 * lockable.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using BLToolkit.Mapping;
using BLToolkit.Reflection;
using JetBrains.Annotations;
using Brarovo.CashServer.BLToolkit;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Hosting;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Data;
using Brarovo.Data.CancelCause;
using Brarovo.Framework.Data;
using IxteMex.Localization.Resources;


namespace Brarovo.CashServer.Data
{
	[Table(Name = "Reserves")]
	[ObjectFactory(typeof(FrontEntityObjectFactory<Reserve>))]
	[FrontRootEntity]
	public sealed class Reserve : SynchronizedFrontEntity, IReserve
	{
		/// <summary>
		/// Redeclared with new so the column attribute can sit on this property, while the value is
		/// still kept by the base entity; LastChangedTerminalId and SyncRevision follow the same
		/// pattern.
		/// </summary>
		[Column(IsPrimaryKey = true)] public new Guid Id
		{
			get { return base.Id; }
			set { base.Id = value; }
		}

		[Column(CanBeNull = false)] public DateTime Created { get; set; }

		[Column(CanBeNull = false)] public new Guid LastChangedTerminalId
		{
			get { return base.LastChangedTerminalId; }
			set { base.LastChangedTerminalId = value; }
		}

		[Column(CanBeNull = false)] public int Revision { get; set; }

		[Column(CanBeNull = false)] public new int SyncRevision
		{
			get { return base.SyncRevision; }
			set { base.SyncRevision = value; }
		}

		/// <summary>
		/// Carries no Column attribute and its backing field is marked Transient, so it is not part
		/// of the stored row.
		/// </summary>
		[field: Transient]
		public bool IsInvalidated { get; set; }

		[Column(CanBeNull = false)] public DateTime DateTime { get; set; }
		
		[Column(CanBeNull = false)] public string ActivityType { get; set; } = string.Empty;

		[Column(CanBeNull = false)] public int Guests { get; set; }

		/// <summary>
		/// The TimeSpan goes into a bigint column through the generic member mapper, not as a
		/// native time type.
		/// </summary>
		[Column(CanBeNull = false, DbType = "bigint")]
		[MemberMapper(typeof (GenericMemberMapper<TimeSpan>))]
		public TimeSpan Duration { get; set; }

		[Column(CanBeNull = false)] public string Comment { get; set; } = string.Empty;

		[Column(CanBeNull = false)] public bool ShouldRemind { get; set; }

		/// <summary>
		/// Only the user's id is stored, in CreatedByUserId; the field's DefaultType tells the
		/// mapper to build a User when it materializes the reference.
		/// </summary>
		[Column(CanBeNull = true, Name = "CreatedByUserId", DbType = "uniqueidentifier")]
		[MemberMapper(typeof (GenericMemberMapper<IUser>))]
		[field: DefaultType(typeof (User))]
		public IUser CreatedBy { get; set; }

		[Column(CanBeNull = true, Name = "ModifiedByUserId", DbType = "uniqueidentifier")]
		[MemberMapper(typeof (GenericMemberMapper<IUser>))]
		[field: DefaultType(typeof (User))]
		public IUser ModifiedBy { get; set; }

		[Column(CanBeNull = false)] public DateTime Modified { get; set; }

		[Column] public DateTime? GuestComing { get; set; }

		[Column] public DateTime? GuestGoOut { get; set; }

		/// <summary>
		/// Stored as nvarchar(50) through the generic mapper; a new instance starts as NEW.
		/// </summary>
		[Column(CanBeNull = false, DbType = "nvarchar(50)")]
		[MemberMapper(typeof(GenericMemberMapper<ReserveStatus>))]
		public ReserveStatus Status { get; set; } = ReserveStatus.NEW;

		/// <summary>
		/// Has no Column attribute, so the table mapping here does not store it.
		/// </summary>
		public TablesList ReservedTables { get; set; }

		[Column(CanBeNull = false)]
		public ReserveCancelCause CancelCause { get; set; }

		[Column(CanBeNull = false)] public Guid OrderId { get; set; }

		[Column(CanBeNull = false)] public int Number { get; set; }

		[Column(CanBeNull = false)] public bool IsBanquet { get; set; }

		[Column(CanBeNull = true, DbType = "uniqueidentifier")]
		public Guid? CustomerId { get; set; }

		[Column] public string Phone { get; set; }

		[Column] public string Email { get; set; }

		public ISynchronizedFrontEntity AsSynchronizedLockable()
		{
			return this;
		}

		public IFriendlyLockable AsFriendlyLockable()
		{
			return this;
		}

		/// <summary>
		/// Picks one of four texts: the banquet or reserve wording, each with or without a user. A
		/// null or empty userName falls back to the terminal-only format, so a banquet locked on
		/// terminal "T2" with no user gives BanquetLockedOnTerminal formatted with "T2".
		/// </summary>
		string IFriendlyLockable.GetAlreadyLockedMessage(string terminalName, string userName)
		{
			return IsBanquet
				? string.IsNullOrEmpty(userName)
					? string.Format(LockServiceLocalResources.BanquetLockedOnTerminal, terminalName)
					: string.Format(LockServiceLocalResources.BanquetLockedOnTerminalByUser, terminalName, userName)
				: string.IsNullOrEmpty(userName)
					? string.Format(LockServiceLocalResources.ReserveLockedOnTerminal, terminalName)
					: string.Format(LockServiceLocalResources.ReserveLockedOnTerminalByUser, terminalName, userName);
		}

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
			return IsBanquet ? LockServiceLocalResources.NewBanquetIsFound : LockServiceLocalResources.NewReserveIsFound;
		}

		/// <summary>
		/// An iterator, so the lookup runs only when the result is enumerated. The sequence is
		/// empty for a non-banquet, for an empty OrderId, or when TryGet finds no order; otherwise
		/// it holds just that order.
		/// </summary>
		public IEnumerable<ILockable> GetDependents()
		{
			if (IsBanquet)
			{
				if (OrderId != Guid.Empty)
				{
					var order = FrontEntity.Services.FrontEntities.TryGet<IBaseOrderEntity>(OrderId);
					if (order != null)
					{
						yield return order;
					}
				}
			}
		}
	}
}
