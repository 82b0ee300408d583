/*
 * Reads and writes rows of the Permissions table as PermissionsTableItem objects using plain
 * ADO.NET commands. ReadAll runs SELECT *, fills a static ordinal cache from the first reader
 * through EnsureColumnIndices, and converts each row with Read. Insert and Update each rewrite the
 * command's text and parameters, so one command can be reused between them. Rows are matched by
 * the pair of owner Id and permission string.
 */
namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{   
    using System;
    using System.Collections.Generic;
    using System.Data;
    using global::LinqToDB.Data;
    using Brarovo.Data;
    using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
    using Brarovo.Framework.Data;   
    using Brarovo.CashServer.LinqToDB.DataAccessors.ServerEntities;     
   
    internal static class PermissionsTableItemHelpers
    {
        internal const string TableName = "Permissions";

        internal const string PkIndexName = "PK_Permissions";

        /// <summary>
        /// Set once from the first reader and reused for every later read, so each later result set
        /// must keep the same column positions.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;

        /// <summary>
        /// Throws InvalidOperationException when Read runs before EnsureColumnIndices has filled
        /// the cache.
        /// </summary>
        private static ColumnIndicesContainer ColumnIndices
        {
            get
            {
                if (columnIndices is null)
                {
                    throw new InvalidOperationException("Column indices for PermissionsTableItem haven't been initialized yet.");
                }

                return columnIndices;
            }
        }

        internal static void EnsureColumnIndices(IDataRecord record)
        {
            if (columnIndices is null)
            {
                columnIndices = new ColumnIndicesContainer(record);
            }
        }

        /// <summary>
        /// All three columns are read without DBNull checks, so every row must hold values.
        /// PermissionState is stored as an integer and cast to the enum; a stored number with no
        /// matching member still casts without error.
        /// </summary>
        internal static PermissionsTableItem Read(IDataRecord record)
        {
            if (record is null)
            {
                throw new ArgumentNullException(nameof(record));
            }

            PermissionsTableItem permissionsTableItem = new PermissionsTableItem
            {
                PermissionOwnerId = record.GetGuid(ColumnIndices.PermissionOwnerId),
                Permission = record.GetString(ColumnIndices.Permission),
                PermissionState = (PermissionState) record.GetInt32(ColumnIndices.PermissionState)
            };
            return permissionsTableItem;
        }

        internal static IReadOnlyList<PermissionsTableItem> ReadAll(IDbConnection connection)
        {
            if (connection is null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            using (IDbCommand command = connection.CreateCommand())
            {
                return ReadAll(command);
            }
        }

        /// <summary>
        /// Clears the command's transaction and replaces its text before reading; an empty table
        /// yields an empty list.
        /// </summary>
        internal static IReadOnlyList<PermissionsTableItem> ReadAll(IDbCommand command)
        {
            if (command is null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            command.Transaction = null;
            command.CommandText = "SELECT * FROM [Permissions]";
            List<PermissionsTableItem> result = new List<PermissionsTableItem>();
            using (IDataReader reader = command.ExecuteReader())
            {
                EnsureColumnIndices(reader);
                while (reader.Read())
                {
                    result.Add(Read(reader));
                }

                return result;
            }
        }

        /// <summary>
        /// The owner written is the permissionOwnerId argument, not the item's own
        /// PermissionOwnerId. For example, an item carrying owner A inserted with argument B
        /// creates the row (B, Permission, state).
        /// </summary>
        internal static int Insert(PermissionsTableItem permissionsTableItem, Guid permissionOwnerId, IDbCommand command)
        {
            if (permissionsTableItem is null)
            {
                throw new ArgumentNullException(nameof(permissionsTableItem));
            }

            if (command is null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            command.CommandText = "INSERT INTO [Permissions] ([PermissionOwnerId], [Permission], [PermissionState]) VALUES (@PermissionOwnerId, @Permission, @PermissionState)";
            command.Parameters.Clear();
            command.AddParameter("PermissionOwnerId", permissionOwnerId);
            command.AddParameter("Permission", permissionsTableItem.Permission);
            // Stored as the enum's integer value, matching the cast in Read.
            command.AddParameter("PermissionState", (int) permissionsTableItem.PermissionState);

            return command.ExecuteNonQueryChecked();
        }

        internal static int Update(PermissionsTableItem permissionsTableItem, IDbCommand command)
        {
            if (permissionsTableItem is null)
            {
                throw new ArgumentNullException(nameof(permissionsTableItem));
            }

            if (command is null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            command.CommandText = "UPDATE [Permissions] SET [Permission]=@Permission, [PermissionState]=@PermissionState WHERE [PermissionOwnerId]=@PermissionOwnerId AND [Permission]=@Permission";
            command.Parameters.Clear();
            command.AddParameter("Permission", permissionsTableItem.Permission);
            command.AddParameter("PermissionState", (int) permissionsTableItem.PermissionState);
            command.AddParameter("PermissionOwnerId", permissionsTableItem.PermissionOwnerId);

            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Ordinals of the three columns Read uses; GetOrdinal fails when one is missing from the
        /// result set.
        /// </summary>
        internal sealed class ColumnIndicesContainer
        {
            internal readonly int PermissionOwnerId;

            internal readonly int Permission;

            internal readonly int PermissionState;

            public ColumnIndicesContainer(IDataRecord record)
            {
                this.PermissionOwnerId = record.GetOrdinal("PermissionOwnerId");
                this.Permission = record.GetOrdinal("Permission");
                this.PermissionState = record.GetOrdinal("PermissionState");
            }
        }
    }
}
