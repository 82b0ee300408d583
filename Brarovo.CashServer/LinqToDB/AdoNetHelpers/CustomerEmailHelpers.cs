/*
 * Maps the Emails table to Email objects and writes Email rows through plain ADO.NET commands.
 * ReadAll runs SELECT * and passes the open reader to EnsureColumnIndices, which caches the column
 * ordinals in a static field on its first call. Read then takes Value, IsMain and Comment from the
 * current row by those ordinals. Insert and Update reuse a caller-supplied command, replacing its
 * text and parameters and binding DBNull.Value for null strings.
 */
namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using Services.Data;

    /// <summary>
    /// Provides methods related to Email, including its CRUD.
    /// </summary>
    internal static class CustomerEmailHelpers
    {
        #region Constants

        public const string TableName = "Emails";

        public const string PkIndexName = "PK_Emails";

        #endregion

        #region Static fields and properties

        /// <summary>
        /// Static cache shared by every call, set by the first reader and never reset; until it is
        /// set, Read throws InvalidOperationException through ColumnIndices.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;

        public static ColumnIndicesContainer ColumnIndices
        {
            get
            {
                if (columnIndices == null)
                    throw new InvalidOperationException(
                        "Column indices for CustomerEmail haven't been initialized yet.");

                return columnIndices;
            }
        }

        #endregion

        #region Static methods

        internal static void EnsureColumnIndices(IDataRecord record)
        {
            if (columnIndices != null) return;
            columnIndices = new ColumnIndicesContainer(record);
        }

        /// <summary>
        /// Unlike Value and Comment, IsMain is read with GetBoolean and no null check, so every row
        /// is expected to hold a value there. Example: a row with Value NULL, IsMain 1 and Comment
        /// 'x' gives Email(null, true, 'x').
        /// </summary>
        public static Email Read(IDataRecord record)
        {
            if (record == null) throw new ArgumentNullException("record");

            return new Email(
                record.IsDBNull(ColumnIndices.Value) ? null : record.GetString(ColumnIndices.Value),
                record.GetBoolean(ColumnIndices.IsMain),
                record.IsDBNull(ColumnIndices.Comment) ? null : record.GetString(ColumnIndices.Comment));
        }

        public static IReadOnlyList<Email> ReadAll(IDbConnection connection)
        {
            if (connection == null) throw new ArgumentNullException("connection");

            using (var command = connection.CreateCommand())
            {
                return ReadAll(command);
            }
        }
        
        public static IReadOnlyList<Email> ReadAll(IDbCommand command)
        {
            if (command == null) throw new ArgumentNullException("command");
            // Detaches any transaction on the command so the read runs without one; the property
            // stays null after the method returns.
            command.Transaction = null;

            command.CommandText = "SELECT * FROM [Emails]";
            var result = new List<Email>();

            using (var record = command.ExecuteReader())
            {
                // Called before the first row so the cache is set even when Emails is empty, in
                // which case an empty list comes back.
                EnsureColumnIndices(record);

                while (record.Read())
                {
                    result.Add(Read(record));
                }
            }

            return result;
        }

        /// <summary>
        /// Adds one email row for the customer. Nothing here checks for other rows with the same
        /// CustomerId or clears IsMain on them.
        /// </summary>
        public static int Insert(Email customerEmail, Guid customerId, IDbCommand command)
        {
            if (customerEmail == null) throw new ArgumentNullException("customerEmail");
            if (command == null) throw new ArgumentNullException("command");

            command.CommandText = "INSERT INTO [Emails] ([CustomerId], [Value], [IsMain], [Comment]) VALUES (@CustomerId, @Value, @IsMain, @Comment)";
            command.Parameters.Clear();

            command.AddParameter("CustomerId", customerId);
            if (customerEmail.Value != null)
            {
                command.AddParameter("Value", customerEmail.Value);
            }
            else
            {
                command.AddParameter("Value", DBNull.Value);
            }
            // IsMain is bound as is, without the null branch the string columns have.
            command.AddParameter("IsMain", customerEmail.IsMain);
            if (customerEmail.Comment != null)
            {
                command.AddParameter("Comment", customerEmail.Comment);
            }
            else
            {
                command.AddParameter("Comment", DBNull.Value);
            }
            return command.ExecuteNonQueryChecked();
        }

        public static int Update(Email customerEmail, IDbCommand command)
        {
            if (customerEmail == null) throw new ArgumentNullException("customerEmail");
            if (command == null) throw new ArgumentNullException("command");

            command.CommandText =
                "UPDATE [Emails] SET [Value]=@Value, [IsMain]=@IsMain, [Comment]=@Comment WHERE ";
            // Clears parameters left from an earlier use of the command, so only the three bound
            // below remain.
            command.Parameters.Clear();

            if (customerEmail.Value != null)
            {
                command.AddParameter("Value", customerEmail.Value);
            }
            else
            {
                command.AddParameter("Value", DBNull.Value);
            }
            command.AddParameter("IsMain", customerEmail.IsMain);
            if (customerEmail.Comment != null)
            {
                command.AddParameter("Comment", customerEmail.Comment);
            }
            else
            {
                command.AddParameter("Comment", DBNull.Value);
            }
            return command.ExecuteNonQueryChecked();
        }

        #endregion

        #region Nested classes

        internal class ColumnIndicesContainer
        {
            #region Constructors

            /// <summary>
            /// Resolves all four column names at once; a reader missing any of them makes
            /// GetOrdinal throw and leaves the static cache unset.
            /// </summary>
            public ColumnIndicesContainer(IDataRecord record)
            {
                CustomerId = record.GetOrdinal("CustomerId");
                Value = record.GetOrdinal("Value");
                IsMain = record.GetOrdinal("IsMain");
                Comment = record.GetOrdinal("Comment");
            }

            #endregion
            
            #region Instance fields and properties

            /// <summary>
            /// Resolved along with the other columns; Read does not use it.
            /// </summary>
            public readonly int CustomerId;
            public readonly int Value;
            public readonly int IsMain;
            public readonly int Comment;

            #endregion
        }

        #endregion
    }
}
