/*
 * Extension helpers for ADO.NET commands: one runs a non-query and, if it fails, logs the command
 * text and every parameter before rethrowing; the other adds a parameter after normalizing Guid
 * and null values.
 */
using System;
using System.Data;
using System.Text;
using log4net;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.LinqToDB
{
	public static partial class DbCommandExtensions
	{
		private static readonly ILog Log = LogFactory.Instance.GetLogger(typeof(DbCommandExtensions));

		/// <summary>
		/// The bare throw rethrows the original exception with its stack trace once it has been
		/// logged.
		/// </summary>
		public static int ExecuteNonQueryChecked(this IDbCommand command)
		{
			try
			{
				return command.ExecuteNonQuery();
			}
			catch (Exception ex)
			{
				DumpDbCommandValues(command, ex);
				throw;
			}
		}

		private static void DumpDbCommandValues(IDbCommand command, Exception e)
		{
			var message = new StringBuilder()
				.AppendLine("Exception on DbCommand.ExecuteNonQuery():")
				.AppendLine(e.Message)
				.AppendLine("Command:")
				.AppendLine(command.CommandText)
				.AppendLine("Parameters:");

			foreach (var param in command.Parameters)
			{
				// Each parameter is assumed to derive from DbParameter; any other type raises
				// InvalidCastException here.
				var p = (System.Data.Common.DbParameter)param;
				message.AppendLine(String.Format("{0}({1})[{2}]={3}", p.ParameterName, p.SourceColumn, p.DbType, p.Value));
			}

			Log.Error(message);
		}

		public static void AddParameter(this IDbCommand command, string name, object value, DbType? type = null)
		{
			var parameter = command.CreateParameter();
			parameter.ParameterName = name;

			// A Guid is written as its text with the hex letters in upper case, matching the
			// mapping schema's Guid parameters.
			if (value?.GetType() == typeof(Guid))
			{
				value = value.ToString().ToUpper();
			}
			// A null value is sent as DBNull.Value, the ADO.NET marker for SQL NULL.
			parameter.Value = value ?? DBNull.Value;

			if (type != null)
			{
				parameter.DbType = type.Value;
			}

			command.Parameters.Add(parameter);
		}
	}
}
