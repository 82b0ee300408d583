/*
 * Maps ProductGroup entities to and from the ProductGroups table of a SQL Server Compact database.
 * It opens TableDirect result sets on the table instead of running SQL text. Column ordinals are
 * read once from the first result set opened and kept in a static container, and every read and
 * write addresses columns through them, so EnsureColumnIndices must run before ColumnIndices is
 * used. Reads build entities through an IDeserializationContext, which also turns the stored
 * parent id into an IProductGroup reference. Writes seek each entity by primary key in one
 * updatable result set, update or insert it, then delete rows by the given ids.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using JetBrains.Annotations;

namespace Brarovo.CashServer.BLToolkit.ResultSetHelpers
{
    /// <summary>
    /// Helper-класс для чтения/записи сущности {<see cref="ProductGroup"/>} из/в таблицу БД через result set.
    /// </summary>
    internal static class ProductGroupHelpers
    {
        /// <summary>
        /// With CommandType.TableDirect this string is the command text, so it names the table to
        /// open directly rather than a query.
        /// </summary>
        public const string TableName = "ProductGroups";

        /// <summary>
        /// Seek on the result sets below only works because their command's IndexName is set to
        /// this primary key index, which orders rows by Id.
        /// </summary>
        public const string PkIndexName = "PK_ProductGroups";

        /// <summary>
        /// Shared by every method of the class; null until the first EnsureColumnIndices call, and
        /// never replaced afterwards, so all later result sets reuse the ordinals of the first one.
        /// </summary>
        private static ColumnIndicesContainer columnIndices;

        [NotNull]
        public static ColumnIndicesContainer ColumnIndices
        {
            get
            {
                // No result set is available here to compute ordinals from, so a read or write
                // that skips EnsureColumnIndices fails here instead of using wrong columns.
                if (columnIndices == null)
                {
                    throw new InvalidOperationException("Column indices for ProductGroup haven't been initialized yet.");
                }

                return columnIndices;
            }
        }

        /// <summary>
        /// Гарантирует, что {<see cref="ColumnIndices"/>} установлено.
        /// Этот метод идемпотентен.
        /// </summary>
        /// <param name="resultSet">Result set, из которого читаются индексы. Должен быть подключен к требуемой таблице.</param>
        internal static void EnsureColumnIndices([NotNull] IDataRecord resultSet)
        {
            // Makes repeated calls cheap: only the first call that reaches this point builds the
            // container.
            if (columnIndices != null)
            {
                return;
            }
        
            columnIndices = new ColumnIndicesContainer(resultSet);
        }

        #region Reading
        
        [NotNull]
        public static ProductGroup Read([NotNull] IDataRecord record, [NotNull] IDeserializationContext deserializationContext)
        {
            if (record == null) throw new ArgumentNullException(nameof(record));
            if (deserializationContext == null) throw new ArgumentNullException(nameof(deserializationContext));
            
            // The Id is read before any other column so the context can create the root entity for
            // that id.
            var id = record.GetGuid(ColumnIndices.Id);
            var result = deserializationContext.CreateRootEntity<ProductGroup>(id, typeof(ProductGroup));
            // The Id is assigned explicitly as well, so the entity carries it whatever
            // CreateRootEntity did with the id.
            result.Id = record.GetGuid(ColumnIndices.Id);
            result.Revision = record.GetInt32(ColumnIndices.Revision);
            result.Deleted = record.GetBoolean(ColumnIndices.Deleted);
            // Nullable text columns come back as null when the column holds DBNull; calling
            // GetString on DBNull would throw.
            result.NameValue = record.IsDBNull(ColumnIndices.NameValue) ? null : record.GetString(ColumnIndices.NameValue);
            result.NameResourceId = record.IsDBNull(ColumnIndices.NameResourceId) ? null : record.GetString(ColumnIndices.NameResourceId);
            // Only the ParentId guid is stored; the mapping schema converts it with the same
            // deserialization context into an IProductGroup reference, so the parent row is not
            // read here.
            result.Parent = record.IsDBNull(ColumnIndices.Parent) ? null : CashServerMappingSchema.Instance.ConvertChangeType<IProductGroup>(record.GetGuid(ColumnIndices.Parent), deserializationContext);
            // The raw column value is passed through the mapping schema to get a RgbColor?; the
            // DBNull check comes first so an empty column yields null without calling the
            // converter.
            result.Color = record.IsDBNull(ColumnIndices.Color) ? null : ((RgbColor?) CashServerMappingSchema.Instance.ConvertChangeType(record.GetValue(ColumnIndices.Color), typeof (RgbColor?)));
            result.FontColor = record.IsDBNull(ColumnIndices.FontColor) ? null : ((RgbColor?)CashServerMappingSchema.Instance.ConvertChangeType(record.GetValue(ColumnIndices.FontColor), typeof(RgbColor?)));
            // Position, Num and FastCode are read with plain typed getters and no DBNull check, so
            // a NULL in any of them makes the read throw.
            result.Position = record.GetInt32(ColumnIndices.Position);
            result.Num = record.GetString(ColumnIndices.Num);
            result.ImageId = record.IsDBNull(ColumnIndices.ImageId) ? (Guid?)null : record.GetGuid(ColumnIndices.ImageId);
            result.IsVisibleInCurrentDepartment = record.IsDBNull(ColumnIndices.IsVisibleInCurrentDepartment) ? null : (bool?) record.GetBoolean(ColumnIndices.IsVisibleInCurrentDepartment);
            result.FastCode = record.GetString(ColumnIndices.FastCode);
            // The context is told about the fully filled entity first, then the entity runs its
            // own post-processing.
            deserializationContext.OnDeserialized(result);
            result.AfterDeserialization();
            return result;
        }

        [NotNull]
        public static IReadOnlyList<ProductGroup> ReadAll([NotNull] SqlCeConnection connection, [NotNull] IDeserializationContext deserializationContext)
        {
            if (connection == null) throw new ArgumentNullException(nameof(connection));
            if (deserializationContext == null) throw new ArgumentNullException(nameof(deserializationContext));
            
            // The command is disposed after ReadAll returns, which is safe because the overload
            // below fills a complete list before returning.
            using (var command = connection.CreateCommand())
            {
                return ReadAll(command, deserializationContext);
            }
        }

        [NotNull]
        public static IReadOnlyList<ProductGroup> ReadAll([NotNull] SqlCeCommand command, [NotNull] IDeserializationContext deserializationContext)
        {
            if (command == null) throw new ArgumentNullException(nameof(command));
            if (deserializationContext == null) throw new ArgumentNullException(nameof(deserializationContext));
            
            // The command is detached from any transaction before it is reused for a plain read.
            command.Transaction = null;
            // The whole table is opened with no filter, so every row is returned, including rows
            // whose Deleted flag is set.
            command.CommandType = CommandType.TableDirect;
            command.CommandText = TableName;

            var result = new List<ProductGroup>();
            // ResultSetOptions.None gives a result set that is neither updatable nor scrollable,
            // which is enough for one forward pass.
            using (var resultSet = command.ExecuteResultSet(ResultSetOptions.None))
            {
                // If this is the first result set opened by the class, its ordinals become the
                // cached ones.
                EnsureColumnIndices(resultSet);
                while (resultSet.Read())
                {
                    result.Add(Read(resultSet, deserializationContext));
                }
            }

            return result;
        }

        [CanBeNull]
        public static ProductGroup ReadOrDefault([NotNull] SqlCeConnection connection, Guid id, [NotNull] IDeserializationContext deserializationContext)
        {
            if (connection == null) throw new ArgumentNullException(nameof(connection));
            if (deserializationContext == null) throw new ArgumentNullException(nameof(deserializationContext));
            
            using (var command = new SqlCeCommand(TableName, connection)
                                 {
                                     CommandType = CommandType.TableDirect,
                                     IndexName = PkIndexName,
                                     Transaction = null
                                 })
            using (var resultSet = command.ExecuteResultSet(ResultSetOptions.None))
            {
                EnsureColumnIndices(resultSet);
                // Seek only positions the cursor on the first row whose key equals id; Read must
                // follow before column values can be fetched.
                if (resultSet.Seek(DbSeekOptions.FirstEqual, id) == false)
                {
                    // A missing id returns null rather than throwing, which is why the result is
                    // marked CanBeNull.
                    return null;
                }

                resultSet.Read();
                return Read(resultSet, deserializationContext);
            }
        }
        
        #endregion

        #region Writing

        /// <summary>
        /// The result set must be updatable and ColumnIndices already set; UpdateOrInsertAndDelete
        /// meets both before calling this.
        /// </summary>
        public static void Insert([NotNull]ProductGroup productGroup, [NotNull] SqlCeResultSet resultSet)
        {
            if (productGroup == null) throw new ArgumentNullException(nameof(productGroup));
            if (resultSet == null) throw new ArgumentNullException(nameof(resultSet));

            // The record is a detached buffer with the table's columns; nothing reaches the table
            // until InsertChecked.
            var record = resultSet.CreateRecord();
            record.SetGuid(ColumnIndices.Id, productGroup.Id);
            record.SetInt32(ColumnIndices.Revision, productGroup.Revision);
            record.SetBoolean(ColumnIndices.Deleted, productGroup.Deleted);
            // A null reference or nullable property writes the column default via SetDefault
            // rather than an explicit DBNull.
            if (productGroup.NameValue != null)
                record.SetString(ColumnIndices.NameValue, productGroup.NameValue);
            else
                record.SetDefault(ColumnIndices.NameValue);
            if (productGroup.NameResourceId != null)
                record.SetString(ColumnIndices.NameResourceId, productGroup.NameResourceId);
            else
                record.SetDefault(ColumnIndices.NameResourceId);
            // Only the parent's Id goes into the ParentId column; the parent entity itself is not
            // written.
            if (productGroup.Parent != null)
                record.SetGuid(ColumnIndices.Parent, productGroup.Parent.Id);
            else
                record.SetDefault(ColumnIndices.Parent);
            // Colors have no null branch: whatever the mapping schema returns for a null color is
            // written as is.
            record.SetValue(ColumnIndices.Color, CashServerMappingSchema.Instance.ConvertParameterValue(productGroup.Color, typeof(RgbColor?)));
            record.SetValue(ColumnIndices.FontColor, CashServerMappingSchema.Instance.ConvertParameterValue(productGroup.FontColor, typeof(RgbColor?)));
            record.SetInt32(ColumnIndices.Position, productGroup.Position);
            // Num and FastCode are written without a null check, matching the reads that expect
            // them never to be NULL.
            record.SetString(ColumnIndices.Num, productGroup.Num);
            if (productGroup.ImageId.HasValue)
                record.SetGuid(ColumnIndices.ImageId, productGroup.ImageId.Value);
            else
                record.SetDefault(ColumnIndices.ImageId);
            if (productGroup.IsVisibleInCurrentDepartment.HasValue)
                record.SetBoolean(ColumnIndices.IsVisibleInCurrentDepartment, productGroup.IsVisibleInCurrentDepartment.Value);
            else
                record.SetDefault(ColumnIndices.IsVisibleInCurrentDepartment);
            record.SetString(ColumnIndices.FastCode, productGroup.FastCode);
            resultSet.InsertChecked(record);
        }

        /// <summary>
        /// The result set must already be positioned by a successful Seek on this entity's Id. Id
        /// is never written, so the row keeps its key.
        /// </summary>
        public static void Update([NotNull]ProductGroup productGroup, [NotNull] SqlCeResultSet record)
        {
            if (productGroup == null) throw new ArgumentNullException(nameof(productGroup));
            if (record == null) throw new ArgumentNullException(nameof(record));

            // Moves onto the row found by Seek so the setters below change that row.
            record.Read();
            record.SetInt32(ColumnIndices.Revision, productGroup.Revision);
            record.SetBoolean(ColumnIndices.Deleted, productGroup.Deleted);
            if (productGroup.NameValue != null)
                record.SetString(ColumnIndices.NameValue, productGroup.NameValue);
            else
                record.SetDefault(ColumnIndices.NameValue);
            if (productGroup.NameResourceId != null)
                record.SetString(ColumnIndices.NameResourceId, productGroup.NameResourceId);
            else
                record.SetDefault(ColumnIndices.NameResourceId);
            if (productGroup.Parent != null)
                record.SetGuid(ColumnIndices.Parent, productGroup.Parent.Id);
            else
                record.SetDefault(ColumnIndices.Parent);
            record.SetValue(ColumnIndices.Color, CashServerMappingSchema.Instance.ConvertParameterValue(productGroup.Color, typeof(RgbColor?)));
            record.SetValue(ColumnIndices.FontColor, CashServerMappingSchema.Instance.ConvertParameterValue(productGroup.FontColor, typeof(RgbColor?)));
            record.SetInt32(ColumnIndices.Position, productGroup.Position);
            record.SetString(ColumnIndices.Num, productGroup.Num);
            if (productGroup.ImageId.HasValue)
                record.SetGuid(ColumnIndices.ImageId, productGroup.ImageId.Value);
            else
                record.SetDefault(ColumnIndices.ImageId);
            if (productGroup.IsVisibleInCurrentDepartment.HasValue)
                record.SetBoolean(ColumnIndices.IsVisibleInCurrentDepartment, productGroup.IsVisibleInCurrentDepartment.Value);
            else
                record.SetDefault(ColumnIndices.IsVisibleInCurrentDepartment);
            record.SetString(ColumnIndices.FastCode, productGroup.FastCode);
            // Applies the changed values to the current row; no revision check is made before
            // overwriting.
            record.UpdateChecked();
        }

        /// <summary>
        /// Обновляет или добавляет сущность {<see cref="ProductGroup"/>} в БД.
        /// Изменения сущности предварительно не проверяются (например, не проверяется корректности ревизии).
        /// </summary>
        /// <param name="productGroup">Сущность для обновления.</param>
        /// <param name="transaction">Транзакция, в рамках которой выполняется операция.</param>
        public static void UpdateOrInsert([NotNull] ProductGroup productGroup, [NotNull] SqlCeTransaction transaction)
        {
            if (productGroup == null) throw new ArgumentNullException(nameof(productGroup));

            // A single entity is wrapped in a one-element array; the transaction is null-checked
            // further down.
            UpdateOrInsert(new[] { productGroup }, transaction);
        }
        
        /// <summary>
        /// Обновляет или добавляет коллекцию сущностей {<see cref="ProductGroup"/>} в БД.
        /// Изменения сущностей предварительно не проверяются (например, не проверяются корректности ревизий).
        /// </summary>
        /// <param name="productGroups">Список сущностей для обновления.</param>
        /// <param name="transaction">Транзакция, в рамках которой выполняется операция.</param>
        public static void UpdateOrInsert([NotNull, ItemNotNull] IReadOnlyCollection<ProductGroup> productGroups, [NotNull] SqlCeTransaction transaction)
        {
            // Passing an empty id list makes the combined method do upserts only.
            UpdateOrInsertAndDelete(productGroups, Array.Empty<Guid>(), transaction);
        }
        
        /// <summary>
        /// Обновляет или добавляет коллекцию сущностей {<see cref="ProductGroup"/>} в БД и удаляет записи по заданному списку идентификаторов.
        /// Изменения сущностей предварительно не проверяются (например, не проверяются корректности ревизий).
        /// </summary>
        /// <param name="productGroups">Список сущностей для обновления.</param>
        /// <param name="idsToDelete">Список идентификаторов для удаления.</param>
        /// <param name="transaction">Транзакция, в рамках которой выполняется операция.</param>
        /// <param name="onUpdate">Предикат, который будет выполнен после обновления сущности.</param>
        public static void UpdateOrInsertAndDelete([NotNull, ItemNotNull] IReadOnlyCollection<ProductGroup> productGroups, 
            [NotNull] IReadOnlyCollection<Guid> idsToDelete, [NotNull] SqlCeTransaction transaction, Action<ProductGroup> onUpdate = null)
        {
            if (productGroups == null) throw new ArgumentNullException(nameof(productGroups));
            if (idsToDelete == null) throw new ArgumentNullException(nameof(idsToDelete));
            if (transaction == null) throw new ArgumentNullException(nameof(transaction));

            // The command runs on the transaction's own connection inside that transaction, so the
            // cast assumes a SQL Server Compact connection.
            using (var command = new SqlCeCommand(TableName, (SqlCeConnection) transaction.Connection, transaction)
                                 {
                                     CommandType = CommandType.TableDirect,
                                     IndexName = PkIndexName
                                 })
            using (var resultSet = command.ExecuteResultSet(ResultSetOptions.Updatable))
            {
                // Ordinals must be available before Update or Insert touch any column.
                EnsureColumnIndices(resultSet);

                // Each entity is looked up by Id: found rows are updated and reported to onUpdate,
                // missing ones are inserted without a callback. With one existing and one new
                // entity, onUpdate runs once.
                foreach (var productGroup in productGroups)
                {
                    if (resultSet.Seek(DbSeekOptions.FirstEqual, productGroup.Id))
                    {
                        Update(productGroup, resultSet);
                        onUpdate?.Invoke(productGroup);
                    }
                    else
                    {
                        Insert(productGroup, resultSet);
                    }
                }
                
                // Deletes run after all upserts, so an id that is in both lists ends up deleted;
                // ids that are not found are skipped silently.
                foreach (var id in idsToDelete)
                {
                    if (resultSet.Seek(DbSeekOptions.FirstEqual, id))
                    {
                        // Read moves from the Seek position onto the matching row so Delete
                        // removes that row.
                        resultSet.Read();
                        resultSet.Delete();
                    }
                }
            }
        }
        #endregion

        #region ColumnIndices [inner class]

        /// <summary>
        /// Номера колонок в которых записаны свойства сущности.
        /// </summary>
        internal class ColumnIndicesContainer
        {
            /// <summary>
            /// Each field holds the zero-based ordinal of one column, set once in the constructor
            /// and read-only afterwards.
            /// </summary>
            public readonly int Id;
            public readonly int Revision;
            public readonly int Deleted;
            public readonly int NameValue;
            public readonly int NameResourceId;
            public readonly int Parent;
            public readonly int Color;
            public readonly int FontColor;
            public readonly int Position;
            public readonly int Num;
            public readonly int ImageId;
            public readonly int IsVisibleInCurrentDepartment;
            public readonly int FastCode;
            
            /// <summary>
            /// Each GetOrdinal call looks up a column by name; if a name is missing from the result
            /// set, construction throws and the cache stays null.
            /// </summary>
            public ColumnIndicesContainer(IDataRecord resultSet)
            {
                Id = resultSet.GetOrdinal("Id");
                Revision = resultSet.GetOrdinal("Revision");
                Deleted = resultSet.GetOrdinal("Deleted");
                NameValue = resultSet.GetOrdinal("NameValue");
                NameResourceId = resultSet.GetOrdinal("NameResourceId");
                // The Parent property is stored in the column named ParentId, so this is the one
                // entry whose column name differs from the field name.
                Parent = resultSet.GetOrdinal("ParentId");
                Color = resultSet.GetOrdinal("Color");
                FontColor = resultSet.GetOrdinal("FontColor");
                Position = resultSet.GetOrdinal("Position");
                Num = resultSet.GetOrdinal("Num");
                ImageId = resultSet.GetOrdinal("ImageId");
                IsVisibleInCurrentDepartment = resultSet.GetOrdinal("IsVisibleInCurrentDepartment");
                FastCode = resultSet.GetOrdinal("FastCode");
            }
        }

        #endregion
    }
}
