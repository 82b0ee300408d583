/*
 * Reads and writes customer email rows of the Emails table through SQL Server Compact result sets.
 * ReadAll opens the table by name and caches the column ordinals from that result set in a static
 * field. It then turns each row into an Email. Insert, Update and UpdateOrInsert reuse those
 * cached ordinals, so ColumnIndices throws until EnsureColumnIndices has run once, as ReadAll
 * does. UpdateOrInsert rewrites one customer's stored rows so they match a given list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers
{
	internal static class CustomerEmailHelpers
	{
		#region Constants

		public const String TableName = "Emails";
		public const String PkIndexName = "PK_Emails";

		#endregion

		#region Column indices

		public static ColumnIndicesContainer ColumnIndices
		{
			get
			{
				if (columnIndices == null)
				{
					throw new InvalidOperationException("Column indices for CustomerEmail haven't been initialized yet.");
				}
				return columnIndices;
			}
		}

		private static ColumnIndicesContainer columnIndices;

		/// <summary>
		/// Only the first call builds the ordinals, and later calls keep them whatever record they
		/// get, so every result set used here must share one column layout.
		/// </summary>
		internal static void EnsureColumnIndices(IDataRecord resultSet)
		{
			if (columnIndices != null) return;
			columnIndices = new ColumnIndicesContainer(resultSet);
		}

		internal class ColumnIndicesContainer
		{
			public readonly Int32 CustomerId, Value, IsMain, Comment;

			public ColumnIndicesContainer(IDataRecord resultSet)
			{
				CustomerId = resultSet.GetOrdinal("CustomerId");
				Value      = resultSet.GetOrdinal("Value");
				IsMain     = resultSet.GetOrdinal("IsMain");
				Comment    = resultSet.GetOrdinal("Comment");
			}
		}

		#endregion

		public static Email Read(IDataRecord record)
		{
			if (record == null)
			{
				throw new ArgumentNullException(nameof(record));
			}

			// CustomerId is not read into the Email, and a NULL Comment becomes null.
			return new Email(record.GetString(ColumnIndices.Value), record.GetBoolean(ColumnIndices.IsMain), record.IsDBNull(ColumnIndices.Comment) ? null : record.GetString(ColumnIndices.Comment));
		}

		public static IReadOnlyList<Email> ReadAll(SqlCeConnection connection)
		{
			if (connection == null)
			{
				throw new ArgumentNullException(nameof(connection));
			}

			using (SqlCeCommand command = connection.CreateCommand())
			{
				return ReadAll(command);
			}
		}

		public static IReadOnlyList<Email> ReadAll(SqlCeCommand command)
		{
			if (command == null)
			{
				throw new ArgumentNullException(nameof(command));
			}

			// The command is reset to read the whole table by name, with no SQL text and no
			// transaction, so any earlier settings on a reused command are replaced.
			command.Transaction = null;
			command.CommandType = CommandType.TableDirect;
			command.CommandText = TableName;

			var result = new List<Email>();
			using (var resultSet = command.ExecuteResultSet(ResultSetOptions.None))
			{
				EnsureColumnIndices(resultSet);
				while (resultSet.Read())
				{
					result.Add(Read(resultSet));
				}
			}

			return result;
		}

		public static void Insert(Email customerEmail, Guid customerId, SqlCeResultSet resultSet)
		{
			if (customerEmail == null)
			{
				throw new ArgumentNullException(nameof(customerEmail));
			}
			if (resultSet == null)
			{
				throw new ArgumentNullException(nameof(resultSet));
			}

			SqlCeUpdatableRecord record = resultSet.CreateRecord();
			record.SetGuid(ColumnIndices.CustomerId, customerId);
			record.SetString (ColumnIndices.Value,  customerEmail.Value);
			record.SetBoolean(ColumnIndices.IsMain, customerEmail.IsMain);
			if (customerEmail.Comment != null)
			{
				record.SetString(ColumnIndices.Comment, customerEmail.Comment);
			}
			else
			{
				record.SetDefault(ColumnIndices.Comment);
			}

			resultSet.InsertChecked(record);
		}

		/// <summary>
		/// Writes into the row the result set is currently on, and CustomerId keeps its stored
		/// value.
		/// </summary>
		public static void Update(Email customerEmail, SqlCeResultSet record)
		{
			if (customerEmail == null)
			{
				throw new ArgumentNullException(nameof(customerEmail));
			}
			if (record == null)
			{
				throw new ArgumentNullException(nameof(record));
			}

			record.SetString (ColumnIndices.Value,  customerEmail.Value);
			record.SetBoolean(ColumnIndices.IsMain, customerEmail.IsMain);
			if (customerEmail.Comment != null)
			{
				record.SetString(ColumnIndices.Comment, customerEmail.Comment);
			}
			else
			{
				record.SetDefault(ColumnIndices.Comment);
			}

			record.UpdateChecked();
		}

		public static void UpdateOrInsert(IReadOnlyList<Email> customerEmails, Guid customerId, SqlCeResultSet resultSet)
		{
			if (customerEmails == null)
			{
				throw new ArgumentNullException(nameof(customerEmails));
			}
			if (resultSet == null)
			{
				throw new ArgumentNullException(nameof(resultSet));
			}

			int current = 0;
			// Seek needs the result set opened on an index keyed by customer id. FirstEqual lands
			// on that customer's first row, and the loop stops at the first row with another id.
			if (resultSet.Seek(DbSeekOptions.FirstEqual, customerId))
			{
				while (resultSet.Read())
				{
					if (resultSet.GetGuid(ColumnIndices.CustomerId) != customerId)
					{
						break;
					}

					// Once the list is used up, each further stored row of this customer is
					// deleted. For example, three stored rows and two emails update rows one and
					// two and delete the third.
					if (current == customerEmails.Count)
					{
						resultSet.Delete();
						continue;
					}

					Update(customerEmails[current], resultSet);
					current++;
				}
			}

			// Emails left over after all stored rows are used are added as new rows. With one
			// stored row and three emails, two are inserted, and if no row was found, all of them
			// are.
			for (int i = current; i < customerEmails.Count; i++)
			{
				Insert(customerEmails[i], customerId, resultSet);
			}
		}
	}
}
