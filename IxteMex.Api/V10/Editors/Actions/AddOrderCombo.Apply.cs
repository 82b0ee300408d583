/*
 * Builds the combo for AddOrderCombo once its arguments are checked. It looks up a combo
 * specification from the card service, and from the RMS combo definitions when the program id is
 * empty. Name, program id and group names come from the card specification first, then the RMS
 * one, then the caller's values. The combo is created through the orders service, priced from the
 * price list when it is RMS-based and zero-priced, linked to its cooking items by group, and added
 * to the order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.Framework.Common;
using ComboGroupIdAndName = IxteMex.Api.Data.Orders.ComboGroupIdAndName;
using OrderComboGroupIdAndName = Brarovo.CashServer.Services.Data.Orders.ComboGroupIdAndName;
using IProductSize = Brarovo.CashServer.Services.Data.IProductSize;

namespace IxteMex.Api.V10.Editors.Actions
{
	partial class AddOrderCombo
	{
		private static ActionResult<IOrderComboBuilder> Apply(Guid id, string name, int amount, decimal price, Guid sourceActionId, Guid programId, IReadOnlyDictionary<ComboGroupIdAndName, ICookingOrderItemBuilder> comboItemsDictionary, IBaseOrderBuilder order, IBaseOrderGuest guest, IProductSize? size, SessionContext context)
		{
			var logger = LogFactory.Instance.GetLogger(typeof(AddOrderCombo));

			ComboSpecification? cardComboSpecification = null;
			ComboSpecification? rmsComboSpecification = null;

			// A BraratroCard51Exception just means there is no card specification, so the RMS
			// specification or the caller's name can still be used.
			try
			{
				cardComboSpecification = ServiceFactory.Instance.BraratroCard51.GetComboSpecification(sourceActionId);
				logger.Info($"comboSpecification found for sourceActionId \"{sourceActionId}\".");
			}
			catch (BraratroCard51Exception)
			{
				// ignored
			}

			// An empty program id marks an upload-only combo, and only then is the RMS definition
			// consulted.
			bool isUploadOnly = programId == Guid.Empty;

			if (isUploadOnly)
			{
				rmsComboSpecification = GetRmsComboSpecification(sourceActionId);
			}

			if (cardComboSpecification == null)
			{
				if (rmsComboSpecification != null)
					logger.Info($"RMS combo specification found for sourceActionId \"{sourceActionId}\".");
				else if (!isUploadOnly)
					logger.Warn($"Can't find comboSpecification for sourceActionId \"{sourceActionId}\"!");

				// With neither specification, the caller's name is the only source of a combo
				// name, so a blank one is refused.
				if (rmsComboSpecification == null && name.IsNullOrWhiteSpace())
				{
					throw new ArgumentOutOfRangeException(
						$"comboSpecification can't be fetched from braratroCard, so {nameof(name)} cannot be null or empty or whitespace");
				}
			}

			var comboName = cardComboSpecification?.Name ?? rmsComboSpecification?.Name ?? name;
			var comboProgramId = cardComboSpecification?.ProgramId ?? programId;
			var combo = ServiceFactory.Instance.Orders.GetNewCombo(sourceActionId, comboProgramId, comboName, amount, price, guest.Id, id, size, isUploadOnly);

			// When price=0 and RMS is available, the Front computes it from the pricelist.
			if (rmsComboSpecification != null && price == decimal.Zero)
			{
				ComputeRmsComboPrice(rmsComboSpecification, comboItemsDictionary,
					order, size, combo, ServiceFactory.Instance.PriceList);
			}

			// This is an inner join on item id, so entries whose item is not in the order drop
			// out, but CheckArguments has already rejected those.
			var newItems = comboItemsDictionary.Join(
				order.Items.OfType<ICookingOrderItemBuilder>(),
				item => item.Value.Id,
				item => item.Id,
				(pair, item) =>
				{
					// Resolve the group name from the combo specification.
					Guid groupId = pair.Key.GroupId;
					// Group name precedence is card specification, then RMS specification, then
					// the name sent with the item.
					string? groupName = cardComboSpecification?.Groups.FirstOrDefault(g => g.Id == pair.Key.GroupId)?.Name;
					if (groupName == null)
						groupName = rmsComboSpecification?.Groups.FirstOrDefault(g => g.Id == pair.Key.GroupId)?.Name;
					if (groupName == null)
						groupName = pair.Key.GroupName;
					return new KeyValuePair<OrderComboGroupIdAndName, Guid>(
						new OrderComboGroupIdAndName(groupId, groupName), item.Id);
				}).ToList();
			combo.OrderRootItemsByGroups.Set(newItems);
			ServiceFactory.Instance.Combo.AddCombo(order, combo);
			return ActionResult.FromEntity(combo, p => p.CreateFrom(combo));
		}
	}
}
