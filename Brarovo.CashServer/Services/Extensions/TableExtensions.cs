using System;
using System.Linq;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services.Extensions
{
	/// <summary>
	/// Методы расширения для <see cref="ITable"/>.
	/// </summary>
	public static class TableExtensions
	{
		/// <summary>
		/// Возвращает ресторанный участок (<see cref="IRestaurantSection"/>), содержащий стол.
		/// </summary>
		/// <param name="table">Стол.</param>
		/// <returns>Ресторанный участок (<see cref="IRestaurantSection"/>), содержащий стол.</returns>
		/// <exception cref="InvalidOperationException">Если не удалось найти участок (ни одного).</exception>
		/// <exception cref="ArgumentNullException"><paramref name="table"/> is <see langword="null"/>.</exception>
		public static IRestaurantSection GetSection(this ITable table)
		{
			if (table == null)
				throw new ArgumentNullException(nameof(table));

			// The throwing variant reuses the non-throwing lookup, so both always apply the same
			// search rule.
			var section = table.TryGetSection();
			if (section == null)
				throw new InvalidOperationException($"Section for table #{table.Num} ({table.Id}) not found.");

			return section;
		}

		/// <summary>
		/// Возвращает ресторанный участок (<see cref="IRestaurantSection"/>), содержащий стол.
		/// </summary>
		/// <param name="table">Стол.</param>
		/// <returns>Ресторанный участок (<see cref="IRestaurantSection"/>), содержащий стол, если таковой найден,
		/// иначе <see langword="null"/>.</returns>
		public static IRestaurantSection TryGetSection(this ITable table)
		{
			// SingleOrDefault returns null when no non-deleted section holds the table, and throws
			// when two or more do. A table must therefore belong to at most one live section.
			// Every call scans all sections.
			return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<IRestaurantSection>()
			                                             .SingleOrDefault(sec => sec.HasTable(table));
		}
	}
}
