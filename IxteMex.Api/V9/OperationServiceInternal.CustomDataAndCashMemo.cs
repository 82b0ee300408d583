/*
 * Wraps back-server operations for one plugin: custom-data storage, kitchen order external data,
 * cash memo printing, order counter reset, currency rates and card loyalty discounts. Custom-data
 * calls are all scoped to plugin.ModuleId, and store failures are logged and rethrown as
 * ExternalOperationFailedException carrying only the message. The kitchen external-data methods
 * check the whole request against the kitchen order before making a single kitchen-service call,
 * with API cooking items keyed by BaseOrderItemId. The other members convert API objects to server
 * DTOs, or project server results into API types.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml.Linq;

using JetBrains.Annotations;

using Brarovo.Framework.Common;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Kitchen;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Payments;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9.Extensions;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9 {

    /// <summary>
    /// Обёртка для различных методов бэк-сервера, предоставляемых через UI.
    /// </summary>
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {

        /// <summary>
        /// Rejects null arguments and over-long strings before the store is touched. The limits are
        /// inclusive: a 512-character key or a 32768-character value passes, while 513 or 32769
        /// characters throws ArgumentException.
        /// </summary>
        [SuppressMessage("ReSharper", "SuggestBaseTypeForParameter")]
        private void AddOrUpdateCustomData(string key, string value) {
            if (key == null) {
                throw new ArgumentNullException("key");
            }
            if (value == null) {
                throw new ArgumentNullException("value");
            }
            if (key.Length > 512) {
                throw new ArgumentException(string.Format("{0} is too long, maximum is {1}.", "key", 512));
            }
            if (value.Length > 32768) {
                throw new ArgumentException(string.Format("{0} is too long, maximum is {1}.", "value", 32768));
            }

            // Any store exception is logged with the plugin name, module id, key and value, then
            // replaced by ExternalOperationFailedException. The original exception type and stack
            // therefore reach only the log.
            try {
                Services.CustomData.AddOrUpdate(plugin.ModuleId, key, value);
            } catch (Exception ex) {
                Log.Error(string.Format("Could not add or update custom data for plugin “{0}”, module id {1}, key “{2}”, value “{3}”.", plugin.Name, plugin.ModuleId, key, value), ex);
                throw new ExternalOperationFailedException(ex.Message);
            }
        }

        /// <summary>
        /// Returns the store's TryRemove result for the key in this module's scope. Only a null key
        /// is rejected; there is no length check as in AddOrUpdateCustomData.
        /// </summary>
        [SuppressMessage("ReSharper", "SuggestBaseTypeForParameter")]
        private bool TryRemoveCustomData(string key) {
            if (key == null) {
                throw new ArgumentNullException("key");
            }

            try {
                return Services.CustomData.TryRemove(plugin.ModuleId, key);
            } catch (Exception ex) {
                Log.Error(string.Format("Could not remove custom data for plugin “{0}”, module id {1}, key “{2}”.", plugin.Name, plugin.ModuleId, key), ex);
                throw new ExternalOperationFailedException(ex.Message);
            }
        }

        /// <summary>
        /// Returns whatever the store's TryGetValue yields for the key in this module's scope.
        /// Failures are logged and wrapped the same way as the other custom-data calls.
        /// </summary>
        [SuppressMessage("ReSharper", "SuggestBaseTypeForParameter")]
        private string TryGetCustomData(string key) {
            if (key == null) {
                throw new ArgumentNullException("key");
            }

            try {
                return Services.CustomData.TryGetValue(plugin.ModuleId, key);
            } catch (Exception ex) {
                Log.Error(string.Format("Could not get custom data for plugin “{0}”, module id {1}, key “{2}”.", plugin.Name, plugin.ModuleId, key), ex);
                throw new ExternalOperationFailedException(ex.Message);
            }
        }

        /// <summary>
        /// Clears every entry stored under this plugin's module id.
        /// </summary>
        private void ClearCustomData() {
            try {
                Services.CustomData.Clear(plugin.ModuleId);
            } catch (Exception ex) {
                Log.Error(string.Format("Could not clear custom data for plugin “{0}”, module id {1}.", plugin.Name, plugin.ModuleId), ex);
                throw new ExternalOperationFailedException(ex.Message);
            }
        }

        /// <summary>
        /// Returns the dictionary the store produces for this module id, passing null as GetAll's
        /// second argument.
        /// </summary>
        private IDictionary<string, string> GetAllCustomData() {
            try {
                return Services.CustomData.GetAll(plugin.ModuleId, null);
            } catch (Exception ex) {
                Log.Error(string.Format("Could not get all custom data for plugin “{0}”, module id {1}.", plugin.Name, plugin.ModuleId), ex);
                throw new ExternalOperationFailedException(ex.Message);
            }
        }

        /// <summary>
        /// Delegates to the CreateApiUserFullName extension on the server user.
        /// </summary>
        private IxteMexApiV9::IxteMex.Api.Data.Users.UserFullName GetUserFullName(Brarovo.CashServer.Services.Data.IUser user) {
            return user.CreateApiUserFullName();
        }

        /// <summary>
        /// Определяет, находится ли локально запущенный экземпляр клиента на связи с основным сервером.
        /// </summary>
        private bool IsConnectedToMainTerminal() {
            // The answer is only defined on a terminal that is not main: on the main terminal the
            // call throws instead of returning a value.
            var mainCash = Brarovo.CashServer.Services.ServiceFactory.Instance.MainCash;

            if (mainCash.IsMainCash) {
                throw new InvalidOperationException("Local terminal is main");
            }

            return mainCash.IsConnected;
        }

        /// <summary>
        /// Either dictionary may be null or empty, but not both. Every entry is validated before
        /// the service call, so one bad key or item means nothing is sent.
        /// </summary>
        private void ComplexAddOrUpdateKitchenOrderAndItemsExternalData([NotNull] Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder order, [CanBeNull] IDictionary<string, ExternalDataItem> orderExternalData, [CanBeNull] IDictionary<IKitchenOrderCookingItem, IDictionary<string, ExternalDataItem>> itemsExternalData) {
            if (order == null) {
                throw new ArgumentNullException("order");
            }

            if ((orderExternalData == null || orderExternalData.IsEmpty()) && (itemsExternalData == null || itemsExternalData.IsEmpty())) {
                throw new InvalidOperationException("OrderExternalData and itemsExternalData are null or empty.");
            }

            if (orderExternalData != null) {
                foreach (KeyValuePair<string, ExternalDataItem> externalData in orderExternalData) {
                    // Each order-level key goes through the shared string precheck with a limit of
                    // 256.
                    Editors.EditSessionWriter.PrecheckStringPropertyConstraints(externalData.Key, "Key", true, 256);
                }
            }

            if (itemsExternalData != null) {
                foreach (KeyValuePair<IKitchenOrderCookingItem, IDictionary<string, ExternalDataItem>> itemExternalData in itemsExternalData) {
                    if (itemExternalData.Key == null) {
                        // IndexOf reports the pair's position in enumeration order, so the message
                        // can identify which entry was null.
                        throw new ArgumentNullException("itemsExternalData", string.Format("Key of item external data №{0} is null.", itemsExternalData.IndexOf(itemExternalData)));
                    }
                    if (itemExternalData.Value == null) {
                        throw new ArgumentNullException("itemsExternalData", string.Format("Value of item external data №{0} is null.", itemsExternalData.IndexOf(itemExternalData)));
                    }
                    foreach (KeyValuePair<string, ExternalDataItem> externalData in itemExternalData.Value) {
                        Editors.EditSessionWriter.PrecheckStringPropertyConstraints(externalData.Key, "Key", true, 256);
                    }

                    // Membership is matched on BaseOrderItemId, not Id. Id only appears in the
                    // error messages.
                    if (order.Items.All(i => i.BaseOrderItemId != itemExternalData.Key.BaseOrderItemId)) {
                        throw new InvalidOperationException(string.Format("Kitchen order cooking item with id: {0} is not part of kitchen order.", itemExternalData.Key.Id));
                    }

                    // The Deleted flag checked here is the one on the API item passed in, not on
                    // the matching server item.
                    if (itemExternalData.Key.Deleted) {
                        throw new InvalidOperationException(string.Format("Kitchen order cooking item with id: {0} is deleted. Cannot change external data of deleted item.", itemExternalData.Key.Id));
                    }
                }
            }

            try {
                // Converts each API ExternalDataItem to a server one with the same IsPublic and
                // Value. Item maps are re-keyed by BaseOrderItemId, and null dictionaries stay
                // null through ?.; for example, two API items sharing a BaseOrderItemId make
                // ToDictionary throw here, inside the try.
                Brarovo.CashServer.Services.ServiceFactory.Instance.Kitchen.ComplexAddOrUpdateKitchenOrderAndItemsExternalData(order.Id, orderExternalData?.ToDictionary(externalData => externalData.Key, externalData => new Brarovo.CashServer.Services.Data.ExternalDataItem(externalData.Value.IsPublic, externalData.Value.Value)), itemsExternalData?.ToDictionary(apiItemExternalData => apiItemExternalData.Key.BaseOrderItemId, apiItemExternalData => (IDictionary<string, Brarovo.CashServer.Services.Data.ExternalDataItem>)apiItemExternalData.Value.ToDictionary(itemExternalData => itemExternalData.Key, itemExternalData => new Brarovo.CashServer.Services.Data.ExternalDataItem(itemExternalData.Value.IsPublic, itemExternalData.Value.Value))));
            } catch (Exception ex) {
                // The failure is wrapped with a prefixed message but, unlike the custom-data
                // calls, it is not logged.
                throw new ExternalOperationFailedException("Could not update external data of the kitchen order and its items : " + ex.Message);
            }
        }

        /// <summary>
        /// Mirrors the add method, except that every key to delete must already exist on the order
        /// or on its item, or ArgumentException is thrown.
        /// </summary>
        private void ComplexDeleteKitchenOrderAndItemsExternalData([NotNull] Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder order, [CanBeNull] HashSet<string> orderExternalDataKeys, [CanBeNull] IDictionary<IKitchenOrderCookingItem, HashSet<string>> itemsExternalDataKeys) {
            if (order == null) {
                throw new ArgumentNullException("order");
            }

            if ((orderExternalDataKeys == null || orderExternalDataKeys.IsEmpty()) && (itemsExternalDataKeys == null || itemsExternalDataKeys.IsEmpty())) {
                throw new InvalidOperationException("OrderExternalDataKeys and itemsExternalDataKeys are null or empty.");
            }

            if (orderExternalDataKeys != null) {
                foreach (string orderExternalDataKey in orderExternalDataKeys) {
                    if (orderExternalDataKey == null) {
                        throw new ArgumentNullException("orderExternalDataKeys", "OrderExternalDataKeys contains null.");
                    }
                    // Keys are checked against the order's current ExternalData, so deleting a key
                    // that is not present fails before the service is called.
                    if (!order.ExternalData.ContainsKey(orderExternalDataKey)) {
                        throw new ArgumentException($"External data item of order with key {orderExternalDataKey} does not exist.");
                    }
                }
            }

            if (itemsExternalDataKeys != null) {
                foreach (KeyValuePair<IKitchenOrderCookingItem, HashSet<string>> itemKeyPair in itemsExternalDataKeys) {
                    if (itemKeyPair.Key == null) {
                        throw new ArgumentNullException("itemsExternalDataKeys", string.Format("Key of item external data №{0} is null.", itemsExternalDataKeys.IndexOf(itemKeyPair)));
                    }
                    if (itemKeyPair.Value == null) {
                        throw new ArgumentNullException("itemsExternalDataKeys", string.Format("Value of item external data №{0} is null.", itemsExternalDataKeys.IndexOf(itemKeyPair)));
                    }

                    // SingleOrDefault throws if more than one server item shares the
                    // BaseOrderItemId, and returns null when none matches, which is then reported
                    // below.
                    Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderCookingItem item = order.Items.SingleOrDefault(i => i.BaseOrderItemId == itemKeyPair.Key.BaseOrderItemId);
                    if (item == null) {
                        throw new InvalidOperationException(string.Format("Kitchen order cooking item with id: {0} is not part of kitchen order.", itemKeyPair.Key.Id));
                    }
                    // Unlike the add path, the Deleted check here uses the server item found in
                    // the order.
                    if (item.Deleted) {
                        throw new InvalidOperationException(string.Format("Kitchen order cooking item with id: {0} is deleted. Cannot change external data of deleted item.", itemKeyPair.Key.Id));
                    }

                    foreach (string itemExternalDataKey in itemKeyPair.Value) {
                        if (!item.ExternalData.ContainsKey(itemExternalDataKey)) {
                            throw new ArgumentException($"External data item of item with id: {itemKeyPair.Key.Id} with key {itemExternalDataKey} does not exist.");
                        }
                    }
                }
            }

            try {
                // The key sets are passed through unchanged, re-keyed by BaseOrderItemId.
                Brarovo.CashServer.Services.ServiceFactory.Instance.Kitchen.ComplexDeleteKitchenOrderAndItemsExternalData(order.Id, orderExternalDataKeys, itemsExternalDataKeys?.ToDictionary(apiItemExternalData => apiItemExternalData.Key.BaseOrderItemId, apiItemExternalData => apiItemExternalData.Value));
            } catch (Exception ex) {
                throw new ExternalOperationFailedException("Could not delete external data of the kitchen order and its items : " + ex.Message);
            }
        }

        /// <summary>
        /// The PastOrder is converted once and the same DTO is used for printing and for the event.
        /// The event fires only if PrintCashMemo returns without throwing.
        /// </summary>
        private void PrintCashMemoCheque(Brarovo.CashServer.Services.Data.IUser user, PastOrder apiPastOrder, Brarovo.CashServer.Services.Data.IPrintingDevice printingDevice) {
            var pastOrderDto = apiPastOrder.ToPastOrderDto();
            IxteMex.Api.PrintManager.Instance.PrintCashMemo(pastOrderDto, printingDevice);
            Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEvents.FireOrderCashMemoPrinted(pastOrderDto, user);
        }

        /// <summary>
        /// Builds the cash memo markup from the DTO and formats it for the device. Nothing is
        /// printed and no event is fired.
        /// </summary>
        private XElement GetCashMemoMarkup(PastOrder apiPastOrder, Brarovo.CashServer.Services.Data.IPrintingDevice printingDevice) {
            return PrinterService.FormatDocumentOnPrintingDevice(
                printingDevice,
                IxteMex.Api.PrintManager.Instance.GetCashMemoChequeMarkup(apiPastOrder.ToPastOrderDto()));
        }

        /// <summary>
        /// Сбрасывает счётчик заказов
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// Операцию нельзя выполнить, т.к. на этой или других станциях существуют открытые сессии
        /// </exception>
        private void ResetOrderCounter() {
            // Any open session blocks the reset, including one on this station. The message lists
            // each session's number, id, open date and register.
            var sessions = Services.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.ICafeSession>();
            if (sessions.Any()) {
                throw new InvalidOperationException(
                    $"Order counter can`t be reset, because there are {sessions.Count} another sessions: " +
                    $"{sessions.Select(s => $"#{s.Number} ({s.Id}) opened {s.OpenDate} on “{s.CashRegister.FriendlyName}” ({s.CashRegister.Id})").Join(", ")}");
            }

            try {
                // Failures are logged and rethrown with throw, which keeps the original exception
                // and stack rather than wrapping them like the custom-data calls.
                Services.MainCashInfo.ResetOrderCounter();
            } catch (Exception ex) {
                Log.Error("Could not reset order counter.", ex);
                throw;
            }

            // Runs only after a successful reset and passes the host terminal's agent id.
            Services.FrontEvents.FireOrderCounterHasBeenResetViaApi(GetHostTerminal().AgentId);
            Log.Info("The order counter has been reset.");
        }

        /// <summary>
        /// A null date falls back to local DateTime.Now. Each currency key is projected to the API
        /// type with a new Projector, and the rate is kept as is.
        /// </summary>
        private static Dictionary<IAdditionalCurrency, decimal> GetCurrencyRates(DateTime? date) {
            var dateValue = date ?? DateTime.Now;
            return Brarovo.CashServer.Services.ServiceFactory.Instance.CurrencyRates.GetCurrencyRates(dateValue)
                .ToDictionary(
                    x => new V9.Data.Projector().CreateFrom(x.Key), 
                    x => x.Value);
        }

        /// <summary>
        /// Projects the currency keys of whatever rate map the service returns for the order,
        /// keeping the rates unchanged.
        /// </summary>
        private static Dictionary<IAdditionalCurrency, decimal> GetCurrentOrFixedCurrencyRates(Brarovo.CashServer.Services.Data.Orders.IBaseOrder order) {
            return Brarovo.CashServer.Services.ServiceFactory.Instance.CurrencyRates.GetCurrentOrFixedCurrencyRates(order)
                .ToDictionary(
                    x => new V9.Data.Projector().CreateFrom(x.Key),
                    x => x.Value);
        }

        /// <summary>
        /// A null cache result becomes an empty array, and programs with no per-item operations are
        /// dropped. For example, if the cache holds two programs, one with three operations and one
        /// with none, the result is one CardLoyaltyDiscount with three DiscountForOrderItem
        /// entries, each built from order item id, discount sum and amount.
        /// </summary>
        private static IReadOnlyList<CardLoyaltyDiscount> GetCardLoyaltyDiscounts(Guid orderId) {
            return
                Services.BraratroCard51DiscountsCaching.TryGetOrderLoyalty(orderId)
                    ?.Programs.Where(c => c.OperationsByOrderItems.Any())
                    .Select(loyaltyProgram => new CardLoyaltyDiscount {
                        MarketingCampaignId = loyaltyProgram.ProgramId,
                        MarketingCampaignName = loyaltyProgram.Name,
                        Discounts = loyaltyProgram.OperationsByOrderItems.Select(lo => new DiscountForOrderItem(lo.OrderItemId, lo.DiscountSum, lo.Amount)).ToArray()
                    }).ToArray() ?? Array.Empty<CardLoyaltyDiscount>();
        }
    }
}
