/*
 * Holds plugin-facing helpers of OperationServiceInternal: per-plugin key/value custom data,
 * adding and deleting external data on a kitchen order and its cooking items, cash memo printing
 * and markup, resetting the order counter, and currency rate lookup. The custom data methods all
 * key storage by plugin.ModuleId, so each plugin sees only its own entries. The kitchen methods
 * check every argument up front and only then make one call to the kitchen service. Failures from
 * custom data and kitchen services reach the caller as ExternalOperationFailedException carrying
 * only the inner message.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Print;
using IxteMex.Api.V10Preview1.Editors;
using IxteMex.Api.V10Preview1.Extensions;
using ExternalDataItem = IxteMexApiV10Preview1::IxteMex.Api.Data.Common.ExternalDataItem;
using IAdditionalCurrency = IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IAdditionalCurrency;
using IKitchenOrderCookingItem = IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen.IKitchenOrderCookingItem;
using IPrintingDevice = Brarovo.CashServer.Services.Data.IPrintingDevice;
using PastOrder = IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.PastOrder;
using UserFullName = IxteMexApiV10Preview1::IxteMex.Api.Data.Users.UserFullName;
using IUser = Brarovo.CashServer.Services.Data.IUser;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Returns non-deleted users; when fromAllDepartments is false, the filter keeps only users
		/// assigned to the current department.
		/// </summary>
		private static IEnumerable<IUser> GetUsers(bool fromAllDepartments)
		{
			return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<IUser>(
				user => fromAllDepartments || user.AssignedToCurrentDepartment);
		}

		/// <summary>
		/// Limits are inclusive character counts checked before storage is touched: a 512-character
		/// key passes, a 513-character key throws ArgumentException.
		/// </summary>
		private void AddOrUpdateCustomData(string key, string value)
		{
			if (key == null)
				throw new ArgumentNullException("key");
			if (value == null)
				throw new ArgumentNullException("value");
			if (key.Length > 512)
				throw new ArgumentException(String.Format("{0} is too long, maximum is {1}.", "key", 512));
			if (value.Length > 32768)
				throw new ArgumentException(String.Format("{0} is too long, maximum is {1}.", "value", 32768));

			try
			{
				Services.CustomData.AddOrUpdate(plugin.ModuleId, key, value);
			}
			catch (Exception ex)
			{
				// The log line includes the full value, and the caller gets a new exception
				// holding only the original message, so the inner stack trace is visible only in
				// the log.
				Log.Error(string.Format("Could not add or update custom data for plugin “{0}”, module id {1}, key “{2}”, value “{3}”.", plugin.Name, plugin.ModuleId, key, value), ex);
				throw new ExternalOperationFailedException(ex.Message);
			}
		}

		private bool TryRemoveCustomData(string key)
		{
			if (key == null)
				throw new ArgumentNullException("key");

			try
			{
				// Returns the service's result unchanged, and no length check is applied to the
				// key here.
				return Services.CustomData.TryRemove(plugin.ModuleId, key);
			}
			catch (Exception ex)
			{
				Log.Error(string.Format("Could not remove custom data for plugin “{0}”, module id {1}, key “{2}”.", plugin.Name, plugin.ModuleId, key), ex);
				throw new ExternalOperationFailedException(ex.Message);
			}
		}

		private string TryGetCustomData(string key)
		{
			if (key == null)
				throw new ArgumentNullException("key");

			try
			{
				return Services.CustomData.TryGetValue(plugin.ModuleId, key);
			}
			catch (Exception ex)
			{
				Log.Error(string.Format("Could not get custom data for plugin “{0}”, module id {1}, key “{2}”.", plugin.Name, plugin.ModuleId, key), ex);
				throw new ExternalOperationFailedException(ex.Message);
			}
		}

		private void ClearCustomData()
		{
			try
			{
				Services.CustomData.Clear(plugin.ModuleId);
			}
			catch (Exception ex)
			{
				Log.Error(string.Format("Could not clear custom data for plugin “{0}”, module id {1}.", plugin.Name, plugin.ModuleId), ex);
				throw new ExternalOperationFailedException(ex.Message);
			}
		}

		private IDictionary<string, string> GetAllCustomData()
		{
			try
			{
				// The second argument is passed as null.
				return Services.CustomData.GetAll(plugin.ModuleId, null);
			}
			catch (Exception ex)
			{
				Log.Error(string.Format("Could not get all custom data for plugin “{0}”, module id {1}.", plugin.Name, plugin.ModuleId), ex);
				throw new ExternalOperationFailedException(ex.Message);
			}
		}

		private UserFullName GetUserFullName(IUser user)
		{
			return UserFullNameExtensions.CreateApiUserFullName(user);
		}

		private bool IsConnectedToMainTerminal()
		{
			var mainCash = ServiceFactory.Instance.MainCash;

			// On the main terminal this throws instead of returning a value, so callers must know
			// they run on a secondary terminal or catch InvalidOperationException.
			if (mainCash.IsMainCash)
				throw new InvalidOperationException("Local terminal is main");

			return mainCash.IsConnected;
		}

		private void ComplexAddOrUpdateKitchenOrderAndItemsExternalData(
			IKitchenOrder order, 
			IDictionary<string, ExternalDataItem> orderExternalData,
			IDictionary<IKitchenOrderCookingItem, IDictionary<string, ExternalDataItem>> itemsExternalData)
		{
			if (order == null)
				throw new ArgumentNullException("order");

			// The call is rejected only when both collections are null or empty; either one may be
			// null as long as the other has entries.
			if ((orderExternalData == null || orderExternalData.IsEmpty()) &&
				(itemsExternalData == null || itemsExternalData.IsEmpty()))
				throw new InvalidOperationException("OrderExternalData and itemsExternalData are null or empty.");

			if (orderExternalData != null)
			{
				foreach (var orderExternalDatum in orderExternalData)
				{
					// Each order-level key is checked against a 256-character maximum before any
					// data is sent.
					EditSessionWriter.PrecheckStringPropertyConstraints(
						orderExternalDatum.Key,
						"Key",
						true, 256);
				}
			}

			if (itemsExternalData != null)
			{
				foreach (var itemExternalData in itemsExternalData)
				{
					// IndexOf reports the position of the offending pair, so the message points at
					// which entry was bad.
					if (itemExternalData.Key == null)
						throw new ArgumentNullException("itemsExternalData",
							$"Key of item external data №{itemsExternalData.IndexOf(itemExternalData)} is null.");

					if (itemExternalData.Value == null)
						throw new ArgumentNullException("itemsExternalData",
							$"Value of item external data №{itemsExternalData.IndexOf(itemExternalData)} is null.");

					foreach (var externalDatum in itemExternalData.Value)
					{
						EditSessionWriter.PrecheckStringPropertyConstraints(
							externalDatum.Key,
							"Key",
							true, 256);
					}

					// Membership is matched on BaseOrderItemId rather than Id, although the error
					// message shows Id.
					if (order.Items.All(i => i.BaseOrderItemId != itemExternalData.Key.BaseOrderItemId))
						throw new InvalidOperationException($"Kitchen order cooking item with id: {itemExternalData.Key.Id} is not part of kitchen order.");

					// The Deleted flag is read from the caller-supplied item object, not from the
					// order's own copy of the item.
					if(itemExternalData.Key.Deleted)
						throw new InvalidOperationException($"Kitchen order cooking item with id: {itemExternalData.Key.Id} is deleted. Cannot change external data of deleted item.");
				}
			}

			// Every check above runs before this single service call, so one invalid entry rejects
			// the whole request before anything reaches the kitchen service.
			try
			{
				// API items become server ExternalDataItem values and the item map is re-keyed by
				// BaseOrderItemId; two API items sharing a BaseOrderItemId make ToDictionary
				// throw, which the catch wraps like any service failure.
				ServiceFactory.Instance.Kitchen.ComplexAddOrUpdateKitchenOrderAndItemsExternalData(order.Id,
					orderExternalData?.ToDictionary(externalData => externalData.Key,
						externalData => new Brarovo.CashServer.Services.Data.ExternalDataItem(externalData.Value.IsPublic, externalData.Value.Value)),
					itemsExternalData?.ToDictionary(apiItemExternalData => apiItemExternalData.Key.BaseOrderItemId,
						apiItemExternalData => (IDictionary<string, Brarovo.CashServer.Services.Data.ExternalDataItem>)apiItemExternalData.Value.ToDictionary(itemExternalData => itemExternalData.Key,
							itemExternalData => new Brarovo.CashServer.Services.Data.ExternalDataItem(itemExternalData.Value.IsPublic, itemExternalData.Value.Value))));
			}
			catch (Exception ex)
			{
				throw new ExternalOperationFailedException("Could not update external data of the kitchen order and its items : " + ex.Message);
			}
		}

		private void ComplexDeleteKitchenOrderAndItemsExternalData(
			IKitchenOrder order,
			HashSet<string> orderExternalDataKeys,
			IDictionary<IKitchenOrderCookingItem, HashSet<string>> itemsExternalDataKeys)
		{
			if (order == null)
				throw new ArgumentNullException("order");

			// Same rule as for adding: at least one of the two key collections must be non-empty.
			if ((orderExternalDataKeys == null || orderExternalDataKeys.IsEmpty()) &&
				(itemsExternalDataKeys == null || itemsExternalDataKeys.IsEmpty()))
				throw new InvalidOperationException("OrderExternalDataKeys and itemsExternalDataKeys are null or empty.");

			if (orderExternalDataKeys != null)
			{
				foreach (var key in orderExternalDataKeys)
				{
					if (key == null)
						throw new ArgumentNullException("orderExternalDataKeys", "OrderExternalDataKeys contains null.");

					// Deleting a key the order does not hold is an error, not a silent no-op.
					if (!order.ExternalData.ContainsKey(key))
						throw new ArgumentException("External data item of order with key " + key + " does not exist.");
				}
			}

			if (itemsExternalDataKeys != null)
			{
				foreach (var itemKeyPair in itemsExternalDataKeys)
				{
					if (itemKeyPair.Key == null)
						throw new ArgumentNullException("itemsExternalDataKeys", $"Key of item external data №{itemsExternalDataKeys.IndexOf(itemKeyPair)} is null.");

					if (itemKeyPair.Value == null)
						throw new ArgumentNullException("itemsExternalDataKeys", $"Value of item external data №{itemsExternalDataKeys.IndexOf(itemKeyPair)} is null.");

					// The order's own cooking item is looked up, so its Deleted flag and
					// ExternalData are checked; SingleOrDefault throws if the order holds two
					// items with the same BaseOrderItemId.
					var cookingItem = order.Items.SingleOrDefault(i => i.BaseOrderItemId == itemKeyPair.Key.BaseOrderItemId);
					if (cookingItem == null)
						throw new InvalidOperationException($"Kitchen order cooking item with id: {itemKeyPair.Key.Id} is not part of kitchen order.");

					if(cookingItem.Deleted)
						throw new InvalidOperationException($"Kitchen order cooking item with id: {itemKeyPair.Key.Id} is deleted. Cannot change external data of deleted item.");

					foreach (var itemKey in itemKeyPair.Value)
					{
						// Every requested key must already exist on that cooking item, otherwise
						// ArgumentException stops the whole deletion.
						if (!cookingItem.ExternalData.ContainsKey(itemKey))
							throw new ArgumentException($"External data item of item with id: {itemKeyPair.Key.Id} with key {itemKey} does not exist.");
					}
				}
			}

			try
			{
				ServiceFactory.Instance.Kitchen.ComplexDeleteKitchenOrderAndItemsExternalData(order.Id,
					orderExternalDataKeys,
					itemsExternalDataKeys?.ToDictionary(apiItemExternalData => apiItemExternalData.Key.BaseOrderItemId, apiItemExternalData => apiItemExternalData.Value));
			}
			catch (Exception ex)
			{
				throw new ExternalOperationFailedException("Could not delete external data of the kitchen order and its items : " + ex.Message);
			}
		}

		private void PrintCashMemoCheque(IUser user, PastOrder apiPastOrder, IPrintingDevice printingDevice)
		{
			// The cash memo is printed first and the printed event is fired only if printing
			// returns without throwing.
			var pastOrder = apiPastOrder.ToPastOrderDto();
			PrintManager.Instance.PrintCashMemo(pastOrder, printingDevice);
			ServiceFactory.Instance.FrontEvents.FireOrderCashMemoPrinted(pastOrder, user);
		}

		private XElement GetCashMemoMarkup(PastOrder apiPastOrder, IPrintingDevice printingDevice)
		{
			// Builds the same cash memo markup and formats it for the device, but prints nothing
			// and fires no event.
			var pastOrder = apiPastOrder.ToPastOrderDto();
			var markup = PrintManager.Instance.GetCashMemoChequeMarkup(pastOrder);
			return PrinterService.FormatDocumentOnPrintingDevice(printingDevice, markup);
		}

		private void ResetOrderCounter()
		{
			// The reset is refused while any cafe session exists; the message lists each session's
			// number, id, open date and register.
			var cafeSessions = Services.FrontEntities.GetAll<ICafeSession>();
			if (cafeSessions.Any())
			{
				throw new InvalidOperationException($"Order counter can`t be reset, because there are {cafeSessions.Count} another sessions: {cafeSessions.Select(s => $"#{s.Number} ({s.Id}) opened {s.OpenDate} on “{s.CashRegister.FriendlyName}” ({s.CashRegister.Id})").Join(", ")}");
			}

			try
			{
				Services.MainCashInfo.ResetOrderCounter();
			}
			catch (Exception ex)
			{
				Log.Error("Could not reset order counter.", ex);
				// Unlike the custom data methods, the original exception is rethrown unchanged,
				// keeping its type and stack trace.
				throw;
			}

			// The event carries the host terminal's agent id and, like the info log, happens only
			// after a successful reset.
			Services.FrontEvents.FireOrderCounterHasBeenResetViaApi(GetHostTerminal().AgentId);
			Log.Info("The order counter has been reset.");
		}

		private static Dictionary<IAdditionalCurrency, decimal> GetCurrencyRates(DateTime? date)
		{
			// A null date means DateTime.Now, local time; each key is converted to an API currency
			// by a new Data.Projector, and the rates stay unchanged.
			return ServiceFactory.Instance.CurrencyRates.GetCurrencyRates(date ?? DateTime.Now)
				.ToDictionary(x => new Data.Projector().CreateFrom(x.Key),
					x => x.Value);
		}

		private static Dictionary<IAdditionalCurrency, decimal> GetCurrentOrFixedCurrencyRates(IBaseOrder order)
		{
			// The service chooses between current rates and rates fixed on the order; keys are
			// projected the same way as in GetCurrencyRates.
			return ServiceFactory.Instance.CurrencyRates.GetCurrentOrFixedCurrencyRates(order)
				.ToDictionary(x => new Data.Projector().CreateFrom(x.Key),
					x => x.Value);
		}
	}
}
