// Stand-in for BLToolkit.Data.DbManager: one command at a time on a connection (and transaction),
// with parameters filled from mapped objects, generated inserts and deletes, and table reads.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BLToolkit.Data.DataProvider;
using BLToolkit.Data.Linq;
using BLToolkit.DataAccess;
using BLToolkit.Mapping;

namespace BLToolkit.Data
{
    public class DbManager : IDisposable
    {
        private static readonly ConcurrentDictionary<string, DataProviderBase> DataProviders = new ConcurrentDictionary<string, DataProviderBase>();

        private readonly bool closeConnection;
        private IDbCommand command;

        /// <summary>A manager whose provider is chosen by the connection's type (SQLite or SQL Server Compact).</summary>
        public DbManager(IDbConnection connection)
            : this(ProviderFor(connection), connection)
        {
        }

        public DbManager(DataProviderBase dataProvider, IDbConnection connection)
        {
            DataProvider = dataProvider ?? throw new ArgumentNullException(nameof(dataProvider));
            Connection = connection ?? throw new ArgumentNullException(nameof(connection));
            closeConnection = connection.State == ConnectionState.Closed;
        }

        public DbManager(DataProviderBase dataProvider, IDbTransaction transaction)
            : this(dataProvider, (transaction ?? throw new ArgumentNullException(nameof(transaction))).Connection)
        {
            Transaction = transaction;
        }

        public DataProviderBase DataProvider { get; }

        public IDbConnection Connection { get; }

        public IDbTransaction Transaction { get; }

        public MappingSchema MappingSchema { get; set; } = MappingSchema.Default;

        /// <summary>The command the Set/Execute methods work on.</summary>
        public IDbCommand Command
        {
            get
            {
                if (command == null)
                {
                    if (Connection.State == ConnectionState.Closed)
                        Connection.Open();
                    command = Connection.CreateCommand();
                    command.Transaction = Transaction;
                }

                return command;
            }
        }

        /// <summary>Makes a provider known, for managers that choose theirs by name.</summary>
        public static void AddDataProvider(DataProviderBase dataProvider) => DataProviders[dataProvider.Name] = dataProvider;

        public ConvertType GetConvertTypeToParameter() => ConvertType.NameToQueryParameter;

        public DbManager SetCommand(string commandText, params IDbDataParameter[] commandParameters)
        {
            Command.CommandType = CommandType.Text;
            Command.CommandText = commandText;
            Command.Parameters.Clear();
            foreach (var parameter in commandParameters ?? new IDbDataParameter[0])
                Command.Parameters.Add(parameter);
            return this;
        }

        /// <summary>The command parameter of this name.</summary>
        public IDbDataParameter Parameter(string parameterName) => (IDbDataParameter)Command.Parameters[parameterName];

        /// <summary>A new parameter, not yet added to the command.</summary>
        public IDbDataParameter Parameter(string parameterName, object value)
        {
            var parameter = Command.CreateParameter();
            parameter.ParameterName = parameterName;
            DataProvider.SetParameterValue(parameter, value);
            return parameter;
        }

        /// <summary>Sets every command parameter named after a mapped member of the object to that member's value.</summary>
        public DbManager AssignParameterValues(object obj)
        {
            var mapper = MappingSchema.GetObjectMapper(obj.GetType());
            foreach (IDbDataParameter parameter in Command.Parameters)
            {
                var member = mapper[(string)DataProvider.Convert(parameter.ParameterName, ConvertType.ParameterToName)];
                if (member != null)
                    DataProvider.SetParameterValue(parameter, member.GetValue(obj));
            }

            return this;
        }

        public int ExecuteNonQuery() => Command.ExecuteNonQuery();

        public Table<T> GetTable<T>() where T : class => new Table<T>(this);

        /// <summary>Inserts the objects one by one with the generated insert; returns the rows inserted.</summary>
        public int InsertBatch<T>(IEnumerable<T> list) => Run(list, "Insert");

        /// <summary>Deletes the object's row, found by its primary key.</summary>
        public int Delete<T>(T obj) => Run(new[] { obj }, "Delete");

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
                return;
            command?.Dispose();
            command = null;
            if (closeConnection)
                Connection.Close();
        }

        private int Run<T>(IEnumerable<T> list, string actionName)
        {
            var query = new SqlQuery<T>(this).GetSqlQueryInfo(this, typeof(T), actionName);
            return list.Sum(item => SetCommand(query.QueryText, query.GetParameters(this, item)).ExecuteNonQuery());
        }

        private static DataProviderBase ProviderFor(IDbConnection connection)
        {
            var name = connection?.GetType().Name.IndexOf("SQLite", StringComparison.OrdinalIgnoreCase) >= 0 ? "SQLite" : "SqlCe";
            return DataProviders.GetOrAdd(name, n => n == "SQLite" ? new SQLiteDataProvider() : (DataProviderBase)new SqlCeDataProvider());
        }
    }
}
