/*
 * Reads and writes rows of the UsersRoles table through plain ADO.NET commands. Column ordinals
 * are looked up from the first reader passed to EnsureColumnIndices and kept in a static field
 * shared by all callers. Read depends on them, so it must come after EnsureColumnIndices, which
 * ReadAll calls for it. ReadAll turns a SELECT * into a list of UsersRolesTableItem. Insert and
 * Update reuse the caller's command, replace its text and parameters, and return the count from
 * ExecuteNonQueryChecked.
 */
namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using Brarovo.CashServer.Data;

    internal static class UsersRolesTableItemHelpers
    {
        internal const string TableName = "UsersRoles";
        internal const string PkIndexName = "PK_UsersRoles";

        /// <summary>
        /// Null until the first EnsureColumnIndices call and never replaced afterwards, so ordinals
        /// from that first reader are used for every later record.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;

        /// <summary>
        /// Throws instead of yielding null, so a Read before any ReadAll fails with a clear
        /// message.
        /// </summary>
        private static ColumnIndicesContainer ColumnIndices =>
            columnIndices ?? throw new InvalidOperationException("Column indices for UsersRolesTableItem haven't been initialized yet.");

        internal sealed class ColumnIndicesContainer
        {
            internal readonly int UserId;

            internal readonly int RoleId;

            public ColumnIndicesContainer(IDataRecord record)
            {
                this.UserId = record.GetOrdinal("UserId");
                this.RoleId = record.GetOrdinal("RoleId");
            }
        }

        /// <summary>
        /// Later calls are ignored, even with a reader whose columns are in a different order.
        /// </summary>
        internal static void EnsureColumnIndices(IDataRecord record)
        {
            if (columnIndices == null)
                columnIndices = new ColumnIndicesContainer(record);
        }

        internal static UsersRolesTableItem Read(IDataRecord record)
        {
            if (record == null)
                throw new ArgumentNullException(nameof(record));

            var item = new UsersRolesTableItem
            {
                UserId = record.GetGuid(ColumnIndices.UserId),
                RoleId = record.GetGuid(ColumnIndices.RoleId)
            };

            return item;
        }

        internal static IReadOnlyList<UsersRolesTableItem> ReadAll(IDbConnection connection)
        {
            if (connection == null)
                throw new ArgumentNullException(nameof(connection));

            using (var command = connection.CreateCommand())
            {
                return ReadAll(command);
            }
        }

        internal static IReadOnlyList<UsersRolesTableItem> ReadAll(IDbCommand command)
        {
            if (command == null)
                throw new ArgumentNullException(nameof(command));

            // Detaches any transaction the caller's command may still carry before the select
            // runs.
            command.Transaction = null;
            command.CommandText = "SELECT * FROM [UsersRoles]";

            var result = new List<UsersRolesTableItem>();
            using (var reader = command.ExecuteReader())
            {
                EnsureColumnIndices(reader);
                while (reader.Read())
                    result.Add(Read(reader));
                return result;
            }
        }

        /// <summary>
        /// The row's UserId comes from the userId argument, not from usersRolesTableItem.UserId;
        /// only RoleId is read from the item.
        /// </summary>
        internal static int Insert(UsersRolesTableItem usersRolesTableItem, Guid userId, IDbCommand command)
        {
            if (usersRolesTableItem == null)
                throw new ArgumentNullException(nameof(usersRolesTableItem));
            if (command == null)
                throw new ArgumentNullException(nameof(command));

            command.CommandText = "INSERT INTO [UsersRoles] " +
                                  "([UserId], [RoleId]) " +
                                  "VALUES (@UserId, @RoleId)";

            // Clearing matters because the command may be reused between calls; otherwise earlier
            // parameters would stay attached.
            command.Parameters.Clear();
            command.AddParameter("UserId", userId);
            command.AddParameter("RoleId", usersRolesTableItem.RoleId);
            return command.ExecuteNonQueryChecked();
        }

        internal static int Update(UsersRolesTableItem usersRolesTableItem, IDbCommand command)
        {
            if (usersRolesTableItem == null)
                throw new ArgumentNullException(nameof(usersRolesTableItem));
            if (command == null)
                throw new ArgumentNullException(nameof(command));

            command.CommandText = "UPDATE [UsersRoles] SET [RoleId]=@RoleId WHERE [UserId]=@UserId AND [RoleId]=@RoleId";

            command.Parameters.Clear();
            command.AddParameter("UserId", usersRolesTableItem.UserId);
            command.AddParameter("RoleId", usersRolesTableItem.RoleId);
            return command.ExecuteNonQueryChecked();
        }
    }
}
