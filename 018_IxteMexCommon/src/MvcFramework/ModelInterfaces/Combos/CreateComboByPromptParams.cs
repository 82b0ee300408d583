/*
 * Combo input parameters that add the AvailableCombo being offered. The base constructor runs
 * first and validates the specification and the order. The available combo is then null-checked
 * and must match the specification.
 */
using System;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Combos
{
	/// <summary>
	/// Входные параметры создания комбо по приглашению.
	/// </summary>
	public sealed class CreateComboByPromptParams : BaseComboInputParams
	{
		public CreateComboByPromptParams(
			AvailableCombo availableCombo,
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
			guestId
		)
		{
			if (availableCombo == null)
			{
				throw new ArgumentNullException(nameof(availableCombo));
			}

			// The specification's SourceActionId must equal the available combo's SpecificationId;
			// if they differ, the constructor throws InvalidOperationException and no instance is
			// created.
			if (comboSpecification.SourceActionId != availableCombo.SpecificationId)
			{
				throw new InvalidOperationException($"{nameof(ComboSpecification.SourceActionId)} from {nameof(AvailableCombo)} and {nameof(ComboSpecification)} must be same.");
			}

			AvailableCombo = availableCombo;
		}

		/// <summary>
		/// Доступное комбо.
		/// </summary>
		public AvailableCombo AvailableCombo { get; }
	}
}
