/*
 * A SQLite DbManager that registers the SQLite provider once per process and delegates table
 * creation and dropping to SQLiteHelper. InsertBySetParameters prepares one Insert command and
 * reuses it for each entity, changing only the parameter values, and returns each entity's Id
 * paired with the SQLite rowid of its new row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using BLToolkit.Data;
using BLToolkit.Data.DataProvider;
using Brarovo.CashServer.BLToolkit;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.BLToolkit.SQLite
{
    public sealed class SQLiteDbManager : DbManager
    {
        static SQLiteDbManager()
        {
            AddDataProvider(new SQLiteDataProvider());
        }

        public SQLiteDbManager(SQLiteConnection connection)
            : base(connection)
        {
        }

        public void CreateTable<T>(bool fullTextSearchEnabled = false)
        {
            SQLiteHelper.CreateTable<T>(fullTextSearchEnabled, Connection);
        }

        public void DropTable<T>()
        {
            SQLiteHelper.DropTable<T>(Connection);
        }

        public IReadOnlyCollection<Brarovo.Framework.Common.Pair<Guid, long>> InsertBySetParameters<T>(IReadOnlyList<T> entities)
            where T : IEntity
        {
            if (entities == null)
                throw new ArgumentNullException(nameof(entities));
            // An empty list returns at once, since entities[0] is needed to build the command.
            if (entities.Count == 0)
                return Array.Empty<Brarovo.Framework.Common.Pair<Guid, long>>();
            
            // The command is built from the first entity only; later entities reuse its parameter
            // set, so all of them must map to the same columns.
            this.SetCommand(entities[0], "Insert");

            // Pairs each member mapper with the command parameter of the provider-converted name,
            // and keeps only the members that the Insert command actually uses.
            var mappers = MappingSchema.GetObjectMapper(typeof(T))
                .Select(mapper => new { mapper, dbParameterName = DataProvider.Convert(mapper.Name, GetConvertTypeToParameter()).ToString() })
                .Where(pair => Command.Parameters.Contains(pair.dbParameterName))
                .Select(pair => new { Parameter = Parameter(pair.dbParameterName), pair.mapper })
                .ToList();

            var result = new List<Framework.Common.Pair<Guid, long>>(entities.Count);
            foreach (var entity in entities)
            {
                foreach (var mapper in mappers)
                {
                    var value = mapper.mapper.GetValue(entity);
                    // The value becomes DBNull when it is null, when it is a nullable member that
                    // the schema treats as null, or when the parameter is RowId. Substring(1)
                    // drops the parameter prefix before the name is compared.
                    var dbValue = (value == null || (mapper.mapper.MapMemberInfo.Nullable && MappingSchema.IsNull(value)) || (mapper.Parameter.ParameterName.Substring(1) == "RowId"))
                        ? DBNull.Value
                        : value;
                    DataProvider.SetParameterValue(mapper.Parameter, dbValue);
                }

                ExecuteNonQuery();
                // LastInsertRowId is read right after each ExecuteNonQuery, so it refers to this
                // entity's row on this connection.
                result.Add(new Framework.Common.Pair<Guid, long>(entity.Id, ((SQLiteConnection)Connection).LastInsertRowId));
            }

            return result;
        }
    }
}
