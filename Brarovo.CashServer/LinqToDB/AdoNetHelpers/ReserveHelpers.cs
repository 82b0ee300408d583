/*
 * Maps rows of the Reserves table to ReserveBuilder objects and writes Reserve entities back
 * through plain ADO.NET commands with inline SQL. Reading goes through ReadAll or ReadOrDefault.
 * Each runs a SELECT *, stores the column ordinals from the first reader in a static container,
 * and converts every row with Read. Writing goes through Insert and Update, which rebuild the
 * command text and parameter list from a Reserve. UpdateOrInsertAndDelete combines them into an
 * upsert loop followed by deletes, all on one command bound to the caller's transaction. Read
 * fails until the ordinal cache has been filled, so EnsureColumnIndices must run first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reactive.Linq;
using Brarovo.CashServer.Data.Entities.Reserves;
using Brarovo.CashServer.EntityBuilders;
using Brarovo.CashServer.EntityBuilders.Reserves;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
    /// <summary>
    /// The only state shared between calls is the static ordinal cache. The command-taking
    /// overloads overwrite CommandText on the command they are given, while the connection and
    /// transaction overloads create and dispose their own command.
    /// </summary>
    internal static class ReserveHelpers
    {
        /// <summary>
        /// This name is interpolated in square brackets into every SQL statement below, so changing
        /// it renames the table for all reads, writes and deletes at once.
        /// </summary>
        public const string TableName = "Reserves";
        /// <summary>
        /// Built by prefixing the table name, giving "PK_Reserves".
        /// </summary>
        public const string PkIndexName = "PK_" + TableName;

        /// <summary>
        /// Holds the ordinal of each column, looked up by name once, so Read can use integer
        /// indices on every row instead of name lookups. Most field names equal their column names,
        /// but CreatedBy and ModifiedBy are resolved from the CreatedByUserId and ModifiedByUserId
        /// columns.
        /// </summary>
        internal class ColumnIndicesContainer
        {
            public readonly int Id;
            public readonly int Created;
            public readonly int LastChangedTerminalId;
            public readonly int Revision;
            public readonly int SyncRevision;
            public readonly int LocalRevision;
            public readonly int DateTime;
            public readonly int ActivityType;
            public readonly int GuestsCount;
            public readonly int Duration;
            public readonly int Comment;
            public readonly int ShouldRemind;
            public readonly int CreatedBy;
            public readonly int ModifiedBy;
            public readonly int Modified;
            public readonly int GuestComing;
            public readonly int GuestGoOut;
            public readonly int Status;
            public readonly int CancelCause;
            public readonly int OrderId;
            public readonly int ExternalId;
            public readonly int Number;
            public readonly int IsBanquet;
            public readonly int CustomerId;
            public readonly int Phone;
            public readonly int Email;

            /// <summary>
            /// GetOrdinal throws when a name is missing from the result set, so the record must
            /// come from a query that returns every column listed here. The SELECT * queries in
            /// this class meet that as long as the table has all of these columns.
            /// </summary>
            public ColumnIndicesContainer(IDataRecord record)
            {
                Id = record.GetOrdinal("Id");
                Created = record.GetOrdinal("Created");
                LastChangedTerminalId = record.GetOrdinal("LastChangedTerminalId");
                Revision = record.GetOrdinal("Revision");
                SyncRevision = record.GetOrdinal("SyncRevision");
                LocalRevision = record.GetOrdinal("LocalRevision");
                DateTime = record.GetOrdinal("DateTime");
                ActivityType = record.GetOrdinal("ActivityType");
                GuestsCount = record.GetOrdinal("GuestsCount");
                Duration = record.GetOrdinal("Duration");
                Comment = record.GetOrdinal("Comment");
                ShouldRemind = record.GetOrdinal("ShouldRemind");
                // The property is named after the user reference, while the column holds the
                // user's Guid, which is why the names differ.
                CreatedBy = record.GetOrdinal("CreatedByUserId");
                ModifiedBy = record.GetOrdinal("ModifiedByUserId");
                Modified = record.GetOrdinal("Modified");
                GuestComing = record.GetOrdinal("GuestComing");
                GuestGoOut = record.GetOrdinal("GuestGoOut");
                Status = record.GetOrdinal("Status");
                CancelCause = record.GetOrdinal("CancelCause");
                OrderId = record.GetOrdinal("OrderId");
                ExternalId = record.GetOrdinal("ExternalId");
                Number = record.GetOrdinal("Number");
                IsBanquet = record.GetOrdinal("IsBanquet");
                CustomerId = record.GetOrdinal("CustomerId");
                Phone = record.GetOrdinal("Phone");
                Email = record.GetOrdinal("Email");
            }
        }

        /// <summary>
        /// Filled by the first reader passed to EnsureColumnIndices and then reused for every later
        /// reader. Every query must therefore return the columns at the same positions as that
        /// first one.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;

        /// <summary>
        /// Read uses this getter for every field. It throws InvalidOperationException unless
        /// ReadAll, ReadOrDefault or another EnsureColumnIndices caller has already filled the
        /// cache.
        /// </summary>
        public static ColumnIndicesContainer ColumnIndices
        {
            get
            {
                if (columnIndices == null)
                {
                    throw new InvalidOperationException("Column indices for Reserve haven't been initialized yet.");
                }
                return columnIndices;
            }
        }

        /// <summary>
        /// Only the first call does the name lookups. Later calls return at once, even when given a
        /// different reader, so each query pays only a null check.
        /// </summary>
        internal static void EnsureColumnIndices(IDataRecord record)
        {
            if (columnIndices != null)
            {
                return;
            }
            columnIndices = new ColumnIndicesContainer(record);
        }
        
        /// <summary>
        /// Создает объект <see cref="ReserveBuilder"/> из записи <paramref name="record"/> с использованием заданного контекста ссылок <paramref name="deserializationContext"/>.
        /// <para>Ожидаемый интерфейс таблицы БД:</para>
        /// <para>[Id] uniqueidentifier</para>
        /// <para>[Created] datetime2</para>
        /// <para>[LastChangedTerminalId] uniqueidentifier</para>
        /// <para>[Revision] int</para>
        /// <para>[SyncRevision] int</para>
        /// <para>[LocalRevision] int</para>
        /// <para>[DateTime] datetime2</para>
        /// <para>[ActivityType] nvarchar(50)</para>
        /// <para>[GuestsCount] int</para>
        /// <para>[Duration] bigint</para>
        /// <para>[Comment] nvarchar(200)</para>
        /// <para>[ShouldRemind] bit</para>
        /// <para>[CreatedByUserId] uniqueidentifier</para>
        /// <para>[ModifiedByUserId] uniqueidentifier</para>
        /// <para>[Modified] datetime2</para>
        /// <para>[GuestComing] datetime2</para>
        /// <para>[GuestGoOut] datetime2</para>
        /// <para>[Status] int</para>
        /// <para>[CancelCause] int</para>
        /// <para>[OrderId] uniqueidentifier</para>
        /// <para>[ExternalId] uniqueidentifier</para>
        /// <para>[Number] int</para>
        /// <para>[IsBanquet] bit</para>
        /// <para>[CustomerId] uniqueidentifier</para>
        /// <para>[Phone] nvarchar(50)</para>
        /// <para>[Email] nvarchar(100)</para>
        /// </summary>
        /// <exception cref="ArgumentNullException">Параметры <paramref name="record"/> или <paramref name="deserializationContext"/> пустые.</exception>
        public static ReserveBuilder Read(
            IDataRecord record,
            IDeserializationContext deserializationContext)
        {
            // The arguments are checked before ColumnIndices is touched, so a null argument
            // reports ArgumentNullException rather than the uninitialized-cache error.
            if (record == null) throw new ArgumentNullException(nameof(record));
            if (deserializationContext == null) throw new ArgumentNullException(nameof(deserializationContext));

            // The builder is created with the row's Id, and each property is then filled from its
            // cached ordinal. Only CreatedByUserId, ModifiedByUserId, GuestComing, GuestGoOut,
            // Phone and Email are checked with IsDBNull and mapped to null; every other column is
            // read directly and must hold a value. Duration is read as a raw object and turned
            // into a TimeSpan by the mapping schema. User Guids become IUser references through
            // deserializationContext. Status and CancelCause are plain integer casts, so any
            // stored number yields an enum value even when no member matches it.
            var builder = new ReserveBuilder(record.GetGuid(ColumnIndices.Id))
            {
                Created = record.GetDateTime(ColumnIndices.Created),
                LastChangedTerminalId = record.GetGuid(ColumnIndices.LastChangedTerminalId),
                Revision = record.GetInt32(ColumnIndices.Revision),
                SyncRevision = record.GetInt32(ColumnIndices.SyncRevision),
                LocalRevision = record.GetInt32(ColumnIndices.LocalRevision),
                DateTime = record.GetDateTime(ColumnIndices.DateTime),
                ActivityType = record.GetString(ColumnIndices.ActivityType),
                GuestsCount = record.GetInt32(ColumnIndices.GuestsCount),
                Duration = (TimeSpan)CashServerMappingSchema.Instance.ConvertChangeType(record.GetValue(ColumnIndices.Duration), typeof(TimeSpan)),
                Comment = record.GetString(ColumnIndices.Comment),
                ShouldRemind = record.GetBoolean(ColumnIndices.ShouldRemind),
                CreatedBy = record.IsDBNull(ColumnIndices.CreatedBy) ? null : CashServerMappingSchema.Instance.ConvertChangeType<IUser>(record.GetGuid(ColumnIndices.CreatedBy), deserializationContext),
                ModifiedBy = record.IsDBNull(ColumnIndices.ModifiedBy) ? null : CashServerMappingSchema.Instance.ConvertChangeType<IUser>(record.GetGuid(ColumnIndices.ModifiedBy), deserializationContext),
                Modified = record.GetDateTime(ColumnIndices.Modified),
                GuestComing = record.IsDBNull(ColumnIndices.GuestComing) ? null : record.GetDateTime(ColumnIndices.GuestComing),
                GuestGoOut = record.IsDBNull(ColumnIndices.GuestGoOut) ? null : record.GetDateTime(ColumnIndices.GuestGoOut),
                Status = (ReserveStatus)record.GetInt32(ColumnIndices.Status),
                CancelCause = (ReserveCancelCause)record.GetInt32(ColumnIndices.CancelCause),
                OrderId = record.GetGuid(ColumnIndices.OrderId),
                ExternalId = record.GetGuid(ColumnIndices.ExternalId),
                Number = record.GetInt32(ColumnIndices.Number),
                IsBanquet = record.GetBoolean(ColumnIndices.IsBanquet),
                CustomerId = record.GetGuid(ColumnIndices.CustomerId),
                Phone = record.IsDBNull(ColumnIndices.Phone) ? null : record.GetString(ColumnIndices.Phone),
                Email = record.IsDBNull(ColumnIndices.Email) ? null : record.GetString(ColumnIndices.Email),
            };

            return builder;
        }

        /// <summary>
        /// Считывает все сущности из БД и отдает их списком <see cref="ReserveBuilder"/>, ссылки на объекты восстанавливаются с помощью соглашения о формировании GUID объекта по его типу и идишнику.
        /// </summary>
        public static IReadOnlyList<ReserveBuilder> ReadAll(
            IDbConnection connection,
            IDeserializationContext deserializationContext)
        {
            // The command created here is disposed after the list is built. The list is fully
            // materialized by then, so disposal does not affect the returned items.
            if (connection == null) throw new ArgumentNullException(nameof(connection));
            if (deserializationContext == null) throw new ArgumentNullException(nameof(deserializationContext));

            using (var command = connection.CreateCommand())
            {
                // The command overload sets the SQL text and clears the transaction itself.
                return ReadAll(command, deserializationContext);
            }
        }

        /// <summary>
        /// Считывает все сущности из БД и отдает их списком <see cref="ReserveBuilder"/>, ссылки на объекты восстанавливаются с помощью соглашения о формировании GUID объекта по его типу и идишнику.
        /// <para>ВНИМАНИЕ! Метод ставит свойство <see cref="IDbCommand.Transaction"/> в значение null и не делает никаких действий по возвращении исходного значения.</para>
        /// </summary>
        public static IReadOnlyList<ReserveBuilder> ReadAll(
            IDbCommand command,
            IDeserializationContext deserializationContext)
        {
            if (command == null) throw new ArgumentNullException(nameof(command));
            if (deserializationContext == null) throw new ArgumentNullException(nameof(deserializationContext));

            // Detaches the command from any transaction. If the caller bound this command to a
            // transaction, this query and any later use of the command run without it.
            command.Transaction = null;
            // Only CommandText is replaced; any parameters already on the command stay in place.
            command.CommandText = $"SELECT * FROM [{TableName}]";

            var result = new List<ReserveBuilder>();
            // The reader is disposed before the method returns, so every row is converted into the
            // list first. An empty table gives an empty list, not null.
            using (var reader = command.ExecuteReader())
            {
                // This runs before the first row is fetched, so the column layout comes from the
                // open result set itself. It must precede Read, which depends on ColumnIndices
                // being populated.
                EnsureColumnIndices(reader);
                while (reader.Read())
                {
                    var builder = Read(reader, deserializationContext);
                    result.Add(builder);
                }
            }
            return result;
        }

        /// <summary>
        /// Производит поиск записи в БД по заданному ключу <paramref name="id"/>, возвращая объект <see cref="ReserveBuilder"/> или null,
        /// если запись не найдена. Ссылки на объекты восстанавливаются с помощью соглашения о формировании GUID объекта по его типу и идишнику.
        /// </summary>
        public static ReserveBuilder ReadOrDefault(
            IDbConnection connection,
            Guid id,
            IDeserializationContext deserializationContext)
        {
            if (connection == null) throw new ArgumentNullException(nameof(connection));
            if (deserializationContext == null) throw new ArgumentNullException(nameof(deserializationContext));

            using (var command = connection.CreateCommand())
            {
                // The Guid is passed as the @Id parameter value rather than spliced into the SQL
                // text.
                command.CommandText = $"SELECT * FROM [{TableName}] WHERE [Id]=@Id";
                command.AddParameter("Id", id);
                command.Transaction = null;
                using (var reader = command.ExecuteReader())
                {
                    EnsureColumnIndices(reader);
                    // Only the first row read is used. When no row matches, the method returns
                    // null instead of throwing.
                    if (reader.Read())
                    {
                        return Read(reader, deserializationContext);
                    }
                    return null;
                }
            }
        }

        /// <summary>
        /// Производит поиск записи в БД по заданному ключу <paramref name="id"/>, возвращая объект <see cref="ReserveBuilder"/> или null,
        /// если запись не найдена. Ссылки на объекты восстанавливаются с помощью соглашения о формировании GUID объекта по его типу и идишнику.
        /// <para>ВНИМАНИЕ! Метод очищает коллекцию <see cref="IDbCommand.Parameters"/> и ставит свойство <see cref="IDbCommand.Transaction"/> в значение null и не делает никаких действий по возвращении исходного значения.</para>
        /// </summary>
        public static ReserveBuilder ReadOrDefault(
            IDbCommand command,
            Guid id,
            IDeserializationContext deserializationContext)
        {
            if (command == null) throw new ArgumentNullException(nameof(command));
            if (deserializationContext == null) throw new ArgumentNullException(nameof(deserializationContext));

            command.CommandText = $"SELECT * FROM [{TableName}] WHERE [Id]=@Id";
            // The command may have been used before. Clearing it ensures parameters left from an
            // earlier statement do not remain alongside the new @Id.
            command.Parameters.Clear();
            command.AddParameter("Id", id);
            // As in ReadAll, any transaction the caller set on this command is dropped and not
            // restored.
            command.Transaction = null;
            using (var reader = command.ExecuteReader())
            {
                EnsureColumnIndices(reader);
                if (reader.Read())
                {
                    return Read(reader, deserializationContext);
                }
                return null;
            }
        }

        /// <summary>
        /// Добавляет запись, соответствующую сущности <paramref name="reserve"/>, в БД.
        /// <para>ВНИМАНИЕ! Метод очищает коллекцию <see cref="IDbCommand.Parameters"/> и не делает никаких действий по возвращении исходного значения.</para>
        /// </summary>
        /// <returns>Количество добавленных строк в БД.</returns>
        /// <exception cref="ArgumentNullException">Параметры <paramref name="reserve"/> или <paramref name="command"/> равны null.</exception>
        public static int Insert(
            Reserve reserve,
            IDbCommand command)
        {
            if (reserve == null) throw new ArgumentNullException(nameof(reserve));
            if (command == null) throw new ArgumentNullException(nameof(command));
	
            // The column list and the VALUES placeholders follow the same order, and each
            // placeholder is bound by name below. Adding a column means editing this text, the
            // AddParameter calls, Update, Read and ColumnIndicesContainer together.
            command.CommandText = $"INSERT INTO [{TableName}] ([Id], [Created], [LastChangedTerminalId], [Revision], [SyncRevision], [LocalRevision], [DateTime], [ActivityType], [GuestsCount], [Duration], [Comment], [ShouldRemind], [CreatedByUserId], [ModifiedByUserId], [Modified], [GuestComing], [GuestGoOut], [Status], [CancelCause], [OrderId], [ExternalId], [Number], [IsBanquet], [CustomerId], [Phone], [Email]) VALUES (@Id, @Created, @LastChangedTerminalId, @Revision, @SyncRevision, @LocalRevision, @DateTime, @ActivityType, @GuestsCount, @Duration, @Comment, @ShouldRemind, @CreatedByUserId, @ModifiedByUserId, @Modified, @GuestComing, @GuestGoOut, @Status, @CancelCause, @OrderId, @ExternalId, @Number, @IsBanquet, @CustomerId, @Phone, @Email)";
	        // Removes the parameters of whatever statement last ran on this command. This is what
	        // lets UpdateOrInsertAndDelete reuse one command for Update, Insert and DELETE in
	        // turn.
	        command.Parameters.Clear();
            command.AddParameter("Id", reserve.Id);
            command.AddParameter("Created", reserve.Created);
            command.AddParameter("LastChangedTerminalId", reserve.LastChangedTerminalId);
            command.AddParameter("Revision", reserve.Revision);
            command.AddParameter("SyncRevision", reserve.SyncRevision);
            command.AddParameter("LocalRevision", reserve.LocalRevision);
            command.AddParameter("DateTime", reserve.DateTime);
            command.AddParameter("ActivityType", reserve.ActivityType);
            command.AddParameter("GuestsCount", reserve.GuestsCount);
            // The mapping schema converts the TimeSpan into its stored form. This is the reverse
            // of the ConvertChangeType call in Read, so the two must stay in step.
            command.AddParameter("Duration", CashServerMappingSchema.Instance.ConvertParameterValue(reserve.Duration, typeof(TimeSpan)));
            command.AddParameter("Comment", reserve.Comment);
            command.AddParameter("ShouldRemind", reserve.ShouldRemind);
            // A null user reference is written as DBNull.Value, which stores SQL NULL. Otherwise
            // only the user's Id is saved, and Read rebuilds the reference through the
            // deserialization context.
            if (reserve.CreatedBy != null)
            {
                command.AddParameter("CreatedByUserId", reserve.CreatedBy.Id);
            }
            else
            {
                command.AddParameter("CreatedByUserId", DBNull.Value);
            }
            if (reserve.ModifiedBy != null)
            {
                command.AddParameter("ModifiedByUserId", reserve.ModifiedBy.Id);
            }
            else
            {
                command.AddParameter("ModifiedByUserId", DBNull.Value);
            }
            command.AddParameter("Modified", reserve.Modified);
            // A nullable DateTime with a value is unwrapped. A missing value becomes DBNull.Value,
            // so Read's IsDBNull check maps it back to null.
            if (reserve.GuestComing.HasValue)
            {
                command.AddParameter("GuestComing", reserve.GuestComing.Value);
            }
            else
            {
                command.AddParameter("GuestComing", DBNull.Value);
            }
            if (reserve.GuestGoOut.HasValue)
            {
                command.AddParameter("GuestGoOut", reserve.GuestGoOut.Value);
            }
            else
            {
                command.AddParameter("GuestGoOut", DBNull.Value);
            }
            // Enums are stored as their integer values, matching the GetInt32 casts in Read.
            // Renumbering enum members would change the meaning of rows already stored.
            command.AddParameter("Status", (int)reserve.Status);
            command.AddParameter("CancelCause", (int)reserve.CancelCause);
            command.AddParameter("OrderId", reserve.OrderId);
            command.AddParameter("ExternalId", reserve.ExternalId);
            command.AddParameter("Number", reserve.Number);
            command.AddParameter("IsBanquet", reserve.IsBanquet);
            command.AddParameter("CustomerId", reserve.CustomerId);
            // Phone and Email are the only strings checked for null here; ActivityType and Comment
            // are passed as they are.
            if (reserve.Phone != null)
            {
                command.AddParameter("Phone", reserve.Phone);
            }
            else
            {
                command.AddParameter("Phone", DBNull.Value);
            }
            if (reserve.Email != null)
            {
                command.AddParameter("Email", reserve.Email);
            }
            else
            {
                command.AddParameter("Email", DBNull.Value);
            }

            // The row count from ExecuteNonQueryChecked is returned to the caller.
            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Обновляет запись в БД, соответствующую сущности <paramref name="reserve"/>.
        /// <para>ВНИМАНИЕ! Метод очищает коллекцию <see cref="IDbCommand.Parameters"/> и не делает никаких действий по возвращении исходного значения.</para>
        /// </summary>
        /// <returns>Количество обновленных строк в БД.</returns>
        /// <exception cref="ArgumentNullException">Параметры <paramref name="reserve"/> или <paramref name="command"/> равны null.</exception>
        public static int Update(
            Reserve reserve,
            IDbCommand command)
        {
            if (reserve == null) throw new ArgumentNullException(nameof(reserve));
            if (command == null) throw new ArgumentNullException(nameof(command));
	
            // Every column except Id is overwritten, and Id appears only in WHERE. The row is
            // therefore matched by key, and a reserve with no stored row updates nothing, giving a
            // count of zero.
            command.CommandText = $"UPDATE [{TableName}] SET [Created]=@Created, [LastChangedTerminalId]=@LastChangedTerminalId, [Revision]=@Revision, [SyncRevision]=@SyncRevision, [LocalRevision]=@LocalRevision, [DateTime]=@DateTime, [ActivityType]=@ActivityType, [GuestsCount]=@GuestsCount, [Duration]=@Duration, [Comment]=@Comment, [ShouldRemind]=@ShouldRemind, [CreatedByUserId]=@CreatedByUserId, [ModifiedByUserId]=@ModifiedByUserId, [Modified]=@Modified, [GuestComing]=@GuestComing, [GuestGoOut]=@GuestGoOut, [Status]=@Status, [CancelCause]=@CancelCause, [OrderId]=@OrderId, [ExternalId]=@ExternalId, [Number]=@Number, [IsBanquet]=@IsBanquet, [CustomerId]=@CustomerId, [Phone]=@Phone, [Email]=@Email WHERE [Id]=@Id";
	        command.Parameters.Clear();
            // @Id is added first even though it appears last in the SQL, because each parameter is
            // bound by its name.
            command.AddParameter("Id", reserve.Id);
            command.AddParameter("Created", reserve.Created);
            command.AddParameter("LastChangedTerminalId", reserve.LastChangedTerminalId);
            command.AddParameter("Revision", reserve.Revision);
            command.AddParameter("SyncRevision", reserve.SyncRevision);
            command.AddParameter("LocalRevision", reserve.LocalRevision);
            command.AddParameter("DateTime", reserve.DateTime);
            command.AddParameter("ActivityType", reserve.ActivityType);
            command.AddParameter("GuestsCount", reserve.GuestsCount);
            // Uses the same TimeSpan conversion as Insert.
            command.AddParameter("Duration", CashServerMappingSchema.Instance.ConvertParameterValue(reserve.Duration, typeof(TimeSpan)));
            command.AddParameter("Comment", reserve.Comment);
            command.AddParameter("ShouldRemind", reserve.ShouldRemind);
            // The null-to-DBNull handling below matches Insert line for line, so a reserve reads
            // back the same whichever method wrote it.
            if (reserve.CreatedBy != null)
            {
                command.AddParameter("CreatedByUserId", reserve.CreatedBy.Id);
            }
            else
            {
                command.AddParameter("CreatedByUserId", DBNull.Value);
            }
            if (reserve.ModifiedBy != null)
            {
                command.AddParameter("ModifiedByUserId", reserve.ModifiedBy.Id);
            }
            else
            {
                command.AddParameter("ModifiedByUserId", DBNull.Value);
            }
            command.AddParameter("Modified", reserve.Modified);
            if (reserve.GuestComing.HasValue)
            {
                command.AddParameter("GuestComing", reserve.GuestComing.Value);
            }
            else
            {
                command.AddParameter("GuestComing", DBNull.Value);
            }
            if (reserve.GuestGoOut.HasValue)
            {
                command.AddParameter("GuestGoOut", reserve.GuestGoOut.Value);
            }
            else
            {
                command.AddParameter("GuestGoOut", DBNull.Value);
            }
            command.AddParameter("Status", (int)reserve.Status);
            command.AddParameter("CancelCause", (int)reserve.CancelCause);
            command.AddParameter("OrderId", reserve.OrderId);
            command.AddParameter("ExternalId", reserve.ExternalId);
            command.AddParameter("Number", reserve.Number);
            command.AddParameter("IsBanquet", reserve.IsBanquet);
            command.AddParameter("CustomerId", reserve.CustomerId);
            if (reserve.Phone != null)
            {
                command.AddParameter("Phone", reserve.Phone);
            }
            else
            {
                command.AddParameter("Phone", DBNull.Value);
            }
            if (reserve.Email != null)
            {
                command.AddParameter("Email", reserve.Email);
            }
            else
            {
                command.AddParameter("Email", DBNull.Value);
            }

            // UpdateOrInsertAndDelete treats a result of exactly 1 as "row existed" and any other
            // result as a cue to insert.
            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Создает или обновляет запись в БД, соответствующую сущности <paramref name="reserve"/>, если запись уже существует, то она обновляется, иначе создается новая.
        /// <para>ВНИМАНИЕ! Метод очищает коллекцию <see cref="IDbCommand.Parameters"/> и не делает никаких действий по возвращении исходного значения.</para>
        /// </summary>
        public static void UpdateOrInsert(
            Reserve reserve,
            IDbTransaction transaction)
        {
            // Checking here keeps a null reserve from being wrapped into an array that holds null.
            if (reserve == null) throw new ArgumentNullException(nameof(reserve));

            // Wraps the reserve in a one-element array and runs the batch path with no deletions
            // and no update callback.
            UpdateOrInsert(new[] { reserve }, transaction);
        }

        /// <summary>
        /// Создает или обновляет записи в БД, соответствующие сущностям в <paramref name="reserves"/>, если запись уже существует, то она обновляется, иначе создается новая.
        /// <para>ВНИМАНИЕ! Метод очищает коллекцию <see cref="IDbCommand.Parameters"/> и не делает никаких действий по возвращении исходного значения.</para>
        /// </summary>
        public static void UpdateOrInsert(
            IReadOnlyCollection<Reserve> reserves,
            IDbTransaction transaction)
        {
            // Passes an empty delete list, so only the upsert loop runs. The null checks on
            // reserves and transaction happen in the callee.
            UpdateOrInsertAndDelete(reserves, Array.Empty<Guid>(), transaction);
        }

        /// <summary>
        /// Обновляет или вставляет сущности из коллекции <paramref name="reserves"/> и удаляет сущности из базы с идентификаторами из коллекции <paramref name="idsToDelete"/>.
        /// <para>ВНИМАНИЕ! Метод очищает коллекцию <see cref="IDbCommand.Parameters"/> и не делает никаких действий по возвращении исходного значения.</para>
        /// </summary>
        public static void UpdateOrInsertAndDelete(
            IReadOnlyCollection<Reserve> reserves,
            IReadOnlyCollection<Guid> idsToDelete,
            IDbTransaction transaction,
            Action<Reserve> onUpdate = null)
        {
            // All three arguments are checked before any statement runs, so a null argument leaves
            // the database untouched.
            if (reserves == null) throw new ArgumentNullException(nameof(reserves));
            if (idsToDelete == null) throw new ArgumentNullException(nameof(idsToDelete));
            if (transaction == null) throw new ArgumentNullException(nameof(transaction));

            // A single command is created from the transaction's connection, and every statement
            // below runs through it before it is disposed.
            using (var command = transaction.Connection.CreateCommand())
            {
                // Set only once. Update, Insert and the delete block never reset Transaction, so
                // every statement joins the caller's transaction and commits or rolls back with
                // it.
                command.Transaction = transaction;

                // Reserves are handled in collection order, with one or two statements each.
                foreach (var reserve in reserves)
                {
                    // UPDATE is tried first. A reserve whose Id is already stored returns 1, so
                    // onUpdate is called with it. A new reserve returns 0 and falls through to
                    // INSERT, so onUpdate never sees inserted reserves.
                    if (Update(reserve, command) == 1)
                    {
                        onUpdate?.Invoke(reserve);
                    }
                    else
                    {
                        // The row count returned by the insert is not checked here.
                        Insert(reserve, command);
                    }
                }

                // Deletes run after all upserts, so an Id that appears in both reserves and
                // idsToDelete ends up deleted.
                foreach (var id in idsToDelete)
                {
                    // The text and parameter are set again for each id because the Update and
                    // Insert calls above replaced them. The returned row count is discarded.
                    command.CommandText = $"DELETE FROM [{TableName}] WHERE [Id]=@Id";
                    command.Parameters.Clear();
                    command.AddParameter("Id", id);
                    command.ExecuteNonQueryChecked();
                }
            }
        }
    }
}
