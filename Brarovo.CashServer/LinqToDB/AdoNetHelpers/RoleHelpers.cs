using System;
using System.Collections.Generic;
using System.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.CashServer.Data;
using Role = Brarovo.CashServer.Data.Role;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers {
	/// <summary>
	/// AdoNet helpers for роль
	/// </summary>
	internal static class RoleHelpers {
		/// <summary>
		/// Имя таблицы, соответствующей данной сущности
		/// </summary>
		public const string TableName = "Roles";
		/// <summary>
		/// Имя первичного индекса (сформированного по первичному ключу) данной таблицы
		/// </summary>
		public const string PkIndexName = "PK_Roles";

		/// <summary>
		/// Индексы столбцов таблицы <see cref="TableName"/>
		/// </summary>
		internal class ColumnIndicesContainer {
			/// <summary>
			/// Индекс столбца 'Id'
			/// </summary>
			[CLSCompliant(false)]
			public readonly int Id;
			/// <summary>
			/// Индекс столбца 'Revision'
			/// </summary>
			[CLSCompliant(false)]
			public readonly int Revision;
			/// <summary>
			/// Индекс столбца 'Deleted'
			/// </summary>
			[CLSCompliant(false)]
			public readonly int Deleted;
			/// <summary>
			/// Индекс столбца 'IsAdmin'
			/// </summary>
			[CLSCompliant(false)]
			public readonly int IsAdmin;
			/// <summary>
			/// Индекс столбца 'NameValue'
			/// </summary>
			[CLSCompliant(false)]
			public readonly int NameValue;
			/// <summary>
			/// Индекс столбца 'NameResourceId'
			/// </summary>
			[CLSCompliant(false)]
			public readonly int NameResourceId;
			/// <summary>
			/// Индекс столбца 'ScheduleType'
			/// </summary>
			[CLSCompliant(false)]
			public readonly int ScheduleType;
			/// <summary>
			/// Индекс столбца 'CanWorkBySubstitutedCard'
			/// </summary>
			[CLSCompliant(false)]
			public readonly int CanWorkBySubstitutedCard;
			/// <summary>
			/// Индекс столбца 'RequiresConfirmationForWorkOutOfSchedule'
			/// </summary>
			[CLSCompliant(false)]
			public readonly int RequiresConfirmationForWorkOutOfSchedule;
			/// <summary>
			/// Индекс столбца 'AttendanceOvertime'
			/// </summary>
			[CLSCompliant(false)]
			public readonly int AttendanceOvertime;

			/// <summary>
			/// Resolves each ordinal by column name once, so Read does not depend on the column
			/// order returned by "SELECT *". A column that is missing makes GetOrdinal throw here.
			/// </summary>
			[CLSCompliant(false)]
			public ColumnIndicesContainer(IDataRecord record) {
				Id = record.GetOrdinal("Id");
				Revision = record.GetOrdinal("Revision");
				Deleted = record.GetOrdinal("Deleted");
				IsAdmin = record.GetOrdinal("IsAdmin");
				NameValue = record.GetOrdinal("NameValue");
				NameResourceId = record.GetOrdinal("NameResourceId");
				ScheduleType = record.GetOrdinal("ScheduleType");
				CanWorkBySubstitutedCard = record.GetOrdinal("CanWorkBySubstitutedCard");
				RequiresConfirmationForWorkOutOfSchedule = record.GetOrdinal("RequiresConfirmationForWorkOutOfSchedule");
				AttendanceOvertime = record.GetOrdinal("AttendanceOvertime");
			}
		}
		/// <summary>
		/// Shared by every reader of the Roles table. EnsureColumnIndices sets it once and nothing
		/// resets it, so the ordinals from the first reader are reused for all later ones.
		/// </summary>
		private static ColumnIndicesContainer columnIndices;
		/// <summary>
		/// Индексы столбцов таблицы <see cref="TableName"/>
		/// </summary>
		[CLSCompliant(false)]
		public static ColumnIndicesContainer ColumnIndices {
			get {
				// Read fails here unless EnsureColumnIndices has already run. Every ReadAll and
				// ReadOrDefault calls it before the first Read.
				if (columnIndices == null) {
					throw new InvalidOperationException("Column indices for Role haven't been initialized yet.");
				}
				return columnIndices;
			}
		}
		/// <summary>
		/// Инициализировать индексы по столбцам таблицы таблицы <see cref="TableName"/>
		/// </summary>
		/// <param name="record"><see cref="IDataRecord"/>, представляющий одну строку</param>
		[CLSCompliant(false)]
		internal static void EnsureColumnIndices(IDataRecord record) {
			// Only the first call builds the container. Later records are not examined, even if
			// their column layout differs.
			if (columnIndices != null) {
				return;
			}
			columnIndices = new ColumnIndicesContainer(record);
		}

		/// <summary>
		/// Извлечь из <see cref="IDataRecord"/> данные сущности
		/// </summary>
		/// <param name="record"><see cref="IDataRecord"/>, представляющий одну строку</param>
		/// <param name="deserializationContext">Контекст десериализации</param>
		/// <returns>Экземпляр класса <see cref="Role"/></returns>
		[CLSCompliant(false)]
		public static Role Read(IDataRecord record, IDeserializationContext deserializationContext) {
			if (record == null) {
				throw new ArgumentNullException("record");
			}
			if (deserializationContext == null) {
				throw new ArgumentNullException("deserializationContext");
			}

			// The key is read first because the deserialization context creates the root entity
			// from it before any other field is set.
			var entityId = record.GetGuid(ColumnIndices.Id);
			var result = deserializationContext.CreateRootEntity<Role>(entityId, typeof(Role));
			result.Id = record.GetGuid(ColumnIndices.Id);
			result.Revision = record.GetInt32(ColumnIndices.Revision);
			result.Deleted = record.GetBoolean(ColumnIndices.Deleted);
			result.IsAdmin = record.GetBoolean(ColumnIndices.IsAdmin);
			// NULL in the name columns becomes a null string. Insert and Update write a null
			// string back as DBNull, so null round-trips.
			result.NameValue = record.IsDBNull(ColumnIndices.NameValue) ? null : record.GetString(ColumnIndices.NameValue);
			result.NameResourceId = record.IsDBNull(ColumnIndices.NameResourceId) ? null : record.GetString(ColumnIndices.NameResourceId);
			// ScheduleType is nullable: NULL gives null, and any other value goes through the
			// mapping schema to RoleScheduleType. That matches the ConvertParameterValue call used
			// on write.
			result.ScheduleType = record.IsDBNull(ColumnIndices.ScheduleType) ? null : (RoleScheduleType?)CashServerMappingSchema.Instance.ConvertChangeType(record.GetValue(ColumnIndices.ScheduleType), typeof(RoleScheduleType));
			result.CanWorkBySubstitutedCard = record.GetBoolean(ColumnIndices.CanWorkBySubstitutedCard);
			result.RequiresConfirmationForWorkOutOfSchedule = record.GetBoolean(ColumnIndices.RequiresConfirmationForWorkOutOfSchedule);
			// AttendanceOvertime has no NULL check, so the stored value is always converted to
			// TimeSpan by the mapping schema.
			result.AttendanceOvertime = (TimeSpan)CashServerMappingSchema.Instance.ConvertChangeType(record.GetValue(ColumnIndices.AttendanceOvertime), typeof(TimeSpan));
			// The context is told about the entity before the entity's own AfterDeserialization
			// runs. Both steps happen only after every field is set.
			deserializationContext.OnDeserialized(result);
			result.AfterDeserialization();
			return result;
		}

		/// <summary>
		/// Получить существующие сущности из таблицы
		/// </summary>
		/// <param name="connection">Соединение с БД</param>
		/// <param name="deserializationContext">Контекст десериализации</param>
		/// <returns>Список десериализованных экземпляров класса <see cref="Role"/></returns>
		[CLSCompliant(false)]
		public static IReadOnlyList<Role> ReadAll(IDbConnection connection, IDeserializationContext deserializationContext) {
			if (connection == null) {
				throw new ArgumentNullException("connection");
			}
			if (deserializationContext == null) {
				throw new ArgumentNullException("deserializationContext");
			}

			// The command is disposed once ReadAll returns, and all rows are already copied into
			// the list by then.
			using (var command = connection.CreateCommand()) {
				return ReadAll(command, deserializationContext);
			}
		}

		/// <summary>
		/// Получить существующие сущности из таблицы
		/// </summary>
		/// <param name="command">Команда БД</param>
		/// <param name="deserializationContext">Контекст десериализации</param>
		/// <returns>Список десериализованных экземпляров класса <see cref="Role"/></returns>
		[CLSCompliant(false)]
		public static IReadOnlyList<Role> ReadAll(IDbCommand command, IDeserializationContext deserializationContext) {
			if (command == null) {
				throw new ArgumentNullException("command");
			}
			if (deserializationContext == null) {
				throw new ArgumentNullException("deserializationContext");
			}

			// Reads run with no transaction attached, even if the command carried one before.
			command.Transaction = null;
			command.CommandText = "SELECT * FROM [Roles]";
			var result = new List<Role>();
			using (var reader = command.ExecuteReader()) {
				EnsureColumnIndices(reader);
				while (reader.Read()) {
					// An empty table gives an empty list, never null.
					result.Add(Read(reader, deserializationContext));
				}
			}

			return result;
		}

		/// <summary>
		/// Получить экземпляр класса <see cref="Role"/> по ключу и десериализовать его, либо задать значение по умолчанию
		/// </summary>
		/// <param name="connection">Соединение с БД</param>
		/// <param name="id">Ключ</param>
		/// <param name="deserializationContext">Контекст десериализации</param>
		/// <returns>Экземпляр класса <see cref="Role"/> или <c>null</c>, если сущности с таким ключом нет</returns>
		[CLSCompliant(false)]
		public static Role ReadOrDefault(IDbConnection connection, Guid id, IDeserializationContext deserializationContext) {
			if (connection == null) {
				throw new ArgumentNullException("connection");
			}
			if (deserializationContext == null) {
				throw new ArgumentNullException("deserializationContext");
			}

			// A fresh command is used, so there are no earlier parameters to clear, unlike the
			// IDbCommand overload.
			using (var command = connection.CreateCommand()) {
				command.CommandText = "SELECT * FROM [Roles] WHERE [Id]=@Id";
				command.AddParameter("Id", id);
				command.Transaction = null;
				using (var reader = command.ExecuteReader()) {
					EnsureColumnIndices(reader);
					// Only the first row is read. Id is the primary key, so at most one row
					// matches.
					if (reader.Read()) {
						return Read(reader, deserializationContext);
					}
					return null;
				}
			}
		}
		/// <summary>
		/// Получить экземпляр класса <see cref="Role"/> по ключу и десериализовать его, либо задать значение по умолчанию
		/// </summary>
		/// <param name="command">Команда БД</param>
		/// <param name="id">Ключ</param>
		/// <param name="deserializationContext">Контекст десериализации</param>
		/// <returns>Экземпляр класса <see cref="Role"/> или <c>null</c>, если сущности с таким ключом нет</returns>
		[CLSCompliant(false)]
		public static Role ReadOrDefault(IDbCommand command, Guid id, IDeserializationContext deserializationContext) {
			if (command == null) {
				throw new ArgumentNullException("command");
			}
			if (deserializationContext == null) {
				throw new ArgumentNullException("deserializationContext");
			}

			command.CommandText = "SELECT * FROM [Roles] WHERE [Id]=@Id";
			// The command may have been used before, so old parameters are removed before @Id is
			// bound.
			command.Parameters.Clear();
			command.AddParameter("Id", id);
			command.Transaction = null;
			using (var reader = command.ExecuteReader()) {
				EnsureColumnIndices(reader);
				if (reader.Read()) {
					return Read(reader, deserializationContext);
				}
				return null;
			}
		}

		/// <summary>
		/// Добавить в таблицу запись с данными сущности
		/// </summary>
		/// <param name="role">Сохраняемый экземпляр <see cref="Role"/></param>
		/// <param name="command">Команда БД</param>
		/// <returns>Количество записанных строк</returns>
		[CLSCompliant(false)]
		public static int Insert(Role role, IDbCommand command) {
			if (role == null) {
				throw new ArgumentNullException("role");
			}
			if (command == null) {
				throw new ArgumentNullException("command");
			}

			// The column list, the parameter names and Read must stay in step. Inserting an Id
			// that already exists breaks PK_Roles.
			command.CommandText = "INSERT INTO [Roles] ([Id], [Revision], [Deleted], [IsAdmin], [NameValue], [NameResourceId], [ScheduleType], [CanWorkBySubstitutedCard], [RequiresConfirmationForWorkOutOfSchedule], [AttendanceOvertime]) VALUES (@Id, @Revision, @Deleted, @IsAdmin, @NameValue, @NameResourceId, @ScheduleType, @CanWorkBySubstitutedCard, @RequiresConfirmationForWorkOutOfSchedule, @AttendanceOvertime)";
			// Cleared because UpdateOrInsertAndDelete runs Update and then Insert on the same
			// command.
			command.Parameters.Clear();
			command.AddParameter("Id", role.Id);
			command.AddParameter("Revision", role.Revision);
			command.AddParameter("Deleted", role.Deleted);
			command.AddParameter("IsAdmin", role.IsAdmin);
			if (role.NameValue != null) {
				command.AddParameter("NameValue", role.NameValue);
			}
			else {
				command.AddParameter("NameValue", DBNull.Value);
			}
			if (role.NameResourceId != null) {
				command.AddParameter("NameResourceId", role.NameResourceId);
			}
			else {
				command.AddParameter("NameResourceId", DBNull.Value);
			}
			// Uses the same mapping schema as Read, so the stored ScheduleType form is one Read
			// can convert back.
			command.AddParameter("ScheduleType", CashServerMappingSchema.Instance.ConvertParameterValue(role.ScheduleType, typeof(RoleScheduleType)));
			command.AddParameter("CanWorkBySubstitutedCard", role.CanWorkBySubstitutedCard);
			command.AddParameter("RequiresConfirmationForWorkOutOfSchedule", role.RequiresConfirmationForWorkOutOfSchedule);
			command.AddParameter("AttendanceOvertime", CashServerMappingSchema.Instance.ConvertParameterValue(role.AttendanceOvertime, typeof(TimeSpan)));
			return command.ExecuteNonQueryChecked();
		}
		/// <summary>
		/// Обновить запись в таблице данными сущности
		/// </summary>
		/// <param name="role">Сохраняемый экземпляр <see cref="Role"/></param>
		/// <param name="command">Команда БД</param>
		/// <returns>Количество записанных строк</returns>
		[CLSCompliant(false)]
		public static int Update(Role role, IDbCommand command) {
			if (role == null) {
				throw new ArgumentNullException("role");
			}
			if (command == null) {
				throw new ArgumentNullException("command");
			}

			// Id appears only in the WHERE clause and is never changed. The result is the affected
			// row count, which is 0 when no row has that Id.
			command.CommandText = "UPDATE [Roles] SET [Revision]=@Revision, [Deleted]=@Deleted, [IsAdmin]=@IsAdmin, [NameValue]=@NameValue, [NameResourceId]=@NameResourceId, [ScheduleType]=@ScheduleType, [CanWorkBySubstitutedCard]=@CanWorkBySubstitutedCard, [RequiresConfirmationForWorkOutOfSchedule]=@RequiresConfirmationForWorkOutOfSchedule, [AttendanceOvertime]=@AttendanceOvertime WHERE [Id]=@Id";
			command.Parameters.Clear();
			command.AddParameter("Id", role.Id);
			command.AddParameter("Revision", role.Revision);
			command.AddParameter("Deleted", role.Deleted);
			command.AddParameter("IsAdmin", role.IsAdmin);
			if (role.NameValue != null) {
				command.AddParameter("NameValue", role.NameValue);
			}
			else {
				command.AddParameter("NameValue", DBNull.Value);
			}
			if (role.NameResourceId != null) {
				command.AddParameter("NameResourceId", role.NameResourceId);
			}
			else {
				command.AddParameter("NameResourceId", DBNull.Value);
			}
			command.AddParameter("ScheduleType", CashServerMappingSchema.Instance.ConvertParameterValue(role.ScheduleType, typeof(RoleScheduleType)));
			command.AddParameter("CanWorkBySubstitutedCard", role.CanWorkBySubstitutedCard);
			command.AddParameter("RequiresConfirmationForWorkOutOfSchedule", role.RequiresConfirmationForWorkOutOfSchedule);
			command.AddParameter("AttendanceOvertime", CashServerMappingSchema.Instance.ConvertParameterValue(role.AttendanceOvertime, typeof(TimeSpan)));
			return command.ExecuteNonQueryChecked();
		}

		/// <summary>
		/// Добавить или обновить в таблице данными сущностей. Удалить записи в таблице по ключам
		/// </summary>
		/// <param name="role">Сохраняемый экземпляр <see cref="Role"/></param>
		/// <param name="transaction">Транзакция БД</param>
		[CLSCompliant(false)]
		public static void UpdateOrInsert(Role role, IDbTransaction transaction) {
			if (role == null) {
				throw new ArgumentNullException("role");
			}
			// The entity is wrapped in a one-item array, and no rows are deleted.
			UpdateOrInsert(new [] { role }, transaction);
		}
		/// <summary>
		/// Добавить или обновить в таблице данными сущностей. Удалить записи в таблице по ключам
		/// </summary>
		/// <param name="roles">Коллекция сущностей, которые необходимо обновить в таблице</param>
		/// <param name="transaction">Транзакция БД</param>
		[CLSCompliant(false)]
		public static void UpdateOrInsert(IReadOnlyCollection<Role> roles, IDbTransaction transaction) {
			// An empty key list means this path only updates or inserts.
			UpdateOrInsertAndDelete(roles, Array.Empty<Guid>(), transaction);
		}
		/// <summary>
		/// Добавить или обновить в таблице данными сущностей. Удалить записи в таблице по ключам
		/// </summary>
		/// <param name="roles">Коллекция сущностей, которые необходимо обновить в таблице</param>
		/// <param name="idsToDelete">Коллекция ключей, записи с которыми необходимо удалить из таблицы</param>
		/// <param name="transaction">Транзакция БД</param>
		/// <param name="onUpdate">Действие, выполняемое при обновлении сущности</param>
		[CLSCompliant(false)]
		public static void UpdateOrInsertAndDelete(IReadOnlyCollection<Role> roles, IReadOnlyCollection<Guid> idsToDelete, IDbTransaction transaction, Action<Role> onUpdate = null) {
			if (roles == null) {
				throw new ArgumentNullException("roles");
			}
			if (idsToDelete == null) {
				throw new ArgumentNullException("idsToDelete");
			}
			if (transaction == null) {
				throw new ArgumentNullException("transaction");
			}

			// All statements share one command enlisted in the caller's transaction. Commit and
			// rollback are left to the caller.
			using (var command = transaction.Connection.CreateCommand()) {
				command.Transaction = transaction;
				foreach (var role in roles) {
					// The upsert tries Update first. A count of 1 means the row existed, so
					// onUpdate runs; any other count falls through to Insert. Example: for a new
					// Id, Update returns 0 and Insert adds the row.
					if (Update(role, command) == 1) {
						if (onUpdate != null) {
							onUpdate(role);
						}
						continue;
					}
					Insert(role, command);
				}

				// Deletes run after all updates and inserts, so an Id that is both saved and
				// listed here ends up deleted.
				foreach (var id in idsToDelete) {
					// Text and parameters are reset on each pass because the same command was last
					// used for Update or Insert.
					command.CommandText = "DELETE FROM [Roles] WHERE [Id]=@Id";
					command.Parameters.Clear();
					command.AddParameter("Id", id);
					command.ExecuteNonQueryChecked();
				}
			}
		}
	}
}
