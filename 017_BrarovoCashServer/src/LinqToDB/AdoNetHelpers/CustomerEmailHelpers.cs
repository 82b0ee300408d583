/*
 * Maps rows of the Emails table to Email objects and writes Email objects back through
 * caller-supplied ADO.NET commands. Column ordinals are looked up once and cached in shared static
 * state. Read depends on that cache, so the ordinals must be set through EnsureColumnIndices
 * before Read is used; ReadAll does this itself. Insert and Update reset and reuse the command
 * they are given.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers {
    internal static class CustomerEmailHelpers {
        internal const string TableName = "Emails";
        internal const string PkIndexName = "PK_Emails";

        #region Column Indices

        /// <summary>
        /// Set by the first record passed to EnsureColumnIndices and reused for every later read,
        /// even if a later reader orders its columns differently.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;

        /// <summary>
        /// Any call to Read before EnsureColumnIndices has run throws here.
        /// </summary>
        private static ColumnIndicesContainer ColumnIndices => columnIndices ??
            throw new InvalidOperationException("Column indices for CustomerEmail haven't been initialized yet.");

        internal static void EnsureColumnIndices(IDataRecord record) {
            if(columnIndices is null) {
                columnIndices = new ColumnIndicesContainer(record);
            }
        }

        internal sealed class ColumnIndicesContainer {
            internal readonly int CustomerId;
            internal readonly int Value;
            internal readonly int IsMain;
            internal readonly int Comment;

            /// <summary>
            /// GetOrdinal finds columns by name, so SELECT * works in any column order, but it
            /// throws if one of the four names is missing.
            /// </summary>
            public ColumnIndicesContainer(IDataRecord record) {
                CustomerId = record.GetOrdinal("CustomerId");
                Value = record.GetOrdinal("Value");
                IsMain = record.GetOrdinal("IsMain");
                Comment = record.GetOrdinal("Comment");
            }
        }

        #endregion

        internal static Email Read(IDataRecord record) {
            if(record is null) {
                throw new ArgumentNullException(nameof(record));
            }
            // Value and Comment turn DBNull into null, while IsMain is read with no null check.
            // The cached CustomerId ordinal is not used here.
            return new Email(
                record.IsDBNull(ColumnIndices.Value) ? null : record.GetString(ColumnIndices.Value),
                record.GetBoolean(ColumnIndices.IsMain),
                record.IsDBNull(ColumnIndices.Comment) ? null : record.GetString(ColumnIndices.Comment));
        }

        internal static IReadOnlyList<Email> ReadAll(IDbConnection connection) {
            if(connection is null) {
                throw new ArgumentNullException(nameof(connection));
            }
            // The command is disposed once the rows have been copied into the returned list.
            using(var c = connection.CreateCommand()) {
                return ReadAll(c);
            }
        }

        internal static IReadOnlyList<Email> ReadAll(IDbCommand command) {
            if(command is null) {
                throw new ArgumentNullException(nameof(command));
            }
            // Clearing the transaction makes the SELECT run outside any transaction already
            // attached to the command.
            command.Transaction = null;
            command.CommandText = "SELECT * FROM [Emails]";
            var result = new List<Email>();
            using(var reader = command.ExecuteReader()) {
                // This runs after ExecuteReader so the ordinals come from this result set, and
                // before the loop so Read can use them. An empty table still fills the cache.
                EnsureColumnIndices(reader);
                while(reader.Read()) {
                    result.Add(Read(reader));
                }
                return result;
            }
        }

        internal static int Insert(Email customerEmail, Guid customerId, IDbCommand command) {
            if(customerEmail is null) {
                throw new ArgumentNullException(nameof(customerEmail));
            }
            if(command is null) {
                throw new ArgumentNullException(nameof(command));
            }
            command.CommandText = "INSERT INTO [Emails] ([CustomerId], [Value], [IsMain], [Comment]) VALUES (@CustomerId, @Value, @IsMain, @Comment)";
            // Clearing first lets one command be reused for many rows without old parameters
            // piling up.
            command.Parameters.Clear();
            command.AddParameter("CustomerId", customerId);
            // The cast to object lets ?? supply DBNull.Value, so a null Value is sent as SQL NULL.
            command.AddParameter("Value", (object)customerEmail.Value ?? DBNull.Value);
            command.AddParameter("IsMain", customerEmail.IsMain);
            command.AddParameter("Comment", (object)customerEmail.Comment ?? DBNull.Value);
            return command.ExecuteNonQueryChecked();
        }

        internal static int Update(Email customerEmail, IDbCommand command) {
            if(customerEmail is null) {
                throw new ArgumentNullException(nameof(customerEmail));
            }
            if(command is null) {
                throw new ArgumentNullException(nameof(command));
            }
            command.CommandText = "UPDATE [Emails] SET [Value]=@Value, [IsMain]=@IsMain, [Comment]=@Comment WHERE ";
            command.Parameters.Clear();
            // Only Value, IsMain and Comment are bound, and no customer id parameter is added.
            command.AddParameter("Value", (object)customerEmail.Value ?? DBNull.Value);
            command.AddParameter("IsMain", customerEmail.IsMain);
            command.AddParameter("Comment", (object)customerEmail.Comment ?? DBNull.Value);
            return command.ExecuteNonQueryChecked();
        }
    }
}
