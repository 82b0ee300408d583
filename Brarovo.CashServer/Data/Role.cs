/*
 * Defines a staff role that is both mapped to the Roles table through LinqToDB and filled from the
 * office server's role by ConvertFrom. The new-declared properties re-expose base entity fields so
 * they can carry column attributes. The localizable name is stored as two nullable columns: a
 * literal value or a resource id, whichever the name is. Allowed grants every permission to admins
 * and otherwise asks the permission owner whether the permission is in the Allowed state.
 */
using System;
using JetBrains.Annotations;
using LinqToDB.Mapping;
using Brarovo.CashServer.Data.Database;
using Brarovo.CashServer.LinqToDB;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using NotNullAttribute = JetBrains.Annotations.NotNullAttribute;
using Role = Brarovo.CashServer.Data.Role;

namespace Brarovo.CashServer.Data
{
	[ServerRootEntity]
	[global::LinqToDB.Mapping.Table(Name = "Roles")]
	[GenerateAdoNetHelpers]
	[global::LinqToDB.Reflection.ObjectFactory(typeof(ServerEntityObjectFactory<Role>))]
	public sealed class Role : SimplePermissionOwner, IRmsAssignable<global::Brarovo.Data.Role>, IRmsCompatible<global::Brarovo.Data.Role>, IRole
	{
		[NotNull]
		LocalizableString name;

		bool canWorkBySubstitutedCard;
		bool requiresConfirmationForWorkOutOfSchedule;
		RoleScheduleType scheduleType;
		TimeSpan attendanceOvertime;

		#region Поля для работы со СУБД

		/// <summary>
		/// The second attribute applies only to the SQLite configuration. There the Guid is stored
		/// as TEXT with NOCASE collation, so key comparisons ignore letter case.
		/// </summary>
		[Column(IsPrimaryKey = true)]
		[Column(IsPrimaryKey = true, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
		public new Guid Id
		{
			get => base.Id;
			set => base.Id = value;
		}

		[Column(CanBeNull = false)]
		public new int Revision
		{
			get => base.Revision;
			set => base.Revision = value;
		}

		[Column(CanBeNull = false)]
		public new bool Deleted
		{
			get => base.Deleted;
			set => base.Deleted = value;
		}

		[Column(CanBeNull = false)]
		public new bool IsAdmin
		{
			get => base.IsAdmin;
			set => base.IsAdmin = value;
		}

		[Column(DbType = "nvarchar(4000)", CanBeNull = true)]
		public string NameValue
		{
			// Null when the name is a resource id, so for a given name only one of the two name
			// columns holds text.
			get => !name.IsResourceId ? name.ValueOrResourceId : null;
			set
			{
				// Ignoring null matters when a row is loaded. The unused name column comes back
				// null, and skipping it keeps the name set from the other column whichever order
				// the two are assigned.
				if (value is null)
				{
					return;
				}

				name = LocalizableString.FromValue(value);
			}
		}

		[Column(DbType = "nvarchar(4000)", CanBeNull = true)]
		public string NameResourceId
		{
			get => name.IsResourceId ? name.ValueOrResourceId : null;
			set
			{
				if (value is null)
				{
					return;
				}

				name = LocalizableString.FromResourceId(value);
			}
		}

		[Column(DbType = "nvarchar(50)", CanBeNull = true)]
		[MemberMapper(typeof(RoleScheduleType))]
		public RoleScheduleType ScheduleType
		{
			get => scheduleType;
			set => scheduleType = value;
		}

		[Column(CanBeNull = false)]
		public bool CanWorkBySubstitutedCard
		{
			get => canWorkBySubstitutedCard;
			set => canWorkBySubstitutedCard = value;
		}

		[Column(CanBeNull = false)]
		public bool RequiresConfirmationForWorkOutOfSchedule
		{
			get => requiresConfirmationForWorkOutOfSchedule;
			set => requiresConfirmationForWorkOutOfSchedule = value;
		}

		/// <summary>
		/// Stored as a bigint through a TimeSpan member mapper.
		/// </summary>
		[Column(DbType = "bigint", DataType = global::LinqToDB.DataType.Int64, CanBeNull = true)]
		[MemberMapper(typeof(TimeSpan))]
		public TimeSpan AttendanceOvertime
		{
			get => attendanceOvertime;
			set => attendanceOvertime = value;
		}

		#endregion


		/// <summary>
		/// Название должности
		/// </summary>
		public string Name
		{
			get
			{
				var value = name.Value;
				return value;
			}
		}

		public bool Allowed(Permission permission)
		{
			// IsAdmin short-circuits, so an admin is allowed every permission whatever its stored
			// states are.
			return IsAdmin || CheckState(permission, PermissionState.Allowed);
		}

		public void ConvertFrom(global::Brarovo.Data.Role source, IDeserializationContext cache)
		{
			// Reads the permission-owner fields of the base type before the role-specific ones.
			ReadSimplePermissionOwnerFields(source);
			name = LocalizableString.FromLocalizableValue(source.Name);
			scheduleType = source.ScheduleType;
			canWorkBySubstitutedCard = source.CanWorkBySubstitutedCard;
			requiresConfirmationForWorkOutOfSchedule = source.RequiresConfirmationForWorkOutOfSchedule;
			attendanceOvertime = TimeSpan.FromMinutes(source.AttendanceOvertime.Minutes);
		}

		public global::Brarovo.Data.Role ConvertTo()
		{
			return this.CreatePersistedEntityWithCommonFields<global::Brarovo.Data.Role>();
		}
	}
}
