/*
 * Maps rows of the EgaisProductsInfo table to EgaisProductInfo objects and back through plain
 * ADO.NET commands, keyed by the AlcCode string. Reads go through EnsureColumnIndices, which fixes
 * the column ordinals once from the first reader, and then Read, which converts one row using
 * those cached ordinals. Writes reuse one caller-supplied command, rewriting its text and clearing
 * its parameters before each statement. UpdateOrInsertAndDelete drives the writes inside a
 * caller's transaction: it tries Update for each item, falls back to Insert when the update does
 * not touch exactly one row, and then deletes the listed keys.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Brarovo.CashServer.LinqToDB;
using Brarovo.CashServer.Data;
using System.Runtime.CompilerServices;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
    internal static class EgaisProductInfoHelpers
    {
        internal const string TableName = "EgaisProductsInfo";
        internal const string PkIndexName = "PK_EgaisProductsInfo";

        /// <summary>
        /// Ordinals shared by every reader of this table for the life of the process; null until
        /// the first query runs, and never reset afterwards.
        /// </summary>
        static ColumnIndicesContainer columnIndices;

        /// <summary>
        /// Read depends on this guard: calling Read before any EnsureColumnIndices call throws
        /// InvalidOperationException rather than dereferencing null.
        /// </summary>
        static ColumnIndicesContainer ColumnIndices =>
            columnIndices ?? throw new InvalidOperationException($"Column indices for EgaisProductInfo haven't been initialized yet.");

        internal static void EnsureColumnIndices(IDataRecord record)
        {
            // Only the first record ever seen builds the ordinals; later readers reuse them, which
            // holds as long as each query returns the table's columns in the same order, as the
            // SELECT * statements below do.
            if (columnIndices == null)
                columnIndices = new ColumnIndicesContainer(record);
        }

        internal static EgaisProductInfo Read(IDataRecord record)
        {
            if (record == null) throw new ArgumentNullException(nameof(record));
            // Capacity and Packed are nullable: a DBNull cell becomes null, otherwise the typed
            // value is read, so a stored 0.75 yields 0.75m and NULL yields null. AlcCode and
            // FullName are read with GetString and assume a non-NULL cell.
            return new EgaisProductInfo
                   {
                       AlcCode = record.GetString(ColumnIndices.AlcCode),
                       FullName = record.GetString(ColumnIndices.FullName),
                       Capacity = !record.IsDBNull(ColumnIndices.Capacity) ? (decimal?)record.GetDecimal(ColumnIndices.Capacity) : null,
                       Packed = !record.IsDBNull(ColumnIndices.Packed) ? (bool?)record.GetBoolean(ColumnIndices.Packed) : null,
                   };
        }

        /// <summary>
        /// Список записей из таблицы EgaisProductsInfo
        /// </summary>
        internal static IReadOnlyList<EgaisProductInfo> ReadAll(IDbConnection connection)
        {
            if (connection == null) throw new ArgumentNullException(nameof(connection));
            // The command is created here and disposed after the list is built; the reader is
            // fully consumed inside, so nothing returned depends on it staying open.
            using (var command = connection.CreateCommand())
                return ReadAll(command);
        }

        /// <summary>
        /// Список записей из таблицы EgaisProductsInfo
        /// </summary>
        internal static IReadOnlyList<EgaisProductInfo> ReadAll(IDbCommand command)
        {
            if (command == null) throw new ArgumentNullException(nameof(command));
            // Detaches any transaction the reused command carried, so the select runs on the
            // connection without one.
            command.Transaction = null;
            command.CommandText = $"SELECT * FROM [{TableName}]";
            var result = new List<EgaisProductInfo>();
            using (var reader = command.ExecuteReader())
            {
                // The ordinals are taken from this reader's schema before the first Read, so they
                // are set even when the table is empty.
                EnsureColumnIndices(reader);
                while (reader.Read())
                    result.Add(Read(reader));
                // The returned list may be empty but is never null.
                return result;
            }
        }

        /// <summary>
        /// Получить запись из EgaisProductsInfo по первичному ключу
        /// или null, если объект не найден
        /// </summary>
        internal static EgaisProductInfo ReadOrDefault(IDbConnection connection, string alcCode)
        {
            if (connection == null) throw new ArgumentNullException(nameof(connection));
            using (var command = connection.CreateCommand())
            {
                // A fresh command has no parameters yet, so unlike the command overload there is
                // nothing to clear.
                command.CommandText = $"SELECT * FROM [{TableName}] WHERE [AlcCode]=@AlcCode";
                command.AddParameter(nameof(EgaisProductInfo.AlcCode), alcCode);
                command.Transaction = null;
                using (var reader = command.ExecuteReader())
                {
                    EnsureColumnIndices(reader);
                    // Only the first matching row is read; AlcCode is the key, so at most one is
                    // expected, and no row yields null.
                    return reader.Read() ? Read(reader) : null;
                }
            }
        }

        /// <summary>
        /// Получить запись из EgaisProductsInfo по первичному ключу
        /// или null, если объект не найден
        /// </summary>
        internal static EgaisProductInfo ReadOrDefault(IDbCommand command, string alcCode)
        {
            if (command == null) throw new ArgumentNullException(nameof(command));
            command.CommandText = $"SELECT * FROM [{TableName}] WHERE [AlcCode]=@AlcCode";
            // The command may be reused from an earlier call, so old parameters are dropped before
            // @AlcCode is added again.
            command.Parameters.Clear();
            command.AddParameter(nameof(EgaisProductInfo.AlcCode), alcCode);
            command.Transaction = null;
            using (var reader = command.ExecuteReader())
            {
                EnsureColumnIndices(reader);
                return reader.Read() ? Read(reader) : null;
            }
        }
        
        /// <summary>
        /// Добавить запись в EgaisProductsInfo
        /// </summary>
        internal static int Insert(EgaisProductInfo egaisProductInfo, IDbCommand command)
        {
            if (egaisProductInfo == null) throw new ArgumentNullException(nameof(egaisProductInfo));
            if (command == null) throw new ArgumentNullException(nameof(command));
            // Writes all four columns, including the AlcCode key, with placeholders in the same
            // order as the column list.
            command.CommandText = $"INSERT INTO [{TableName}] ([AlcCode], [FullName], [Capacity], [Packed]) VALUES (@AlcCode, @FullName, @Capacity, @Packed)";
            command.Parameters.Clear();
            command.AddParameter(nameof(egaisProductInfo.AlcCode), egaisProductInfo.AlcCode);
            command.AddParameter(nameof(egaisProductInfo.FullName), egaisProductInfo.FullName);
            // Boxing a null decimal? gives a null object, so the ?? substitutes DBNull.Value and
            // the column is stored as NULL; Packed below follows the same rule.
            command.AddParameter(nameof(egaisProductInfo.Capacity), (object)egaisProductInfo.Capacity ?? DBNull.Value);
            command.AddParameter(nameof(egaisProductInfo.Packed), (object)egaisProductInfo.Packed ?? DBNull.Value);
            // The affected-row count from ExecuteNonQueryChecked is returned to the caller.
            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Обновить запись в EgaisProductsInfo
        /// </summary>
        internal static int Update(EgaisProductInfo egaisProductInfo, IDbCommand command)
        {
            if (egaisProductInfo == null) throw new ArgumentNullException(nameof(egaisProductInfo));
            if (command == null) throw new ArgumentNullException(nameof(command));
            // AlcCode is only matched in WHERE, never changed; the returned row count tells
            // UpdateOrInsertAndDelete whether the row existed (1) or not (0).
            command.CommandText = $"UPDATE [{TableName}] SET [FullName]=@FullName, [Capacity]=@Capacity, [Packed]=@Packed WHERE [AlcCode]=@AlcCode";
            command.Parameters.Clear();
            command.AddParameter(nameof(egaisProductInfo.AlcCode), egaisProductInfo.AlcCode);
            command.AddParameter(nameof(egaisProductInfo.FullName), egaisProductInfo.FullName);
            command.AddParameter(nameof(egaisProductInfo.Capacity), (object)egaisProductInfo.Capacity ?? DBNull.Value);
            command.AddParameter(nameof(egaisProductInfo.Packed), (object)egaisProductInfo.Packed ?? DBNull.Value);
            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Обновить или добавить запись в EgaisProductsInfo
        /// </summary>
        internal static void UpdateOrInsert(EgaisProductInfo egaisProductInfo, IDbTransaction transaction)
        {
            if (egaisProductInfo == null) throw new ArgumentNullException(nameof(egaisProductInfo));
            // Wraps the single item in a one-element array; the transaction null check happens in
            // UpdateOrInsertAndDelete.
            UpdateOrInsert(new[] { egaisProductInfo }, transaction);
        }

        /// <summary>
        /// Обновить или добавить записи в EgaisProductsInfo
        /// </summary>
        internal static void UpdateOrInsert(IReadOnlyCollection<EgaisProductInfo> egaisProductInfos, IDbTransaction transaction)
        {
            // Passes an empty delete list and no onUpdate callback, so only the update-or-insert
            // pass runs.
            UpdateOrInsertAndDelete(egaisProductInfos, Array.Empty<string>(), transaction);
        }

        /// <summary>
        /// Обновить или добавить, указанные записи в EgaisProductsInfo и
        /// удалить, указанные по первичным ключам
        /// </summary>
        internal static void UpdateOrInsertAndDelete(
            IReadOnlyCollection<EgaisProductInfo> egaisProductInfos, 
            IReadOnlyCollection<string> idsToDelete, 
            IDbTransaction transaction,
            Action<EgaisProductInfo> onUpdate = null)
        {
            if (egaisProductInfos == null) throw new ArgumentNullException(nameof(egaisProductInfos));
            if (idsToDelete == null) throw new ArgumentNullException(nameof(idsToDelete));
            if (transaction == null) throw new ArgumentNullException(nameof(transaction));
            // One command serves every statement in this batch; binding it to the transaction
            // makes all updates, inserts and deletes part of it, and committing or rolling back is
            // left to the caller.
            using (var command = transaction.Connection.CreateCommand())
            {
                command.Transaction = transaction;
                // For each item an Update is tried first: a count of exactly 1 means the row
                // existed and onUpdate is told; any other count, for example 0 for a new AlcCode,
                // leads to an Insert on the same command.
                foreach (var item in egaisProductInfos)
                    if (Update(item, command) == 1)
                        onUpdate?.Invoke(item);
                    else
                        Insert(item, command);
                // Deletes run after all upserts, so a key that appears in both lists ends up
                // removed.
                foreach (var alcCode in idsToDelete)
                {
                    command.CommandText = $"DELETE FROM [{TableName}] WHERE [AlcCode]=@AlcCode";
                    command.Parameters.Clear();
                    command.AddParameter(nameof(EgaisProductInfo.AlcCode), alcCode);
                    command.ExecuteNonQueryChecked();
                }
            }
        }

        /// <summary>
        /// Holds the ordinal of each mapped column so Read can use indexed getters instead of
        /// looking names up for each row.
        /// </summary>
        internal sealed class ColumnIndicesContainer
        {
            internal readonly int AlcCode;
            internal readonly int FullName;
            internal readonly int Capacity;
            internal readonly int Packed;

            /// <summary>
            /// Each GetOrdinal resolves a column by name; a missing column makes this constructor
            /// fail on the first query.
            /// </summary>
            public ColumnIndicesContainer(IDataRecord record)
            {
                AlcCode = record.GetOrdinal("AlcCode");
                FullName = record.GetOrdinal("FullName");
                Capacity = record.GetOrdinal("Capacity");
                Packed = record.GetOrdinal("Packed");
            }
        }
    }
}
