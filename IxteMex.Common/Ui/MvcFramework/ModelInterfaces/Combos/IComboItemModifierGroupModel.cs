using System.Collections.ObjectModel;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Combos
{
	/// <summary>
	/// Modifier group of a product chosen for a combo.
	/// </summary>
	public interface IComboItemModifierGroupModel
	{
		string Name { get; }
		ReadOnlyCollection<IComboItemModifierModel> Items { get; }
		IProductGroup ProductGroup { get; }
		/// <summary>
		/// Порядок для сортировки групп в различных контекстах использования (например, в списке модификаторов для выбора в UI).
		/// </summary>
		/// <remarks>
		/// В терминальном UI, например, используется ранг модификатора и ранг группы.
		/// </remarks>
		int Rank { get; }
	}
}
