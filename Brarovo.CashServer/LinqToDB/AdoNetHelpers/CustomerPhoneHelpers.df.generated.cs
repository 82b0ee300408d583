/*
 * Maps rows of the Phones table to Phone objects and writes Phone values back to it through
 * ADO.NET commands. Column ordinals are looked up by name from the first reader this class opens
 * and cached in a static container, which Read then uses for every row. For that reason ReadAll,
 * or another caller of EnsureColumnIndices, must run before Read is called on its own. Insert and
 * Update reuse a caller-supplied command, so they overwrite its text and parameters. A null Number
 * or Comment is written as DBNull, and a DBNull in those columns is read back as null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using Brarovo.CashServer.Services.Data;
namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
	internal static class CustomerPhoneHelpers
	{
		public const string TableName = "Phones";
		public const string PkIndexName = "PK_Phones";

		/// <summary>
		/// Holds the ordinals resolved from the first reader seen. It is never reset, so later
		/// readers are assumed to return the columns in the same positions.
		/// </summary>
		private static ColumnIndicesContainer columnIndices = null;
		public static ColumnIndicesContainer ColumnIndices
		{
			get
			{
				// Reading before any reader has passed through EnsureColumnIndices fails here
				// instead of with a wrong ordinal.
				if (columnIndices == null)
					throw new InvalidOperationException("Column indices for CustomerPhone haven't been initialized yet.");
				return columnIndices;
			}
		}

		/// <summary>
		/// Only the first call builds the container; every later call returns at once, whatever
		/// record it is given.
		/// </summary>
		internal static void EnsureColumnIndices(IDataRecord record)
		{
			if (columnIndices != null)
				return;
			columnIndices = new ColumnIndicesContainer(record);
		}

		public static Phone Read(IDataRecord record)
		{
			if (record == null)
				throw new ArgumentNullException("record");
			// Number and Comment are nullable, so DBNull becomes null. IsMain is read with
			// GetBoolean and has no DBNull check.
			var number = record.IsDBNull(ColumnIndices.Number) ? null : record.GetString(ColumnIndices.Number);
			var comment = record.IsDBNull(ColumnIndices.Comment) ? null : record.GetString(ColumnIndices.Comment);
			return new Phone(number, record.GetBoolean(ColumnIndices.IsMain), comment);
		}

		public static IReadOnlyList<Phone> ReadAll(IDbConnection connection)
		{
			if (connection == null)
				throw new ArgumentNullException("connection");
			// The command is disposed when ReadAll returns. The list has already been filled by
			// then, because the reader is fully drained inside.
			using (var command = connection.CreateCommand())
			{
				return ReadAll(command);
			}
		}

		public static IReadOnlyList<Phone> ReadAll(IDbCommand command)
		{
			if (command == null)
				throw new ArgumentNullException("command");
			// Clearing the transaction runs the SELECT outside any transaction that the reused
			// command carried.
			command.Transaction = null;
			command.CommandText = $"SELECT * FROM [{TableName}]";
			var result = new List<Phone>();
			using (var reader = command.ExecuteReader())
			{
				EnsureColumnIndices(reader);
				while (reader.Read())
					result.Add(Read(reader));
			}
			return result;
		}

		/// <summary>
		/// The customer id is passed separately because Phone carries only number, main flag and
		/// comment. The result is whatever ExecuteNonQueryChecked reports.
		/// </summary>
		public static int Insert(Phone customerPhone, Guid customerId, IDbCommand command)
		{
			if (customerPhone == null)
				throw new ArgumentNullException("customerPhone");
			if (command == null)
				throw new ArgumentNullException("command");
			command.CommandText = $"INSERT INTO [{TableName}] " +
				"([CustomerId], [Number], [Comment], [IsMain]) VALUES " +
				"(@CustomerId, @Number, @Comment, @IsMain)";
			// The command may be reused across calls, so the parameters from the previous
			// statement are dropped first.
			command.Parameters.Clear();
			command.AddParameter("CustomerId", customerId);
			if (customerPhone.Number != null)
				command.AddParameter("Number", customerPhone.Number);
			else
				command.AddParameter("Number", DBNull.Value);
			if (customerPhone.Comment != null)
				command.AddParameter("Comment", customerPhone.Comment);
			else
				command.AddParameter("Comment", DBNull.Value);
			command.AddParameter("IsMain", customerPhone.IsMain);
			return command.ExecuteNonQueryChecked();
		}

		/// <summary>
		/// Binds Number, Comment and IsMain with the same null-to-DBNull rule as Insert. No
		/// CustomerId parameter is added.
		/// </summary>
		public static int Update(Phone customerPhone, IDbCommand command)
		{
			if (customerPhone == null)
				throw new ArgumentNullException("customerPhone");
			if (command == null)
				throw new ArgumentNullException("command");
			command.CommandText = $"UPDATE [{TableName}] SET " +
				"[Number]=@Number, [Comment]=@Comment, [IsMain]=@IsMain WHERE ";
			command.Parameters.Clear();
			if (customerPhone.Number != null)
				command.AddParameter("Number", customerPhone.Number);
			else
				command.AddParameter("Number", DBNull.Value);
			if (customerPhone.Comment != null)
				command.AddParameter("Comment", customerPhone.Comment);
			else
				command.AddParameter("Comment", DBNull.Value);
			command.AddParameter("IsMain", customerPhone.IsMain);
			return command.ExecuteNonQueryChecked();
		}

		/// <summary>
		/// Column positions for one result shape. CustomerId is resolved here, but Read does not
		/// use it.
		/// </summary>
		internal class ColumnIndicesContainer
		{
			public readonly int CustomerId;
			public readonly int Number;
			public readonly int Comment;
			public readonly int IsMain;

			public ColumnIndicesContainer(IDataRecord record)
			{
				CustomerId = record.GetOrdinal("CustomerId");
				Number = record.GetOrdinal("Number");
				Comment = record.GetOrdinal("Comment");
				IsMain = record.GetOrdinal("IsMain");
			}
		}
	}
}
