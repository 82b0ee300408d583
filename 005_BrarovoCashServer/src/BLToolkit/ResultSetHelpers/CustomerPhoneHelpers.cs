/*
 * Maps rows of the Phones table, reached through SQL Server Compact table-direct result sets, to
 * Phone objects and back. ReadAll opens a read-only result set over the whole table and calls Read
 * once per row. Insert, Update and UpdateOrInsert write through an updatable result set that the
 * caller supplies. Every read and write finds columns through the static ColumnIndices cache,
 * which EnsureColumnIndices fills once, so EnsureColumnIndices or ReadAll must run before the
 * write methods or ColumnIndices throws InvalidOperationException.
 */
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;


namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers
{
    internal static class CustomerPhoneHelpers
    {
        public const string TableName = "Phones";
        public const string PkIndexName = "PK_Phones";

        /// <summary>
        /// Shared by every call in the process; it stays null until EnsureColumnIndices first runs
        /// and is never reset afterwards.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;

        public static ColumnIndicesContainer ColumnIndices
        {
            get
            {
                if (columnIndices == null)
                    throw new InvalidOperationException("Column indices for CustomerPhone haven't been initialized yet.");

                return columnIndices;
            }
        }

        /// <summary>
        /// Only the first result set seen decides the ordinals; later calls return at once, even if
        /// their column order differs.
        /// </summary>
        internal static void EnsureColumnIndices(IDataRecord resultSet)
        {
            if (columnIndices != null)
                return;

            columnIndices = new ColumnIndicesContainer(resultSet);
        }

        public static Phone Read(IDataRecord record)
        {
            if (record == null)
                throw new ArgumentNullException(nameof(record));

            string number = record.GetString(ColumnIndices.Number);
            // A database NULL comment becomes null here, the counterpart of the SetDefault branch
            // in Insert and Update.
            string comment = record.IsDBNull(ColumnIndices.Comment) ? null : record.GetString(ColumnIndices.Comment);
            return new Phone(number, record.GetBoolean(ColumnIndices.IsMain), comment);
        }

        public static IReadOnlyList<Phone> ReadAll(SqlCeConnection connection)
        {
            if (connection == null)
                throw new ArgumentNullException(nameof(connection));

            using (SqlCeCommand cmd = connection.CreateCommand())
                return ReadAll(cmd);
        }

        public static IReadOnlyList<Phone> ReadAll(SqlCeCommand command)
        {
            if (command == null)
                throw new ArgumentNullException(nameof(command));

            // Replaces any transaction, type and text the command carried; in TableDirect mode
            // CommandText names the table, and the rows are read outside any transaction.
            command.Transaction = null;
            command.CommandType = CommandType.TableDirect;
            command.CommandText = TableName;

            var dbCustomerPhones = new List<Phone>();
            using (SqlCeResultSet resultSet = command.ExecuteResultSet(ResultSetOptions.None))
            {
                EnsureColumnIndices(resultSet);

                while (resultSet.Read())
                {
                    dbCustomerPhones.Add(Read(resultSet));
                }
            }
            return dbCustomerPhones;
        }

        public static void Insert(Phone customerPhone, Guid customerId, SqlCeResultSet resultSet)
        {
            if (customerPhone == null)
                throw new ArgumentNullException(nameof(customerPhone));
            if (resultSet == null)
                throw new ArgumentNullException(nameof(resultSet));

            var record = resultSet.CreateRecord();
            record.SetGuid(ColumnIndices.CustomerId, customerId);
            record.SetString(ColumnIndices.Number, customerPhone.Number);
            // A null comment goes through SetDefault, so the row stores the column's default
            // instead of a string.
            if (customerPhone.Comment != null)
                record.SetString(ColumnIndices.Comment, customerPhone.Comment);
            else
                record.SetDefault(ColumnIndices.Comment);
            record.SetBoolean(ColumnIndices.IsMain, customerPhone.IsMain);
            resultSet.InsertChecked(record);
        }

        /// <summary>
        /// Writes onto the row the result set is currently on and does not move the cursor, so the
        /// caller must position it first, as UpdateOrInsert does with Read. The customer id column
        /// is left unchanged.
        /// </summary>
        public static void Update(Phone customerPhone, SqlCeResultSet record)
        {
            if (customerPhone == null)
                throw new ArgumentNullException(nameof(customerPhone));
            if (record == null)
                throw new ArgumentNullException(nameof(record));

            record.SetString(ColumnIndices.Number, customerPhone.Number);
            if (customerPhone.Comment != null)
                record.SetString(ColumnIndices.Comment, customerPhone.Comment);
            else
                record.SetDefault(ColumnIndices.Comment);
            record.SetBoolean(ColumnIndices.IsMain, customerPhone.IsMain);
            record.UpdateChecked();
        }

        /// <summary>
        /// Replaces a customer's stored phones in place, pairing them by position: stored rows for
        /// the customer, in index order, take customerPhones in list order, surplus rows are
        /// deleted and surplus phones are inserted. With 3 stored rows and 2 phones, rows one and
        /// two are updated and row three is deleted; with 1 stored row and 3 phones, the row is
        /// updated and phones two and three are inserted.
        /// </summary>
        public static void UpdateOrInsert(IReadOnlyList<Phone> customerPhones, Guid customerId, SqlCeResultSet resultSet)
        {
            if (customerPhones == null)
                throw new ArgumentNullException(nameof(customerPhones));
            if (resultSet == null)
                throw new ArgumentNullException(nameof(resultSet));

            var index = 0;
            // Seeking on customerId alone needs resultSet opened updatable on an index that leads
            // with the customer id; when no row matches, index stays 0 and every phone is inserted
            // below.
            if (resultSet.Seek(DbSeekOptions.FirstEqual, customerId))
            {
                while (resultSet.Read())
                {
                    // In index order a customer's rows sit together, so the first row with another
                    // id ends this customer's run.
                    if (resultSet.GetGuid(ColumnIndices.CustomerId) != customerId)
                        break;

                    if (index == customerPhones.Count)
                        resultSet.Delete();
                    else
                    {
                        Update(customerPhones[index], resultSet);
                        index++;
                    }
                }
            }

            for (var i = index; i < customerPhones.Count; i++)
                Insert(customerPhones[i], customerId, resultSet);
        }

        /// <summary>
        /// Ordinals are looked up by name with GetOrdinal. Number, Comment and IsMain take their
        /// names from Phone's properties through nameof, so renaming such a property changes the
        /// expected column; CustomerId is a literal.
        /// </summary>
        internal class ColumnIndicesContainer
        {
            public readonly int CustomerId;
            public readonly int Number;
            public readonly int Comment;
            public readonly int IsMain;

            public ColumnIndicesContainer(IDataRecord resultSet)
            {
                this.CustomerId = resultSet.GetOrdinal("CustomerId");
                this.Number = resultSet.GetOrdinal(nameof(Brarovo.CashServer.Services.Data.Phone.Number));
                this.Comment = resultSet.GetOrdinal(nameof(Brarovo.CashServer.Services.Data.Phone.Comment));
                this.IsMain = resultSet.GetOrdinal(nameof(Brarovo.CashServer.Services.Data.Phone.IsMain));
            }
        }
    }
}
