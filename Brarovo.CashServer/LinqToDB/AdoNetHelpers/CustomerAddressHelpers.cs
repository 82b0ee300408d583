/*
 * Maps rows of the Addresses table to Address objects and writes Address values back through
 * ADO.NET commands. Column ordinals are looked up by name from the first reader that reaches
 * EnsureColumnIndices and kept in a static cache. Read uses those cached ordinals, so it must only
 * run after that call. ReadAll runs a SELECT over the whole table, fills the cache and reads each
 * row. Insert and Update overwrite the supplied command's text and parameters, turn null strings
 * and a null Region into DBNull, and return what ExecuteNonQueryChecked reports.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common.Extensions;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

// ReSharper disable All

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
	internal static class CustomerAddressHelpers
	{
		public const string TableName = "Addresses";
		public const string PkIndexName = "PK_Addresses";

		/// <summary>
		/// Holds the ordinal of each Addresses column, looked up once by name so that per-row reads
		/// can use plain integer positions.
		/// </summary>
		internal class ColumnIndicesContainer
		{
			public readonly int CustomerId;
			public readonly int Line1;
			public readonly int Line2;
			public readonly int House;
			public readonly int Building;
			public readonly int Flat;
			public readonly int Entrance;
			public readonly int Floor;
			public readonly int Doorphone;
			public readonly int Index;
			public readonly int ExternalCartographyId;
			public readonly int AdditionalInfo;
			public readonly int StreetId;
			public readonly int Region;
			public readonly int IsMain;

			public ColumnIndicesContainer(IDataRecord record)
			{
				CustomerId = record.GetOrdinal("CustomerId");
				Line1 = record.GetOrdinal("Line1");
				Line2 = record.GetOrdinal("Line2");
				House = record.GetOrdinal("House");
				Building = record.GetOrdinal("Building");
				Flat = record.GetOrdinal("Flat");
				Entrance = record.GetOrdinal("Entrance");
				Floor = record.GetOrdinal("Floor");
				Doorphone = record.GetOrdinal("Doorphone");
				Index = record.GetOrdinal("Index");
				ExternalCartographyId = record.GetOrdinal("ExternalCartographyId");
				AdditionalInfo = record.GetOrdinal("AdditionalInfo");
				StreetId = record.GetOrdinal("StreetId");
				// The Region ordinal comes from the RegionId column, which stores only the
				// region's Guid; Read turns that Guid back into an IRegion.
				Region = record.GetOrdinal("RegionId");
				IsMain = record.GetOrdinal("IsMain");
			}
		}

		/// <summary>
		/// Cache shared by every caller of this class. Once set it is never replaced, so every
		/// later reader reuses the first reader's ordinals and must expose the same column layout.
		/// </summary>
		private static ColumnIndicesContainer columnIndices;

		/// <summary>
		/// Guards against reading rows before EnsureColumnIndices has run, throwing
		/// InvalidOperationException instead of handing out a null container.
		/// </summary>
		public static ColumnIndicesContainer ColumnIndices
		{
			get
			{
				if (columnIndices == null)
				{
					throw new InvalidOperationException("Column indices for CustomerAddress haven't been initialized yet.");
				}
				return columnIndices;
			}
		}

		/// <summary>
		/// Builds the cache only on the first call. Later calls return at once, even when their
		/// record has a different column order.
		/// </summary>
		internal static void EnsureColumnIndices(IDataRecord record)
		{
			if (columnIndices != null)
				return;
			columnIndices = new ColumnIndicesContainer(record);
		}

		/// <summary>
		/// Turns the reader's current row into an Address. Each nullable string column becomes null
		/// on DBNull. StreetId and IsMain are read with no DBNull check, so a NULL in either makes
		/// the getter fail. A non-null RegionId Guid is resolved to an IRegion through the mapping
		/// schema, using the deserialization context.
		/// </summary>
		public static Address Read(IDataRecord record, IDeserializationContext deserializationContext)
		{
			if (record == null)
			{
				throw new ArgumentNullException("record");
			}
			if (deserializationContext == null)
			{
				throw new ArgumentNullException("deserializationContext");
			}
			return new Address(record.IsDBNull(ColumnIndices.Line1) ? null : record.GetString(ColumnIndices.Line1), record.IsDBNull(ColumnIndices.Line2) ? null : record.GetString(ColumnIndices.Line2), record.IsDBNull(ColumnIndices.House) ? null : record.GetString(ColumnIndices.House), record.IsDBNull(ColumnIndices.Building) ? null : record.GetString(ColumnIndices.Building), record.IsDBNull(ColumnIndices.Flat) ? null : record.GetString(ColumnIndices.Flat), record.IsDBNull(ColumnIndices.Entrance) ? null : record.GetString(ColumnIndices.Entrance), record.IsDBNull(ColumnIndices.Floor) ? null : record.GetString(ColumnIndices.Floor), record.IsDBNull(ColumnIndices.Doorphone) ? null : record.GetString(ColumnIndices.Doorphone), record.IsDBNull(ColumnIndices.Index) ? null : record.GetString(ColumnIndices.Index), record.IsDBNull(ColumnIndices.ExternalCartographyId) ? null : record.GetString(ColumnIndices.ExternalCartographyId), record.IsDBNull(ColumnIndices.AdditionalInfo) ? null : record.GetString(ColumnIndices.AdditionalInfo), record.GetGuid(ColumnIndices.StreetId), record.IsDBNull(ColumnIndices.Region) ? null : CashServerMappingSchema.Instance.ConvertChangeType<IRegion>(record.GetGuid(ColumnIndices.Region), deserializationContext), record.GetBoolean(ColumnIndices.IsMain));
		}
		
		/// <summary>
		/// Creates a command on the given connection, delegates to the command overload and then
		/// disposes the command. The list is fully built before that disposal.
		/// </summary>
		public static IReadOnlyList<Address> ReadAll(IDbConnection connection, IDeserializationContext deserializationContext)
		{
			if (connection == null)
			{
				throw new ArgumentNullException("connection");
			}
			if (deserializationContext == null)
			{
				throw new ArgumentNullException("deserializationContext");
			}
			using (var command = connection.CreateCommand())
			{
				return ReadAll(command, deserializationContext);
			}
		}
		
		public static IReadOnlyList<Address> ReadAll(IDbCommand command, IDeserializationContext deserializationContext)
		{
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}
			if (deserializationContext == null)
			{
				throw new ArgumentNullException("deserializationContext");
			}
			// Drops any transaction left on a reused command, so the SELECT runs without one.
			command.Transaction = null;
			command.CommandText = "SELECT * FROM [Addresses]";
			
			var addresses = new List<Address>();
			using (var reader = command.ExecuteReader())
			{
				// Fills the ordinal cache from this reader before Read touches ColumnIndices. The
				// call happens even for an empty table, in which case an empty list is returned.
				EnsureColumnIndices(reader);
				while (reader.Read())
				{
					addresses.Add(Read(reader, deserializationContext));
				}
			}
			return addresses;
		}
		
		/// <summary>
		/// Writes one row for the address under the given customer. The customer key comes from the
		/// customerId argument, not from the Address object.
		/// </summary>
		public static int Insert(Address customerAddress, Guid customerId, IDbCommand command)
		{
			if (customerAddress == null)
				throw new ArgumentNullException("customerAddress");
			if (command == null)
				throw new ArgumentNullException("command");
			
			command.CommandText = "INSERT INTO [Addresses] ([CustomerId], [Line1], [Line2], [House], [Building], [Flat], [Entrance], [Floor], [Doorphone], [Index], [ExternalCartographyId], [AdditionalInfo], [StreetId], [RegionId], [IsMain]) VALUES (@CustomerId, @Line1, @Line2, @House, @Building, @Flat, @Entrance, @Floor, @Doorphone, @Index, @ExternalCartographyId, @AdditionalInfo, @StreetId, @RegionId, @IsMain)";
			// Removes parameters from any earlier use of the command, so only the fifteen added
			// below are sent.
			command.Parameters.Clear();
			command.AddParameter("CustomerId", customerId);
			// Null strings become DBNull.Value so the column is stored as NULL. For example, an
			// address with Line2 null writes NULL into [Line2], and Read maps that back to null.
			command.AddParameter("Line1", customerAddress.Line1 == null ? DBNull.Value : customerAddress.Line1);
			command.AddParameter("Line2", customerAddress.Line2 == null ? DBNull.Value : customerAddress.Line2);
			command.AddParameter("House", customerAddress.House == null ? DBNull.Value : customerAddress.House);
			command.AddParameter("Building", customerAddress.Building == null ? DBNull.Value : customerAddress.Building);
			command.AddParameter("Flat", customerAddress.Flat == null ? DBNull.Value : customerAddress.Flat);
			command.AddParameter("Entrance", customerAddress.Entrance == null ? DBNull.Value : customerAddress.Entrance);
			command.AddParameter("Floor", customerAddress.Floor == null ? DBNull.Value : customerAddress.Floor);
			command.AddParameter("Doorphone", customerAddress.Doorphone == null ? DBNull.Value : customerAddress.Doorphone);
			command.AddParameter("Index", customerAddress.Index == null ? DBNull.Value : customerAddress.Index);
			command.AddParameter("ExternalCartographyId", customerAddress.ExternalCartographyId == null ? DBNull.Value : customerAddress.ExternalCartographyId);
			command.AddParameter("AdditionalInfo", customerAddress.AdditionalInfo == null ? DBNull.Value : customerAddress.AdditionalInfo);
			// StreetId is passed as is, with no null mapping, which matches Read requiring a
			// non-null StreetId.
			command.AddParameter("StreetId", customerAddress.StreetId);
			// Only the region's Id is stored. A null Region writes NULL, which Read turns back
			// into a null region.
			command.AddParameter("RegionId", customerAddress.Region == null ? DBNull.Value : customerAddress.Region.Id);
			command.AddParameter("IsMain", customerAddress.IsMain);
			
			// The result is whatever ExecuteNonQueryChecked returns for the INSERT.
			return command.ExecuteNonQueryChecked();
		}

		/// <summary>
		/// Rewrites every data column of an address from the given object. CustomerId is neither a
		/// parameter nor part of the SET list, so it is left as it is.
		/// </summary>
		public static int Update(Address customerAddress, IDbCommand command)
		{
			if (customerAddress == null)
				throw new ArgumentNullException("customerAddress");
			if (command == null)
				throw new ArgumentNullException("command");
			
			command.CommandText = "UPDATE [Addresses] SET [Line1]=@Line1, [Line2]=@Line2, [House]=@House, [Building]=@Building, [Flat]=@Flat, [Entrance]=@Entrance, [Floor]=@Floor, [Doorphone]=@Doorphone, [Index]=@Index, [ExternalCartographyId]=@ExternalCartographyId, [AdditionalInfo]=@AdditionalInfo, [StreetId]=@StreetId, [RegionId]=@RegionId, [IsMain]=@IsMain WHERE ";
			// Clears earlier parameters, then adds the same fourteen data parameters as Insert
			// with the same null-to-DBNull mapping, minus CustomerId.
			command.Parameters.Clear();
			command.AddParameter("Line1", customerAddress.Line1 == null ? DBNull.Value : customerAddress.Line1);
			command.AddParameter("Line2", customerAddress.Line2 == null ? DBNull.Value : customerAddress.Line2);
			command.AddParameter("House", customerAddress.House == null ? DBNull.Value : customerAddress.House);
			command.AddParameter("Building", customerAddress.Building == null ? DBNull.Value : customerAddress.Building);
			command.AddParameter("Flat", customerAddress.Flat == null ? DBNull.Value : customerAddress.Flat);
			command.AddParameter("Entrance", customerAddress.Entrance == null ? DBNull.Value : customerAddress.Entrance);
			command.AddParameter("Floor", customerAddress.Floor == null ? DBNull.Value : customerAddress.Floor);
			command.AddParameter("Doorphone", customerAddress.Doorphone == null ? DBNull.Value : customerAddress.Doorphone);
			command.AddParameter("Index", customerAddress.Index == null ? DBNull.Value : customerAddress.Index);
			command.AddParameter("ExternalCartographyId", customerAddress.ExternalCartographyId == null ? DBNull.Value : customerAddress.ExternalCartographyId);
			command.AddParameter("AdditionalInfo", customerAddress.AdditionalInfo == null ? DBNull.Value : customerAddress.AdditionalInfo);
			command.AddParameter("StreetId", customerAddress.StreetId);
			command.AddParameter("RegionId", customerAddress.Region == null ? DBNull.Value : customerAddress.Region.Id);
			command.AddParameter("IsMain", customerAddress.IsMain);
			
			// The result is whatever ExecuteNonQueryChecked returns for the UPDATE.
			return command.ExecuteNonQueryChecked();
		}
	}
}
