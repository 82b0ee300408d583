/*
 * Maps rows of the EgaisProductsInfo SQL Server Compact table to EgaisProductInfo objects and
 * back, using TableDirect commands and result sets instead of SQL text. Every entry point opens a
 * result set and calls EnsureColumnIndices on it before it uses Read, Insert or Update. Those
 * three look up column ordinals through a static cache that is filled once, from the first result
 * set seen. Lookups and the upsert path seek on the primary-key index by AlcCode. The batch method
 * upserts all given products and then deletes the given codes, inside the caller's transaction and
 * on a single updatable result set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;

using Brarovo.CashServer.Data;

namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers
{
    internal static class EgaisProductInfoHelpers
    {
        public const string TableName = "EgaisProductsInfo";

        public const string PkIndexName = "PK_EgaisProductsInfo";

        /// <summary>
        /// Ordinals shared by all calls for the life of the process; null until one of the methods
        /// below opens its first result set.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;

        /// <summary>
        /// Read, Insert and Update go through this property, so calling them before anything has
        /// run EnsureColumnIndices throws InvalidOperationException instead of using wrong
        /// ordinals.
        /// </summary>
        public static ColumnIndicesContainer ColumnIndices =>
            columnIndices ?? throw new InvalidOperationException("Column indices for EgaisProductInfo haven't been initialized yet.");

        internal static void EnsureColumnIndices(IDataRecord resultSet)
        {
            // Only the first result set fixes the ordinals; later calls return at once and skip
            // the GetOrdinal lookups.
            if (columnIndices != null)
            {
                return;
            }
            columnIndices = new ColumnIndicesContainer(resultSet);
        }

        public static EgaisProductInfo Read(IDataRecord record)
        {
            if (record == null)
            {
                throw new ArgumentNullException(nameof(record));
            }

            // The record must already be positioned on a row. Capacity and Packed are nullable, so
            // DBNull maps to a null property, while AlcCode and FullName are read directly with
            // GetString.
            var egaisProductInfo = new EgaisProductInfo
            {
                AlcCode = record.GetString(ColumnIndices.AlcCode),
                FullName = record.GetString(ColumnIndices.FullName),
                Capacity = record.IsDBNull(ColumnIndices.Capacity) ? default(decimal?) : record.GetDecimal(ColumnIndices.Capacity),
                Packed = record.IsDBNull(ColumnIndices.Packed) ? default(bool?) : record.GetBoolean(ColumnIndices.Packed),
            };
            return egaisProductInfo;
        }

        public static IReadOnlyList<EgaisProductInfo> ReadAll(SqlCeConnection connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            using (var command = connection.CreateCommand())
            {
                return ReadAll(command);
            }
        }

        public static IReadOnlyList<EgaisProductInfo> ReadAll(SqlCeCommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // The passed command is reconfigured in place: any transaction it carried is dropped
            // and it becomes a TableDirect read of the whole table, overwriting whatever type and
            // text the caller set.
            command.Transaction = null;
            command.CommandType = CommandType.TableDirect;
            command.CommandText = TableName;

            var result = new List<EgaisProductInfo>();
            using (var resultSet = command.ExecuteResultSet(ResultSetOptions.None))
            {
                EnsureColumnIndices(resultSet);
                // An empty table yields an empty list, never null.
                while (resultSet.Read())
                {
                    result.Add(Read(resultSet));
                }
            }

            return result;
        }

        public static EgaisProductInfo ReadOrDefault(SqlCeConnection connection, string alcCode)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            using (var command = new SqlCeCommand(TableName, connection)
            {
                CommandType = CommandType.TableDirect,
                IndexName = PkIndexName,
                Transaction = null
            })
            using (var resultSet = command.ExecuteResultSet(ResultSetOptions.None))
            {
                EnsureColumnIndices(resultSet);

                // Seek on the primary-key index looks for the row whose AlcCode equals the
                // argument; on a miss the method returns null rather than throwing.
                if (!resultSet.Seek(DbSeekOptions.FirstEqual, alcCode))
                {
                    return null;
                }

                // Seek only positions the cursor, so Read is still needed to load the row's values
                // before Read(resultSet) can access them.
                resultSet.Read();
                return Read(resultSet);
            }
        }

        public static void Insert(EgaisProductInfo egaisProductInfo, SqlCeResultSet resultSet)
        {
            if (egaisProductInfo == null)
            {
                throw new ArgumentNullException(nameof(egaisProductInfo));
            }
            if (resultSet == null)
            {
                throw new ArgumentNullException(nameof(resultSet));
            }

            // CreateRecord yields a blank row shaped like the result set, and nothing is written
            // to the table until InsertChecked at the end.
            var record = resultSet.CreateRecord();
            record.SetString(ColumnIndices.AlcCode, egaisProductInfo.AlcCode);
            record.SetString(ColumnIndices.FullName, egaisProductInfo.FullName);
            if (egaisProductInfo.Capacity.HasValue)
            {
                record.SetDecimal(ColumnIndices.Capacity, egaisProductInfo.Capacity.Value);
            }
            else
            {
                // A null Capacity or Packed is written with SetDefault, so the column receives its
                // default value rather than an explicit one.
                record.SetDefault(ColumnIndices.Capacity);
            }
            if (egaisProductInfo.Packed.HasValue)
            {
                record.SetBoolean(ColumnIndices.Packed, egaisProductInfo.Packed.Value);
            }
            else
            {
                record.SetDefault(ColumnIndices.Packed);
            }
            resultSet.InsertChecked(record);
        }

        public static void Update(EgaisProductInfo egaisProductInfo, SqlCeResultSet record)
        {
            if (egaisProductInfo == null)
            {
                throw new ArgumentNullException(nameof(egaisProductInfo));
            }
            if (record == null)
            {
                throw new ArgumentNullException(nameof(record));
            }

            // The caller must have just positioned the result set with a successful Seek. Read
            // loads that row so the setters below change it and UpdateChecked writes it back.
            record.Read();
            // AlcCode is the key used to find this row and is left unchanged; only the other three
            // columns are rewritten.
            record.SetString(ColumnIndices.FullName, egaisProductInfo.FullName);
            if (egaisProductInfo.Capacity.HasValue)
            {
                record.SetDecimal(ColumnIndices.Capacity, egaisProductInfo.Capacity.Value);
            }
            else
            {
                record.SetDefault(ColumnIndices.Capacity);
            }
            if (egaisProductInfo.Packed.HasValue)
            {
                record.SetBoolean(ColumnIndices.Packed, egaisProductInfo.Packed.Value);
            }
            else
            {
                record.SetDefault(ColumnIndices.Packed);
            }
            record.UpdateChecked();
        }

        public static void UpdateOrInsert(EgaisProductInfo egaisProductInfo, SqlCeTransaction transaction)
        {
            if (egaisProductInfo == null)
            {
                throw new ArgumentNullException(nameof(egaisProductInfo));
            }

            UpdateOrInsert(new[] { egaisProductInfo }, transaction);
        }

        /// <summary>
        /// An empty delete list turns the batch method into a pure upsert.
        /// </summary>
        public static void UpdateOrInsert(IReadOnlyCollection<EgaisProductInfo> egaisProductInfos, SqlCeTransaction transaction)
        {
            UpdateOrInsertAndDelete(egaisProductInfos, Array.Empty<string>(), transaction);
        }

        public static void UpdateOrInsertAndDelete(IReadOnlyCollection<EgaisProductInfo> egaisProductInfos,
                                                   IReadOnlyCollection<string> idsToDelete,
                                                   SqlCeTransaction transaction,
                                                   Action<EgaisProductInfo> onUpdate = null)
        {
            if (egaisProductInfos == null)
            {
                throw new ArgumentNullException(nameof(egaisProductInfos));
            }
            if (idsToDelete == null)
            {
                throw new ArgumentNullException(nameof(idsToDelete));
            }
            if (transaction == null)
            {
                throw new ArgumentNullException(nameof(transaction));
            }

            // One updatable result set over the primary-key index, enlisted in the caller's
            // transaction, serves every seek, insert, update and delete in the call. As a result,
            // all of them commit or roll back together with that transaction.
            using (var command = new SqlCeCommand(TableName, transaction.Connection, transaction)
            {
                CommandType = CommandType.TableDirect,
                IndexName = PkIndexName
            })
            using (var resultSet = command.ExecuteResultSet(ResultSetOptions.Updatable))
            {
                EnsureColumnIndices(resultSet);

                foreach (var egaisProductInfo in egaisProductInfos)
                {
                    // A hit on AlcCode means the row exists and is updated in place, while a miss
                    // inserts a new row. For example, a code absent from the table becomes a new
                    // record whose Capacity and Packed are either given or defaulted.
                    if (resultSet.Seek(DbSeekOptions.FirstEqual, egaisProductInfo.AlcCode))
                    {
                        Update(egaisProductInfo, resultSet);
                        // onUpdate is raised only for rows that already existed, never for
                        // inserted ones.
                        onUpdate?.Invoke(egaisProductInfo);
                    }
                    else
                    {
                        Insert(egaisProductInfo, resultSet);
                    }
                }

                // Deletes run after all upserts, so a code present in both collections ends up
                // deleted; codes with no matching row are skipped silently.
                foreach (var idToDelete in idsToDelete)
                {
                    if (resultSet.Seek(DbSeekOptions.FirstEqual, idToDelete))
                    {
                        resultSet.Read();
                        resultSet.Delete();
                    }
                }
            }
        }

        // ReSharper disable once MemberHidesStaticFromOuterClass
        internal class ColumnIndicesContainer
        {
            public readonly int AlcCode;
            public readonly int FullName;
            public readonly int Capacity;
            public readonly int Packed;

            /// <summary>
            /// Resolves each column name to its ordinal once. For example, if the table's columns
            /// are AlcCode, FullName, Capacity and Packed in that order, the fields hold 0, 1, 2
            /// and 3.
            /// </summary>
            public ColumnIndicesContainer(IDataRecord resultSet)
            {
                this.AlcCode = resultSet.GetOrdinal("AlcCode");
                this.FullName = resultSet.GetOrdinal("FullName");
                this.Capacity = resultSet.GetOrdinal("Capacity");
                this.Packed = resultSet.GetOrdinal("Packed");
            }
        }
    }
}
