using System.Collections.Generic;
using System.Linq;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions
{
	/// <summary>
	/// Расширения очень обобщённого плана.
	/// </summary>
	public static class TablesListExtensions
	{
		/// <summary>
		/// Возвращает строковое представление всех числовых номеров и id столов коллекции.
		/// Если коллекция имеет значение null, возвращает "&lt;none&gt;".
		/// </summary>

		public static string ToDebugStringSafe(this IEnumerable<ITableModel> tables)
		{
			return tables == null
				? "<none>"
				: string.Join(", ", tables.Select(x => $"(#{x.Number} ({x.Id}))"));
		}
	}
}
