/*
 * Reads and writes rows of the UsersRoles table in a SQL Server Compact database through direct
 * table access rather than query text. Column ordinals are looked up once from a result set and
 * cached in a static field. Read, Insert and Update all depend on that cache, so ReadAll or
 * EnsureColumnIndices must run first, or ColumnIndices throws. UpdateOrInsert brings one user's
 * stored role rows in line with a given list: it seeks to that user's rows, overwrites them in
 * order, deletes any surplus and appends any missing items.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using Brarovo.CashServer.BLToolkit.DataAccessors.ServerEntities;

namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers
{
    internal static class UsersRolesTableItemHelpers
    {
        public const string TableName = "UsersRoles";
        public const string PkIndexName = "PK_UsersRoles";

        /// <summary>
        /// Shared by every caller and never reset, so the ordinals found in the first result set
        /// are used for all later result sets too.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;

        public static ColumnIndicesContainer ColumnIndices
        {
            get
            {
                if (columnIndices == null)
                    throw new InvalidOperationException("Column indices for UsersRolesTableItem haven't been initialized yet.");
                return columnIndices;
            }
        }

        internal class ColumnIndicesContainer
        {
            public readonly int UserId;
            public readonly int RoleId;

            public ColumnIndicesContainer(IDataRecord resultSet)
            {
                UserId = resultSet.GetOrdinal(@"UserId");
                RoleId = resultSet.GetOrdinal(@"RoleId");
            }
        }

        /// <summary>
        /// Only the first call builds the container; later calls return at once, even when given a
        /// different result set.
        /// </summary>
        internal static void EnsureColumnIndices(IDataRecord resultSet)
        {
            if (columnIndices != null)
                return;
            columnIndices = new ColumnIndicesContainer(resultSet);
        }

        public static UsersRolesTableItem Read(IDataRecord record)
        {
            if (record == null)
                throw new ArgumentNullException("record");
            return new UsersRolesTableItem
            {
                UserId = record.GetGuid(ColumnIndices.UserId),
                RoleId = record.GetGuid(ColumnIndices.RoleId),
            };
        }

        public static IReadOnlyList<UsersRolesTableItem> ReadAll(SqlCeConnection connection)
        {
            if (connection == null)
                throw new ArgumentNullException("connection");

            using (var command = connection.CreateCommand())
                return ReadAll(command);
        }

        public static IReadOnlyList<UsersRolesTableItem> ReadAll(SqlCeCommand command)
        {
            if (command == null)
                throw new ArgumentNullException(@"command");

            // The command is run without any transaction that was attached to it before.
            command.Transaction = null;

            // Return all records from the table.
            command.CommandType = CommandType.TableDirect;
            // With TableDirect the command text is the table name itself, and the whole table is
            // returned without a query.
            command.CommandText = TableName;

            var records = new List<UsersRolesTableItem>();
            using (var resultSet = command.ExecuteResultSet(ResultSetOptions.None))
            {
                // On the first call this sets the ordinals that Read uses for each row in the loop
                // below.
                EnsureColumnIndices(resultSet);
                while (resultSet.Read())
                    records.Add(Read(resultSet));
            }
            return records;
        }

        /// <summary>
        /// UserId is taken from the userId argument, so the item's own UserId is never written.
        /// </summary>
        public static void Insert(UsersRolesTableItem usersRolesTableItem, System.Guid userId, SqlCeResultSet resultSet)
        {
            if (usersRolesTableItem == null)
                throw new ArgumentNullException(@"usersRolesTableItem");
            if (resultSet == null)
                throw new ArgumentNullException(@"resultSet");

            var record = resultSet.CreateRecord();
            record.SetGuid(ColumnIndices.UserId, userId);
            record.SetGuid(ColumnIndices.RoleId, usersRolesTableItem.RoleId);
            resultSet.InsertChecked(record);
        }

        /// <summary>
        /// The result set must already be on the row to change; only RoleId is written and the
        /// row's UserId stays as it is.
        /// </summary>
        public static void Update(UsersRolesTableItem usersRolesTableItem, SqlCeResultSet record)
        {
            if (usersRolesTableItem == null)
                throw new ArgumentNullException(@"usersRolesTableItem");
            if (record == null)
                throw new ArgumentNullException(@"record");

            record.SetGuid(ColumnIndices.RoleId, usersRolesTableItem.RoleId);
            record.UpdateChecked();
        }

        /// <summary>
        /// Example: three stored rows and two items means rows one and two get the items' RoleIds
        /// and row three is deleted. One stored row and two items means one update and one insert.
        /// An empty list deletes every row for the user.
        /// </summary>
        public static void UpdateOrInsert(IReadOnlyList<UsersRolesTableItem> usersRolesTableItems, System.Guid userId, SqlCeResultSet resultSet)
        {
            if (usersRolesTableItems == null)
                throw new ArgumentNullException("usersRolesTableItems");
            if (resultSet == null)
                throw new ArgumentNullException("resultSet");

            var matchesCount = 0;

            // If no row matches the user, nothing is updated or deleted and every item is
            // inserted.
            if (resultSet.Seek(DbSeekOptions.FirstEqual, new object[] {userId}))
            {
                while (resultSet.Read())
                {
                    // Rows are ordered by the seek index, so the first row with another UserId
                    // ends this user's rows.
                    if (resultSet.GetGuid(ColumnIndices.UserId) != userId)
                        break;

                    // If there are more DB records than usersRolesTableItems, delete all excessive records.
                    if (matchesCount == usersRolesTableItems.Count)
                        resultSet.Delete();
                    else
                        Update(usersRolesTableItems[matchesCount++], resultSet);
                }
            }

            // If there are more usersRolesTableItems than matches were found, insert all excessive items.
            for (var i = matchesCount; i < usersRolesTableItems.Count; i++)
                Insert(usersRolesTableItems[i], userId, resultSet);
        }
    }
}
