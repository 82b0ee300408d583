using System;
using System.Collections.Generic;
using System.Data;
using Brarovo.CashServer.LinqToDB.DataAccessors.FrontEntities;

namespace Brarovo.CashServer.LinqToDB.AdoNetHelpers
{
    /// <summary>
    /// Helpers for the ReservesTables link table, which pairs a reserve Id with a table Id. It uses
    /// the same static ordinal cache pattern as ReserveHelpers.
    /// </summary>
    internal static class ReservesTablesTableItemHelpers
    {
        public const string TableName = "ReservesTables";
        public const string PkIndexName = "PK_" + TableName;

        internal class ColumnIndicesContainer
        {
            public readonly int ReserveId;
            public readonly int TableId;

            public ColumnIndicesContainer(IDataRecord record)
            {
                ReserveId = record.GetOrdinal("ReserveId");
                TableId = record.GetOrdinal("TableId");
            }
        }

        /// <summary>
        /// The value is cached once per process and never reset. It is independent of the Reserves
        /// cache, because each static class has its own field.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;

        public static ColumnIndicesContainer ColumnIndices
        {
            get
            {
                // Read cannot be the first call against this table. ReadAll resolves the ordinals
                // before it reads any rows.
                if (columnIndices == null)
                {
                    throw new InvalidOperationException("Column indices for ReservesTablesTableItem haven't been initialized yet.");
                }
                return columnIndices;
            }
        }

        internal static void EnsureColumnIndices(IDataRecord record)
        {
            if (columnIndices != null)
            {
                return;
            }
            columnIndices = new ColumnIndicesContainer(record);
        }
        
        /// <summary>
        /// Создает объект <see cref="ReservesTablesTableItem"/> из записи <paramref name="record"/>.
        /// <para>Ожидаемый интерфейс таблицы БД:</para>
        /// <para>[ReserveId] uniqueidentifier</para>
        /// <para>[TableId] uniqueidentifier</para>
        /// </summary>
        /// <exception cref="ArgumentNullException">Параметр <paramref name="record"/> пустой.</exception>
        public static ReservesTablesTableItem Read(
            IDataRecord record)
        {
            if (record == null) throw new ArgumentNullException(nameof(record));

            // Both columns are read with GetGuid, so a NULL in either column throws.
            var builder = new ReservesTablesTableItem
            {
                ReserveId = record.GetGuid(ColumnIndices.ReserveId),
                TableId = record.GetGuid(ColumnIndices.TableId),
            };

            return builder;
        }

        /// <summary>
        /// Считывает все сущности из БД и отдает их списком <see cref="ReservesTablesTableItem"/>.
        /// </summary>
        public static IReadOnlyList<ReservesTablesTableItem> ReadAll(
            IDbConnection connection)
        {
            if (connection == null) throw new ArgumentNullException(nameof(connection));

            // The command is created and disposed here. The transaction is then cleared by the
            // overload that takes a command.
            using (var command = connection.CreateCommand())
            {
                return ReadAll(command);
            }
        }

        /// <summary>
        /// Считывает все сущности из БД и отдает их списком <see cref="ReservesTablesTableItem"/>.
        /// <para>ВНИМАНИЕ! Метод ставит свойство <see cref="IDbCommand.Transaction"/> в значение null и не делает никаких действий по возвращении исходного значения.</para>
        /// </summary>
        public static IReadOnlyList<ReservesTablesTableItem> ReadAll(
            IDbCommand command)
        {
            if (command == null) throw new ArgumentNullException(nameof(command));

            // The read runs outside any transaction the command held. The Transaction property is
            // not restored afterwards.
            command.Transaction = null;
            command.CommandText = $"SELECT * FROM [{TableName}]";

            var result = new List<ReservesTablesTableItem>();
            using (var reader = command.ExecuteReader())
            {
                EnsureColumnIndices(reader);
                while (reader.Read())
                {
                    var builder = Read(reader);
                    result.Add(builder);
                }
            }
            // Returns an empty list when the table has no rows. Every link row is returned, for
            // all reserves.
            return result;
        }

        /// <summary>
        /// Добавляет запись, соответствующую сущности <paramref name="reservesTablesTableItem"/>, в БД.
        /// <para>ВНИМАНИЕ! Метод очищает коллекцию <see cref="IDbCommand.Parameters"/> и не делает никаких действий по возвращении исходного значения.</para>
        /// </summary>
        /// <returns>Количество добавленных строк в БД.</returns>
        /// <exception cref="ArgumentNullException">Параметры <paramref name="reservesTablesTableItem"/> или <paramref name="command"/> равны null.</exception>
        public static int Insert(
            ReservesTablesTableItem reservesTablesTableItem,
            Guid reserveId,
            IDbCommand command)
        {
            if (reservesTablesTableItem == null) throw new ArgumentNullException(nameof(reservesTablesTableItem));
            if (command == null) throw new ArgumentNullException(nameof(command));
	
            command.CommandText = $"INSERT INTO [{TableName}] ([ReserveId], [TableId]) VALUES (@ReserveId, @TableId)";
	        command.Parameters.Clear();
            // Stores reserveId as it is given, so the caller decides which reserve the table is
            // linked to.
            command.AddParameter("ReserveId", reserveId);
            command.AddParameter("TableId", reservesTablesTableItem.TableId);

            // Returns the affected row count. A duplicate pair may violate the primary key if it
            // covers both columns.
            return command.ExecuteNonQueryChecked();
        }

        /// <summary>
        /// Обновляет запись в БД, соответствующую сущности <paramref name="reservesTablesTableItem"/>.
        /// <para>ВНИМАНИЕ! Метод очищает коллекцию <see cref="IDbCommand.Parameters"/> и не делает никаких действий по возвращении исходного значения.</para>
        /// </summary>
        /// <returns>Количество обновленных строк в БД.</returns>
        /// <exception cref="ArgumentNullException">Параметры <paramref name="reservesTablesTableItem"/> или <paramref name="command"/> равны null.</exception>
        public static int Update(
            ReservesTablesTableItem reservesTablesTableItem,
            IDbCommand command)
        {
            if (reservesTablesTableItem == null) throw new ArgumentNullException(nameof(reservesTablesTableItem));
            if (command == null) throw new ArgumentNullException(nameof(command));
	
            command.CommandText = $"UPDATE [{TableName}] SET [TableId]=@TableId WHERE [ReserveId]=@ReserveId AND [TableId]=@TableId";
	        command.Parameters.Clear();
            command.AddParameter("TableId", reservesTablesTableItem.TableId);
            command.AddParameter("ReserveId", reservesTablesTableItem.ReserveId);

            return command.ExecuteNonQueryChecked();
        }
    }
}
