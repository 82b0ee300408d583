using System;
using System.Data;

namespace Brarovo.CashServer.LinqToDB
{
	/// <summary>
	/// Методы расширения среды выполнения команд БД
	/// </summary>
	public static partial class DbCommandExtensions
	{
		/// <summary>
		/// Получение пути к файла БД по подключению
		/// </summary>
		/// <returns>Путь к файлу БД</returns>
		public static string GetDatabaseFilePath(this IDbConnection connection)
		{
			return DatabaseManager.GetConnectionStringFilePath(connection.ConnectionString);
		}

		/// <summary>
		/// GUIDs are stored as text in this schema.
		/// </summary>
		public static DbType GetGuidDbType()
		{
			return DbType.String;
		}

		/// <execution_context>Back Office</execution_context>
		public static object ToDbCommandParameter(this Guid id)
		{
			// Upper case keeps text GUID comparisons consistent with how they are stored.
			return id.ToString().ToUpper();
		}
	}
}
