/*
 * Parameters for creating a combo that add nothing to the base class. Every argument is forwarded
 * unchanged, so the base constructor's null checks on the specification and the order are its only
 * validation.
 */
using System;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Combos
{
	/// <summary>
	/// Входные параметры для создания комбо.
	/// </summary>
	public sealed class CreateComboItemParams : BaseComboInputParams
	{
		public CreateComboItemParams(
			ComboSpecification comboSpecification,
			Guid programId,
			IBaseOrderEntity order,
			IPriceListDocument selectedPriceListDocumentBySchedule,
			bool useBasePriceListDocument,
			Guid guestId)
			: base(
				comboSpecification,
				programId,
				order,
				selectedPriceListDocumentBySchedule,
				useBasePriceListDocument,
				guestId
			)
		{
		}
	}
}
