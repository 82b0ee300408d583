/*
 * Maps rows of the DeletedEntities table to DeletedSynchronizedFrontEntity objects and back, using
 * plain ADO.NET commands. The entity's SyncRevision property is stored in a column named Revision,
 * so the reads and writes translate between the two names. The read path runs a SELECT, caches
 * column ordinals from the first reader through EnsureColumnIndices, then builds each object with
 * Read. The write path, UpdateOrInsertAndDelete, updates each entity, inserts it when the update
 * count is not 1, then deletes the given ids, all on one command tied to the caller's transaction.
 * The read methods detach the command from any transaction before executing.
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
    /// Its only state is the column-ordinal cache, which is kept separately from
    /// DeletedFrontEntityHelpers' cache and lasts for the process once filled.
    /// </summary>
    internal static class DeletedSynchronizedFrontEntityHelpers
    {
        /// <summary>
        /// Имя таблицы в базе данных
        /// </summary>
        public const string TableName = "DeletedEntities";

        /// <summary>
        /// Имя индекса первичного ключа
        /// </summary>
        public const string PkIndexName = "PK_DeletedEntities";

        #region ColumnIndicesContainer

        /// <summary>
        /// Set by the first EnsureColumnIndices call and never cleared; until then ColumnIndices
        /// throws InvalidOperationException.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;
        /// <summary>
        /// Порядковые номера колонок <see cref="DeletedSynchronizedFrontEntity"/>
        /// </summary>
        public static ColumnIndicesContainer ColumnIndices =>
            columnIndices ?? throw new InvalidOperationException("Column indices for DeletedSynchronizedFrontEntity haven't been initialized yet.");

        /// <summary>
        /// Кэширует порядковые номера колонок <paramref name="record"/>, если
        /// они еще не были закэшированы.
        /// </summary>
        internal static void EnsureColumnIndices(IDataRecord record)
        {
            // Once set, the cache ignores the layout of any later reader; every query in this
            // class selects all columns of DeletedEntities, so the ordinals remain valid.
            if (columnIndices != null) return;

            columnIndices = new ColumnIndicesContainer(record);
        }

        /// <summary>
        /// Порядковые номера колонок
        /// </summary>
        internal class ColumnIndicesContainer
        {
            /// <summary>
            /// Zero-based result-set positions found by column name; a value such as 2 means the
            /// third column of the reader.
            /// </summary>
            public readonly int Id;
            public readonly int Type;
            public readonly int SyncRevision;
            public readonly int Date;

            /// <summary>
            /// Кэширует порядковые номера колонок <paramref name="record"/>
            /// </summary>
            public ColumnIndicesContainer(IDataRecord record)
            {
                Id = record.GetOrdinal("Id");
                Type = record.GetOrdinal("Type");
                // The SyncRevision ordinal comes from the column named Revision, not SyncRevision;
                // renaming either side means changing this line, Insert and Update together.
                SyncRevision = record.GetOrdinal("Revision");
                Date = record.GetOrdinal("Date");
            }
        }
        #endregion

        /// <summary>
        /// Считывает данные {<paramref name="record"/>} и инициализирует
        /// объект <see cref="DeletedSynchronizedFrontEntity"/>
        /// </summary>
        /// <param name="record">Данные</param>
        /// <returns>
        /// Возвращает объект <see cref="DeletedSynchronizedFrontEntity"/>,
        /// инициализированный данными {<paramref name="record"/>}
        /// </returns>
        public static DeletedSynchronizedFrontEntity Read(IDataRecord record)
        {
            // Throws if ColumnIndices has not been filled yet, so direct callers must call
            // EnsureColumnIndices on the reader first.
            if (record is null) throw new ArgumentNullException(nameof(record));

            // Reads only the row the reader is currently on; advancing the reader is the caller's
            // job.
            var deletedSynchronizedFrontEntity = new DeletedSynchronizedFrontEntity
            {
                Id = record.GetGuid(ColumnIndices.Id),
                Type = record.GetString(ColumnIndices.Type),
                SyncRevision = record.GetInt32(ColumnIndices.SyncRevision),
                Date = record.GetDateTime(ColumnIndices.Date),
            };

            return deletedSynchronizedFrontEntity;
        }

        /// <summary>
        /// Считывает все данные из {<paramref name="connection"/>}
        /// </summary>
        public static IReadOnlyList<DeletedSynchronizedFrontEntity> ReadAll(IDbConnection connection)
        {
            // The created command is disposed as soon as ReadAll(IDbCommand) returns its fully
            // built list.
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
        public static IReadOnlyList<DeletedSynchronizedFrontEntity> ReadAll(IDbCommand command)
        {
            if (command is null) throw new ArgumentNullException(nameof(command));

            // Any transaction on the passed command is dropped, so a command shared with writes
            // needs its Transaction set again afterward.
            command.Transaction = null; // не используем транзакцию

            // The statement has no parameters; leftover parameters on a reused command are left as
            // they are.
            command.CommandText =
            #region SQL SELECT DeletedEntities
            #region Текст запроса
@"SELECT * FROM [DeletedEntities]"
            #endregion
            #endregion
            ;

            var deletedSynchronizedFrontEntities = new List<DeletedSynchronizedFrontEntity>();

            using (var reader = command.ExecuteReader())
            {
                // Called before the first row is read so Read can find the ordinals; with zero
                // rows the ordinals still come from the reader's schema.
                EnsureColumnIndices(reader);

                while (reader.Read()) deletedSynchronizedFrontEntities.Add(Read(reader));
            }

            // Returns an empty list when the table has no rows.
            return deletedSynchronizedFrontEntities;
        }

        /// <summary>
        /// Разбирает данные в {<paramref name="connection"/>}
        /// и возвращает <see cref="DeletedSynchronizedFrontEntity"/> с
        /// указанным {<paramref name="id"/>},
        /// иначе - <c>null</c>
        /// </summary>
        public static DeletedSynchronizedFrontEntity ReadOrDefault(IDbConnection connection, Guid id)
        {
            if (connection is null) throw new ArgumentNullException(nameof(connection));

            using (var command = connection.CreateCommand())
            {
                command.CommandText =
                #region SQL SELECT DeletedEntities
                #region Текст запроса
"SELECT * FROM [DeletedEntities] WHERE [Id]=@Id"
                #endregion
                #endregion
                ;
                // A freshly created command has no parameters, so nothing needs clearing before
                // @Id is added.
                command.AddParameter("Id", id);

                command.Transaction = null; // не используем транзакцию

                using (var reader = command.ExecuteReader())
                {
                    EnsureColumnIndices(reader);

                    // Because Id is the primary key, at most one row matches, and a missing row
                    // gives null.
                    return reader.Read() ? Read(reader) : null;
                }
            }
        }

        /// <summary>
        /// Разбирает данные в {<paramref name="command"/>}
        /// без транзакции
        /// и возвращает <see cref="DeletedSynchronizedFrontEntity"/> с
        /// указанным {<paramref name="id"/>},
        /// иначе - <c>null</c>
        /// </summary>
        public static DeletedSynchronizedFrontEntity ReadOrDefault(IDbCommand command, Guid id)
        {
            if (command is null) throw new ArgumentNullException(nameof(command));

            command.CommandText =
                #region SQL SELECT DeletedEntities
                #region Текст запроса
"SELECT * FROM [DeletedEntities] WHERE [Id]=@Id"
                #endregion
                #endregion
                ;
            // Removes parameters from earlier use of the command so only @Id is sent.
            command.Parameters.Clear();
            command.AddParameter("Id", id);

            // The caller's command loses its transaction here, just as in ReadAll(IDbCommand).
            command.Transaction = null; // не используем транзакцию

            using (var reader = command.ExecuteReader())
            {
                EnsureColumnIndices(reader);

                return reader.Read() ? Read(reader) : null;
            }
        }

        /// <summary>
        /// Вставляет {<paramref name="deletedSynchronizedFrontEntity"/>} в
        /// <see cref="TableName"/> таблицу с транзакцией {<paramref name="command"/>.Transaction}
        /// </summary>
        public static int Insert(DeletedSynchronizedFrontEntity deletedSynchronizedFrontEntity, IDbCommand command)
        {
            // The arguments are validated before the command is modified, so a failed call leaves
            // the command as it was.
            if (deletedSynchronizedFrontEntity is null) throw new ArgumentNullException(nameof(deletedSynchronizedFrontEntity));
            if (command is null) throw new ArgumentNullException(nameof(command));

            // The property SyncRevision is written to the Revision column via the @Revision
            // parameter.
            command.CommandText =
                #region SQL INSERT DeletedEntities
                #region Текст запроса
"INSERT INTO [DeletedEntities] ([Id], [Type], [Revision], [Date]) VALUES (@Id, @Type, @Revision, @Date)"
                #endregion
                #endregion
                ;

            // Reset on every call so the same command can serve many inserts and updates in a row.
            command.Parameters.Clear();
            command.AddParameter("Id", deletedSynchronizedFrontEntity.Id);
            command.AddParameter("Type", deletedSynchronizedFrontEntity.Type);
            command.AddParameter("Revision", deletedSynchronizedFrontEntity.SyncRevision);
            command.AddParameter("Date", deletedSynchronizedFrontEntity.Date);

            // Runs under whatever Transaction the command already has and returns what
            // ExecuteNonQueryChecked reports.
            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Обновляет запись в <see cref="TableName"/> таблице
        /// </summary>
        public static int Update(DeletedSynchronizedFrontEntity deletedSynchronizedFrontEntity, IDbCommand command)
        {
            if (deletedSynchronizedFrontEntity is null) throw new ArgumentNullException(nameof(deletedSynchronizedFrontEntity));
            if (command is null) throw new ArgumentNullException(nameof(command));

            // Id is only matched, never set, so a row's key cannot change here; when no row has
            // the Id, the count tells the caller to insert instead.
            command.CommandText =
                #region SQL UPDATE DeletedEntities
                #region Текст запроса
"UPDATE [DeletedEntities] SET [Type]=@Type, [Revision]=@Revision, [Date]=@Date WHERE [Id]=@Id"
                #endregion
                #endregion
                ;

            // The parameter names must match the @-names in the text above, including Revision for
            // SyncRevision.
            command.Parameters.Clear();
            command.AddParameter("Id", deletedSynchronizedFrontEntity.Id);
            command.AddParameter("Type", deletedSynchronizedFrontEntity.Type);
            command.AddParameter("Revision", deletedSynchronizedFrontEntity.SyncRevision);
            command.AddParameter("Date", deletedSynchronizedFrontEntity.Date);

            // A result of exactly 1 is what UpdateOrInsertAndDelete reads as "existing row
            // updated".
            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Обновляет данные в базе данных. Если какая-то запись
        /// отсутствует, то она создается
        /// </summary>
        public static void UpdateOrInsert(DeletedSynchronizedFrontEntity deletedSynchronizedFrontEntity, IDbTransaction transaction)
        {
            // Rejects null up front so the error names this argument rather than surfacing from
            // Update.
            if (deletedSynchronizedFrontEntity is null) throw new ArgumentNullException(nameof(deletedSynchronizedFrontEntity));

            // Delegates with a one-element array; the delete list ends up empty.
            UpdateOrInsert(new[] { deletedSynchronizedFrontEntity }, transaction);
        }

        /// <summary>
        /// Обновляет данные в базе данных. Если какая-то запись
        /// отсутствует, то она создается
        /// </summary>
        public static void UpdateOrInsert(IReadOnlyCollection<DeletedSynchronizedFrontEntity> deletedSynchronizedFrontEntities, IDbTransaction transaction)
        {
            // The empty id list makes the delete loop a no-op and no update callback is passed.
            UpdateOrInsertAndDelete(
                deletedSynchronizedFrontEntities,
                Array.Empty<Guid>(),
                transaction);
        }

        /// <summary>
        /// Обновляет данные в базе данных. Если какая-то запись
        /// отсутствует, то она создается. Также удаляет записи
        /// с id = {<paramref name="idsToDelete"/>}.
        /// </summary>
        public static void UpdateOrInsertAndDelete(IReadOnlyCollection<DeletedSynchronizedFrontEntity> deletedSynchronizedFrontEntities,
            IReadOnlyCollection<Guid> idsToDelete,
            IDbTransaction transaction, Action<DeletedSynchronizedFrontEntity> onUpdate = null)
        {
            if (deletedSynchronizedFrontEntities is null) throw new ArgumentNullException(nameof(deletedSynchronizedFrontEntities));
            if (idsToDelete is null) throw new ArgumentNullException(nameof(idsToDelete));
            // The command is created from transaction.Connection, so this null check also guards
            // that access.
            if (transaction is null) throw new ArgumentNullException(nameof(transaction));

            using (var command = transaction.Connection.CreateCommand())
            {
                // Binding the transaction once is enough because Update and Insert only replace
                // text and parameters, never Transaction.
                command.Transaction = transaction;

                foreach (var deletedSynchronizedFrontEntity in deletedSynchronizedFrontEntities)
                {
                    // Existing rows need one statement and new rows two. For example, an entity
                    // whose Id is not stored yet runs UPDATE (count 0) and then INSERT, and
                    // onUpdate is not called for it.
                    var recordsAffected = Update(deletedSynchronizedFrontEntity, command);

                    if (recordsAffected == 1)
                    {
                        // Fires only for entities whose row already existed, never after Insert.
                        onUpdate?.Invoke(deletedSynchronizedFrontEntity);
                    }
                    else Insert(deletedSynchronizedFrontEntity, command);
                }

                // Runs after every upsert, so an id listed both for upsert and for deletion is
                // removed in the end.
                foreach (var id in idsToDelete)
                {
                    // Must be set inside the loop body's path at least once because the command
                    // still holds the last UPDATE or INSERT text from the loop above.
                    command.CommandText =
                        #region SQL DELETE DeletedEntities
                        #region Текст запроса
"DELETE FROM [DeletedEntities] WHERE [Id]=@Id"
                        #endregion
                        #endregion
                        ;

                    // Old parameters from Update or Insert are cleared so only @Id remains.
                    command.Parameters.Clear();
                    command.AddParameter("Id", id);

                    // The count returned here is ignored.
                    command.ExecuteNonQueryChecked();
                }
            }
        }
    }
}
