using System.Collections.ObjectModel;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CompoundOrderItems
{
	/// <summary>
	/// Group of modifiers on a component of a compound dish.
	/// </summary>
	public interface ICompoundItemModifierGroupModel
	{
		string Name { get; }
		ReadOnlyCollection<ICompoundItemModifierModel> Items { get; }

		/// <summary>
		/// Компонент блюда, которому принадлежит эта группа модификаторов.
		/// </summary>
		ICompoundItemComponentEditModel Owner { get; }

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
