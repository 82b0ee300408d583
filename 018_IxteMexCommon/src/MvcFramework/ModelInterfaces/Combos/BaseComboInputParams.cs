/*
 * Immutable base for combo input parameters shared by the create, create-by-prompt and edit
 * variants. Its constructor rejects a null combo specification or order, then stores all inputs in
 * get-only properties.
 */
using System;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Combos
{
	/// <summary>
	/// Базовый класс входных параметров структуры комбо в ресторане.
	/// </summary>
	public abstract class BaseComboInputParams
	{
		protected BaseComboInputParams(ComboSpecification comboSpecification,
			Guid programId,
			IBaseOrderEntity order,
			IPriceListDocument selectedPriceListDocumentBySchedule,
			bool useBasePriceListDocument,
			Guid guestId)
		{
			if (comboSpecification == null)
			{
				throw new ArgumentNullException(nameof(comboSpecification));
			}

			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}

			ComboSpecification = comboSpecification;
			ProgramId = programId;
			Order = order;
			// Only the specification and the order are checked, so the schedule-selected price
			// list may be null, and ProgramId and GuestId may be Guid.Empty.
			SelectedPriceListDocumentBySchedule = selectedPriceListDocumentBySchedule;
			UseBasePriceListDocument = useBasePriceListDocument;
			GuestId = guestId;
		}

		public ComboSpecification ComboSpecification { get; }

		public Guid ProgramId { get; }

		public IBaseOrderEntity Order { get; }

		public IPriceListDocument SelectedPriceListDocumentBySchedule { get; }

		public bool UseBasePriceListDocument { get; }

		public Guid GuestId { get; }
	}
}
