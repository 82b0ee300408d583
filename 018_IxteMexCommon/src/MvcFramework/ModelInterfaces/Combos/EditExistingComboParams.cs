/*
 * Parameters for editing a combo already in an order. The existing IOrderCombo is stored beside
 * the base values after its source action is checked against the specification.
 */
using System;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Combos
{
	/// <summary>
	/// Входные параметры для редактирования уже существующего комбо.
	/// </summary>
	public sealed class EditExistingComboParams : BaseComboInputParams
	{
		public EditExistingComboParams(
			IOrderCombo combo,
			ComboSpecification comboSpecification,
			Guid programId,
			IBaseOrderEntity order,
			IPriceListDocument selectedPriceListDocumentBySchedule,
			bool useBasePriceListDocument,
			Guid guestId) : base(
			comboSpecification,
			programId,
			order,
			selectedPriceListDocumentBySchedule,
			useBasePriceListDocument,
			guestId)
		{
			// These null checks repeat those of the base constructor, which has already run by
			// this point.
			if (comboSpecification == null)
			{
				throw new ArgumentNullException(nameof(comboSpecification));
			}

			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}

			// If the ordered combo's SourceActionId differs from the specification's, the
			// constructor throws InvalidOperationException before Combo is assigned.
			if (combo.SourceActionId != comboSpecification.SourceActionId)
			{
				throw new InvalidOperationException($"{nameof(IOrderCombo.SourceActionId)} from {nameof(IOrderCombo)} and {nameof(ComboSpecification)} must be same.");
			}

			Combo = combo;
		}

		/// <summary>
		/// Заказанное комбо.
		/// </summary>
		public IOrderCombo Combo { get; }
	}
}
