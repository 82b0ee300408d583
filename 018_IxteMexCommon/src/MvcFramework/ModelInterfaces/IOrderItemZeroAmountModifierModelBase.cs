using System.Reactive.Disposables;

using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	/// <summary>
	/// Zero-amount modifier item; it is an order item, a compound modifier and cancelable, so it
	/// can be disposed as a subscription.
	/// </summary>
	public interface IOrderItemZeroAmountModifierModelBase : IOrderItemCompoundModifierViewModel, IOrderItemModel, ICancelable
	{
		/// <summary>Строковое представление суммы для отображения</summary>
		string AmountString { get; }

		/// <summary>Привязка модификатора, если она выбрана</summary>
		IFixedChildChoiceBinding ChoiceBinding { get; }

		/// <summary>Состояние продукта</summary>
		OrderProductState State { get; }
	}
}
