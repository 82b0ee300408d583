/*
 * Maps rows of the Phones table to Phone objects and writes Phone values back through plain
 * ADO.NET commands. Column positions are looked up once, from the first reader passed to
 * EnsureColumnIndices, and kept in a static field. Read depends on that cache, so a reader must go
 * through EnsureColumnIndices before Read is called on it. ReadAll fills the cache and then reads
 * every row, while Insert and Update set fresh text and parameters on the command they are given
 * and run it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers {
	internal static class CustomerPhoneHelpers {
		#region Static members

		internal const string TableName = "Phones";
		internal const string PkIndexName = "PK_Phones";

		/// <summary>
		/// Set by the first reader that reaches EnsureColumnIndices and never reset, so every later
		/// reader must expose the same columns at the same ordinals.
		/// </summary>
		private static ColumnIndicesContainer columnIndices;

		private static ColumnIndicesContainer ColumnIndices {
			// Calling Read before any EnsureColumnIndices fails here with a named error instead of
			// a NullReferenceException.
			get { return columnIndices ?? throw new InvalidOperationException("Column indices for CustomerPhone haven't been initialized yet."); }
		}

		#endregion

		internal static void EnsureColumnIndices(IDataRecord record) {
			if (columnIndices == null) columnIndices = new ColumnIndicesContainer(record);
		}

		internal static Phone Read(IDataRecord record)
		{
			if (record == null) throw new ArgumentNullException("record");
			// A NULL Number or Comment becomes null, but IsMain is read without a NULL check, so a
			// NULL there makes GetBoolean throw.
			return new Phone(record.IsDBNull(ColumnIndices.Number) ? null : record.GetString(ColumnIndices.Number), record.GetBoolean(ColumnIndices.IsMain), record.IsDBNull(ColumnIndices.Comment) ? null : record.GetString(ColumnIndices.Comment));
		}

		internal static IReadOnlyList<Phone> ReadAll(IDbConnection connection)
		{
			if (connection == null) throw new ArgumentNullException("connection");
			using (var command = connection.CreateCommand())
			{
				return ReadAll(command);
			}
		}

		internal static IReadOnlyList<Phone> ReadAll(IDbCommand command)
		{
			if (command == null) throw new ArgumentNullException("command");
			command.Transaction = null;
			command.CommandText = "SELECT * FROM [" + TableName + "]";
			var result = new List<Phone>();
			using (var record = command.ExecuteReader())
			{
				EnsureColumnIndices(record);
				while (record.Read())
				{
					result.Add(Read(record));
				}
				return result;
			}
		}

		internal static int Insert(Phone customerPhone, Guid customerId, IDbCommand command)
		{
			if (customerPhone == null) throw new ArgumentNullException("customerPhone");
			if (command == null) throw new ArgumentNullException("command");
			command.CommandText =
				"INSERT INTO [" + TableName + "] " +
				"([CustomerId], [Number], [Comment], [IsMain]) " +
				"VALUES " +
				"(@CustomerId, @Number, @Comment, @IsMain)";
			// The same command may be reused across calls, so old parameters are cleared before
			// the new set is added.
			command.Parameters.Clear();
			command.AddParameter("CustomerId", customerId);
			// A null string is sent as DBNull.Value, the form ADO.NET uses for SQL NULL.
			command.AddParameter("Number", (object)customerPhone.Number ?? DBNull.Value);
			command.AddParameter("Comment", (object)customerPhone.Comment ?? DBNull.Value);
			command.AddParameter("IsMain", customerPhone.IsMain);
			return command.ExecuteNonQueryChecked();
		}

		internal static int Update(Phone customerPhone, IDbCommand command)
		{
			if (customerPhone == null) throw new ArgumentNullException("customerPhone");
			if (command == null) throw new ArgumentNullException("command");
			command.CommandText =
				"UPDATE [" + TableName + "] SET " +
				"[Number]=@Number, " +
				"[Comment]=@Comment, " +
				"[IsMain]=@IsMain WHERE " ;
			command.Parameters.Clear();
			command.AddParameter("Number", (object)customerPhone.Number ?? DBNull.Value);
			command.AddParameter("Comment", (object)customerPhone.Comment ?? DBNull.Value);
			command.AddParameter("IsMain", customerPhone.IsMain);
			return command.ExecuteNonQueryChecked();
		}

		internal sealed class ColumnIndicesContainer
		{
			/// <summary>
			/// GetOrdinal throws if a column is missing, so the reader must include all four
			/// columns, even CustomerId, which Read never uses.
			/// </summary>
			public ColumnIndicesContainer(IDataRecord record)
			{
				CustomerId = record.GetOrdinal("CustomerId");
				Number = record.GetOrdinal("Number");
				Comment = record.GetOrdinal("Comment");
				IsMain = record.GetOrdinal("IsMain");
			}

			internal readonly int CustomerId;

			internal readonly int Number;

			internal readonly int Comment;

			internal readonly int IsMain;
		}
	}
}
