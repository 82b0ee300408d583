using LinqToDB;
using LinqToDB.Data;
using Brarovo.CashServer.Data.Entities.CashServerEntities.Search;
using System.Data.SQLite;
using LinqToDB.DataProvider.SQLite;
using Brarovo.CashServer.BLToolkit.SQLite;

namespace Brarovo.CashServer.LinqToDB.SQLite
{
	/// <summary>
	/// Менеджер БД на движке SQLite
	/// </summary>
	public sealed class SQLiteDbManager : DataConnection
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="connection">Соединение</param>
		public SQLiteDbManager(SQLiteConnection connection) : base(SQLiteTools.GetDataProvider(SQLiteProvider.System), connection)
		{
		}

		/// <summary>
		/// Создание таблицы в БД
		/// </summary>
		/// <typeparam name="T">Тип создаваемой таблицы</typeparam>
		/// <param name="fullTextSearchEnabled">Fts для таблицы</param>
		public void CreateTable<T>(bool fullTextSearchEnabled = false)
		{
			// Table creation goes through SQLiteHelper on the raw connection so the full-text
			// search flag can be applied.
			SQLiteHelper.CreateTable<T>(fullTextSearchEnabled, Connection);
		}

		/// <summary>
		/// Удаление таблицы в БД
		/// </summary>
		/// <typeparam name="T">Тип удаляемой таблицы</typeparam>
		public void DropTable<T>()
		{
			SQLiteHelper.DropTable<T>(Connection);
		}

		/// <summary>
		/// Вставка сущностей по одной (значения идут параметрами), возвращает Id каждой с её rowid в SQLite
		/// </summary>
		/// <typeparam name="T">Тип вставляемых сущностей</typeparam>
		/// <param name="entities">Сущности</param>
		public System.Collections.Generic.IReadOnlyCollection<Brarovo.Framework.Common.Pair<System.Guid, long>> InsertBySetParameters<T>(System.Collections.Generic.IReadOnlyList<T> entities)
			where T : ISearchEntity
		{
			var result = new System.Collections.Generic.List<Brarovo.Framework.Common.Pair<System.Guid, long>>(entities.Count);
			foreach (var entity in entities)
			{
				this.Insert(entity);
				// LastInsertRowId is per connection, so it is read right after this insert.
				result.Add(new Brarovo.Framework.Common.Pair<System.Guid, long>(entity.Id, ((SQLiteConnection)Connection).LastInsertRowId));
			}
			return result;
		}
	}
}
