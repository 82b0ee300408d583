using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using Brarovo.Framework.Common;
// ReSharper disable UnusedMemberInSuper.Global

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CompoundOrderItems
{
	/// <summary>
	/// One modifier choice on a compound dish.
	/// </summary>
	public interface ICompoundItemModifierModel
	{
		IProductModel Product { get; }
		int Amount { get; }
		bool CanAddOne { get; }
		bool CanRemoveOne { get; }

		/// <summary>
		/// null если модификатор имеет цену 0 (необходимо использовать <see cref="Binding"/>, чтобы получить цену в любом случае).
		/// </summary>
		decimal? NextAdditionCost { get; }

		/// <summary>
		/// Является ли модификатор бинарным (может быть добавлен только себе) 
		/// </summary>
		bool IsSingular { get; }

		/// <summary>
		/// Является ли модификатор видимым в карточке модификаторов
		/// </summary>
		bool IsVisible { get; }

		IChoiceBindingEntry ExistingEntry { get; }
		ICompoundItemModifierGroupModel Group { get; }
		Either<IFixedChildChoiceBinding, IFixedSimpleChoiceBinding> Binding { get; }
	}
}
