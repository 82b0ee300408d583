/*
 * Maps rows of the DeletedFrontEntities table to DeletedFrontEntity objects and back, using plain
 * ADO.NET commands. ReadAll and ReadOrDefault run a SELECT and let EnsureColumnIndices capture
 * column ordinals from the first reader ever seen. They then call Read for each row, using those
 * cached ordinals. UpdateOrInsertAndDelete tries Update for each entity and falls back to Insert
 * when the returned count is not 1. It then deletes the listed ids, all on one command bound to
 * the caller's transaction. The reading methods clear any transaction on the command, so they
 * always run outside one.
 */
#pragma warning disable 1591
// ReSharper disable CheckNamespace
// ReSharper disable InconsistentNaming
// ReSharper disable UnusedMember.Global
using System;
using System.Collections.Generic;
using System.Data;
using Brarovo.CashServer.Data.Entities.Events;
using Brarovo.CashServer.HighLevelDb.Extensions.AdoNet;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
    /// <summary>
    /// Holds no state apart from the shared column-ordinal cache, which stays filled for the life
    /// of the process once set.
    /// </summary>
    internal static class DeletedFrontEntityHelpers
    {
        /// <summary>
        /// Имя таблицы в базе данных
        /// </summary>
        public const string TableName = "DeletedFrontEntities";

        /// <summary>
        /// Имя индекса первичного ключа
        /// </summary>
        public const string PkIndexName = "PK_DeletedFrontEntities";

        #region ColumnIndicesContainer

        /// <summary>
        /// Filled once by EnsureColumnIndices and never reset; while it is null, ColumnIndices
        /// throws.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;
        /// <summary>
        /// Порядковые номера колонок <see cref="DeletedFrontEntity"/>
        /// </summary>
        public static ColumnIndicesContainer ColumnIndices =>
            columnIndices ?? throw new InvalidOperationException("Column indices for DeletedFrontEntity haven't been initialized yet.");

        /// <summary>
        /// Кэширует порядковые номера колонок <paramref name="record"/>, если
        /// они еще не были закэшированы.
        /// </summary>
        internal static void EnsureColumnIndices(IDataRecord record)
        {
            // Later calls keep the first ordinals even if a reader with another column layout is
            // passed in; this works because every query here selects all columns of the same
            // table.
            if (columnIndices != null) return;

            columnIndices = new ColumnIndicesContainer(record);
        }

        /// <summary>
        /// Порядковые номера колонок
        /// </summary>
        internal class ColumnIndicesContainer
        {
            /// <summary>
            /// Each field holds the zero-based position of its column, looked up by name; for
            /// example Id is 0 when Id is the first column of the result set.
            /// </summary>
            public readonly int Id;
            public readonly int Type;
            public readonly int LocalRevision;
            public readonly int Date;

            /// <summary>
            /// Кэширует порядковые номера колонок <paramref name="record"/>
            /// </summary>
            public ColumnIndicesContainer(IDataRecord record)
            {
                // Lookup by name lets the table use any column order, but a missing column makes
                // the constructor throw and leaves the cache empty.
                Id = record.GetOrdinal("Id");
                Type = record.GetOrdinal("Type");
                LocalRevision = record.GetOrdinal("LocalRevision");
                Date = record.GetOrdinal("Date");
            }
        }
        #endregion

        /// <summary>
        /// Считывает данные {<paramref name="record"/>} и инициализирует
        /// объект <see cref="DeletedFrontEntity"/>
        /// </summary>
        /// <param name="record">Данные</param>
        /// <returns>
        /// Возвращает объект <see cref="DeletedFrontEntity"/>,
        /// инициализированный данными {<paramref name="record"/>}
        /// </returns>
        public static DeletedFrontEntity Read(IDataRecord record)
        {
            // Read depends on ColumnIndices already being filled; called before any
            // EnsureColumnIndices, it throws InvalidOperationException instead of reading the
            // wrong columns.
            if (record is null) throw new ArgumentNullException(nameof(record));

            // Reads only the current row; the caller must position the reader with Read() first.
            var deletedFrontEntity = new DeletedFrontEntity
            {
                Id = record.GetGuid(ColumnIndices.Id),
                Type = record.GetString(ColumnIndices.Type),
                LocalRevision = record.GetInt32(ColumnIndices.LocalRevision),
                Date = record.GetDateTime(ColumnIndices.Date),
            };

            return deletedFrontEntity;
        }

        /// <summary>
        /// Считывает все данные из {<paramref name="connection"/>}
        /// </summary>
        public static IReadOnlyList<DeletedFrontEntity> ReadAll(IDbConnection connection)
        {
            // The command is disposed only after ReadAll(IDbCommand) has copied every row into a
            // list, so nothing returned depends on it.
            if (connection is null) throw new ArgumentNullException(nameof(connection));

            using (var command = connection.CreateCommand())
            {
                return ReadAll(command);
            }
        }

        /// <summary>
        /// Считывает все данные из {<paramref name="command"/>}
        /// без транзакции
        /// </summary>
        public static IReadOnlyList<DeletedFrontEntity> ReadAll(IDbCommand command)
        {
            if (command is null) throw new ArgumentNullException(nameof(command));

            // A command borrowed from a transactional write becomes a non-transactional read here,
            // and the caller must set Transaction again before reusing it for writes.
            command.Transaction = null; // не используем транзакцию

            // This query takes no parameters, and any parameters left on a reused command are not
            // cleared.
            command.CommandText =
            #region SQL SELECT DeletedFrontEntities
            #region Текст запроса
@"SELECT * FROM [DeletedFrontEntities]"
            #endregion
            #endregion
            ;

            var deletedFrontEntities = new List<DeletedFrontEntity>();

            using (var reader = command.ExecuteReader())
            {
                // Must run before the loop so the first Read(reader) finds the ordinals; on an
                // empty table the ordinals are still taken from the result schema.
                EnsureColumnIndices(reader);

                while (reader.Read()) deletedFrontEntities.Add(Read(reader));
            }

            // An empty table yields an empty list, not null.
            return deletedFrontEntities;
        }

        /// <summary>
        /// Разбирает данные в {<paramref name="connection"/>}
        /// и возвращает <see cref="DeletedFrontEntity"/> с
        /// указанным {<paramref name="id"/>},
        /// иначе - <c>null</c>
        /// </summary>
        public static DeletedFrontEntity ReadOrDefault(IDbConnection connection, Guid id)
        {
            if (connection is null) throw new ArgumentNullException(nameof(connection));

            using (var command = connection.CreateCommand())
            {
                command.CommandText =
                #region SQL SELECT DeletedFrontEntities
                #region Текст запроса
"SELECT * FROM [DeletedFrontEntities] WHERE [Id]=@Id"
                #endregion
                #endregion
                ;
                // No Parameters.Clear is needed because the command was just created and has none.
                command.AddParameter("Id", id);

                command.Transaction = null; // не используем транзакцию

                using (var reader = command.ExecuteReader())
                {
                    EnsureColumnIndices(reader);

                    // Id is the primary key, so at most one row matches; with no match the method
                    // returns null.
                    return reader.Read() ? Read(reader) : null;
                }
            }
        }

        /// <summary>
        /// Разбирает данные в {<paramref name="command"/>}
        /// без транзакции
        /// и возвращает <see cref="DeletedFrontEntity"/> с
        /// указанным {<paramref name="id"/>},
        /// иначе - <c>null</c>
        /// </summary>
        public static DeletedFrontEntity ReadOrDefault(IDbCommand command, Guid id)
        {
            if (command is null) throw new ArgumentNullException(nameof(command));

            command.CommandText =
                #region SQL SELECT DeletedFrontEntities
                #region Текст запроса
"SELECT * FROM [DeletedFrontEntities] WHERE [Id]=@Id"
                #endregion
                #endregion
                ;
            // Clearing first means a command reused from an earlier call carries only @Id.
            command.Parameters.Clear();
            command.AddParameter("Id", id);

            // As in ReadAll(IDbCommand), the caller's transaction is stripped from the command and
            // must be restored before the command is reused for writes.
            command.Transaction = null; // не используем транзакцию

            using (var reader = command.ExecuteReader())
            {
                EnsureColumnIndices(reader);

                return reader.Read() ? Read(reader) : null;
            }
        }

        /// <summary>
        /// Вставляет {<paramref name="deletedFrontEntity"/>} в
        /// <see cref="TableName"/> таблицу с транзакцией {<paramref name="command"/>.Transaction}
        /// </summary>
        public static int Insert(DeletedFrontEntity deletedFrontEntity, IDbCommand command)
        {
            // Both checks run before CommandText is touched, so a bad argument leaves the command
            // unchanged.
            if (deletedFrontEntity is null) throw new ArgumentNullException(nameof(deletedFrontEntity));
            if (command is null) throw new ArgumentNullException(nameof(command));

            command.CommandText =
                #region SQL INSERT DeletedFrontEntities
                #region Текст запроса
"INSERT INTO [DeletedFrontEntities] ([Id], [Type], [LocalRevision], [Date]) VALUES (@Id, @Type, @LocalRevision, @Date)"
                #endregion
                #endregion
                ;

            // Parameters are rebuilt on every call, which lets UpdateOrInsertAndDelete reuse one
            // command for many rows.
            command.Parameters.Clear();
            command.AddParameter("Id", deletedFrontEntity.Id);
            command.AddParameter("Type", deletedFrontEntity.Type);
            command.AddParameter("LocalRevision", deletedFrontEntity.LocalRevision);
            command.AddParameter("Date", deletedFrontEntity.Date);

            // Returns whatever ExecuteNonQueryChecked reports; the command's existing Transaction
            // is used as is.
            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Обновляет запись в <see cref="TableName"/> таблице
        /// </summary>
        public static int Update(DeletedFrontEntity deletedFrontEntity, IDbCommand command)
        {
            if (deletedFrontEntity is null) throw new ArgumentNullException(nameof(deletedFrontEntity));
            if (command is null) throw new ArgumentNullException(nameof(command));

            // Id appears only in WHERE, so an update never changes a row's key; when no row has
            // that Id, the returned count tells the caller to insert.
            command.CommandText =
                #region SQL UPDATE DeletedFrontEntities
                #region Текст запроса
"UPDATE [DeletedFrontEntities] SET [Type]=@Type, [LocalRevision]=@LocalRevision, [Date]=@Date WHERE [Id]=@Id"
                #endregion
                #endregion
                ;

            command.Parameters.Clear();
            command.AddParameter("Id", deletedFrontEntity.Id);
            command.AddParameter("Type", deletedFrontEntity.Type);
            command.AddParameter("LocalRevision", deletedFrontEntity.LocalRevision);
            command.AddParameter("Date", deletedFrontEntity.Date);

            // UpdateOrInsertAndDelete treats exactly 1 from here as "row existed"; any other value
            // leads to Insert.
            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Обновляет данные в базе данных. Если какая-то запись
        /// отсутствует, то она создается
        /// </summary>
        public static void UpdateOrInsert(DeletedFrontEntity deletedFrontEntity, IDbTransaction transaction)
        {
            // Checked here so the exception names this parameter instead of being raised later
            // from Update.
            if (deletedFrontEntity is null) throw new ArgumentNullException(nameof(deletedFrontEntity));

            // Wraps the entity in a one-element array and passes an empty delete list, so only the
            // upsert loop does work.
            UpdateOrInsert(new[] { deletedFrontEntity }, transaction);
        }

        /// <summary>
        /// Обновляет данные в базе данных. Если какая-то запись
        /// отсутствует, то она создается
        /// </summary>
        public static void UpdateOrInsert(IReadOnlyCollection<DeletedFrontEntity> deletedFrontEntities, IDbTransaction transaction)
        {
            // With an empty delete list the delete loop runs no statements, and onUpdate stays
            // null.
            UpdateOrInsertAndDelete(
                deletedFrontEntities,
                Array.Empty<Guid>(),
                transaction);
        }

        /// <summary>
        /// Обновляет данные в базе данных. Если какая-то запись
        /// отсутствует, то она создается. Также удаляет записи
        /// с id = {<paramref name="idsToDelete"/>}.
        /// </summary>
        public static void UpdateOrInsertAndDelete(IReadOnlyCollection<DeletedFrontEntity> deletedFrontEntities,
            IReadOnlyCollection<Guid> idsToDelete,
            IDbTransaction transaction, Action<DeletedFrontEntity> onUpdate = null)
        {
            if (deletedFrontEntities is null) throw new ArgumentNullException(nameof(deletedFrontEntities));
            if (idsToDelete is null) throw new ArgumentNullException(nameof(idsToDelete));
            // The connection is taken from transaction.Connection, so the transaction must still
            // be open on it.
            if (transaction is null) throw new ArgumentNullException(nameof(transaction));

            using (var command = transaction.Connection.CreateCommand())
            {
                // Every statement below runs inside the caller's transaction; commit or rollback
                // is left to the caller, including after an exception partway through.
                command.Transaction = transaction;

                foreach (var deletedFrontEntity in deletedFrontEntities)
                {
                    // Existing rows cost one statement and new rows cost two. For example,
                    // entities A (stored) and B (new) run UPDATE A, UPDATE B, INSERT B, and
                    // onUpdate fires only for A.
                    var recordsAffected = Update(deletedFrontEntity, command);

                    if (recordsAffected == 1)
                    {
                        // Called only for rows that already existed; inserted rows never reach the
                        // callback.
                        onUpdate?.Invoke(deletedFrontEntity);
                    }
                    else Insert(deletedFrontEntity, command);
                }

                // Deletes run after all upserts, so an Id that appears both among the entities and
                // in idsToDelete ends up deleted.
                foreach (var id in idsToDelete)
                {
                    // The text is assigned on every pass even though it does not change; what
                    // matters is that it replaces the UPDATE or INSERT text left by the first
                    // loop.
                    command.CommandText =
                        #region SQL DELETE DeletedFrontEntities
                        #region Текст запроса
"DELETE FROM [DeletedFrontEntities] WHERE [Id]=@Id"
                        #endregion
                        #endregion
                        ;

                    command.Parameters.Clear();
                    command.AddParameter("Id", id);

                    // The returned count is discarded here.
                    command.ExecuteNonQueryChecked();
                }
            }
        }
    }
}
