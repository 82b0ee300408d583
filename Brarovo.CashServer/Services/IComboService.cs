/*
 * Declares the combo operations on an order under construction. A combo can be added, updated or
 * removed in an IBaseOrderBuilder, and an existing combo can be checked as editable against
 * specification groups. The interface also lists the sizes a combo product may take and builds
 * modifier entries for combo items.
 */
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services.Data.BraratroCard51.DeliveryOrders;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services
{
	public interface IComboService
	{
		void AddCombo(IBaseOrderBuilder orderBuilder, IOrderComboBuilder newCombo);
		void UpdateCombo(IBaseOrderBuilder orderBuilder, IOrderComboBuilder updatedCombo);
		void RemoveCombo(IBaseOrderBuilder orderBuilder, IOrderComboBuilder comboBuilder);
		bool CanEditCombo(IOrderCombo combo, IReadOnlyCollection<ComboGroup> specificationGroups);
		/// <summary>
		/// comboSize and priceList default to null, so callers may omit either one.
		/// </summary>
		IReadOnlyList<IProductSize> GetAvailableSizes(IProductOrderItemBuilder productBuilder, ComboGroupResrictions comboGroupResrictions, IBaseOrder order, bool isRmsCombo, IProductSize comboSize = null, IPriceListService priceList = null);
		/// <summary>
		/// The Either argument carries exactly one of the two fixed binding kinds.
		/// </summary>
		IChoiceBindingEntryBuilder CreateModifierEntryForComboItem(Either<IFixedChildChoiceBinding, IFixedSimpleChoiceBinding> args, IProductOrderItem parrent, int conventionalAmount);
	}
}
