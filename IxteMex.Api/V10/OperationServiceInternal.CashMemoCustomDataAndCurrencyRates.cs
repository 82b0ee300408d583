/*
 * Connects plugin API calls to cash server services. It prints or renders a cash memo from a past
 * order summary, resets the order counter, lists tables and users, and keeps per-plugin key/value
 * custom data. It also converts currency rates, reports the link to the main terminal, and adds or
 * deletes external data on a kitchen order and its cooking items in one batch. The custom data and
 * kitchen methods check their input first, then make a single service call, and turn any service
 * failure into ExternalOperationFailedException. Custom data is always addressed by
 * plugin.ModuleId, the module id of the plugin this instance serves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10.Editors;
using IxteMex.Api.V10.Extensions;
using IKitchenOrder = Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder;
using IKitchenOrderCookingItem = IxteMex.Api.Data.Kitchen.IKitchenOrderCookingItem;
using UserFullName = IxteMex.Api.Data.Users.UserFullName;
using ServiceFactory = Brarovo.CashServer.Services.ServiceFactory;

namespace IxteMex.Api.V10 {
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
        /// <summary>
        /// Печатает чек со сводкой без вывода окна печати.
        /// </summary>
        /// <param name="user">Пользователь, запросивший печать.</param>
        /// <param name="apiPastOrder">Сводка, по которой был выведен чек на печать.</param>
        /// <param name="printingDevice">Устройство печати на котором печатается чек</param>
        private void PrintCashMemoCheque(
            Brarovo.CashServer.Services.Data.IUser user,
            Api.Data.Orders.PastOrder apiPastOrder,
            IPrintingDevice printingDevice) {
            // The summary is converted once, and the same DTO goes to the printer and to the
            // event, so both see identical order data.
            var pastOrder = apiPastOrder.ToPastOrderDto();
            IxteMex.Api.PrintManager.Instance.PrintCashMemo(pastOrder, printingDevice);
            // The event is raised only after PrintCashMemo returns; if printing throws, no event
            // is fired.
            ServiceFactory.Instance.FrontEvents.FireOrderCashMemoPrinted(pastOrder, user);
        }

        /// <summary>
        /// Получает модель чека.
        /// </summary>
        /// <param name="apiPastOrder">Сводка, для которой создаётся чек.</param>
        /// <param name="printingDevice">Устройство печати на котором печатается чек</param>
        private XElement GetCashMemoMarkup(
            IxteMex.Api.Data.Orders.PastOrder apiPastOrder,
            IPrintingDevice printingDevice) {
            var printManager = IxteMex.Api.PrintManager.Instance;
            var pastOrder = apiPastOrder.ToPastOrderDto();
            // Nothing is printed here: the print manager builds the cheque markup, the printer
            // service formats it for the given device, and the resulting XElement is returned.
            return PrinterService.FormatDocumentOnPrintingDevice(printingDevice, printManager.GetCashMemoChequeMarkup(pastOrder));
        }

        /// <summary>
        /// Обнуляет счетчик заказов. Новый заказ пробьёт заказ с 1-ым (единственным) номером. При вызове должны быть закрыты все смены + нет открытых столов на всех терминалах.
        /// </summary>
        private void ResetOrderCounter() {
            // Any stored session at all blocks the reset; the message lists each one by number,
            // id, open date and cash register, e.g. two sessions give "there are 2 another
            // sessions: #…, #…".
            var sessions = Services.FrontEntities.GetAll<ICafeSession>();
            if (sessions.Any()) {
                throw new InvalidOperationException($"Order counter can`t be reset, because there are {sessions.Count} another sessions: {sessions.Select(s => $"#{s.Number} ({s.Id}) opened {s.OpenDate} on “{s.CashRegister.FriendlyName}” ({s.CashRegister.Id})").Join(", ")}");
            }

            // On failure the error is logged and rethrown unchanged, so the event and the info log
            // below are skipped.
            try {
                Services.MainCashInfo.ResetOrderCounter();
            }
            catch (Exception e) {
                Log.Error($"{"Could not reset order counter."}", e);
                throw;
            }

            // Raised only after a successful reset, carrying the agent id of the host terminal.
            Services.FrontEvents.FireOrderCounterHasBeenResetViaApi(
                GetHostTerminal().AgentId);

            Log.Info("The order counter has been reset.");
        }

        private static IReadOnlyList<ITable> GetRestaurantSectionTables(IRestaurantSection section) {
            // ToList takes a snapshot of the section's tables at call time.
            return section.Tables.ToList();
        }

        private static IEnumerable<Brarovo.CashServer.Services.Data.IUser> GetUsers(bool fromAllDepartments) {
            // With fromAllDepartments true every non-deleted user is returned; with false only
            // those assigned to the current department.
            return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IUser>(user => fromAllDepartments || user.AssignedToCurrentDepartment);
        }

        private void AddOrUpdateCustomData(string key, string value) {
            // Null checks run before length checks, so a null value with an overlong key reports
            // the null value. Limits are inclusive: a 512-character key passes, 513 fails; values
            // may hold up to 32768 characters.
            if (key == null) {
                throw new ArgumentNullException("key");
            }

            if (value == null) {
                throw new ArgumentNullException("value");
            }

            if (key.Length > 512) {
                throw new ArgumentException($"{"key"} is too long, maximum is {512}.");
            }

            if (value.Length > 32768) {
                throw new ArgumentException($"{"value"} is too long, maximum is {32768}.");
            }

            try {
                // Any service exception is logged with plugin name, key and value, then replaced
                // by ExternalOperationFailedException carrying only the message text; the original
                // type and stack survive only in the log.
                Services.CustomData.AddOrUpdate(plugin.ModuleId, key, value);
            }
            catch (Exception e) {
                Log.Error($"Could not add or update custom data for plugin “{plugin.Name}”, module id {plugin.ModuleId}, key “{key}”, value “{value}”.", e);
                throw new ExternalOperationFailedException(e.Message);
            }
        }

        /// <summary>
        /// Unlike AddOrUpdateCustomData there is no length check here, so any non-null key goes to
        /// the service, whose bool is returned as is.
        /// </summary>
        private bool TryRemoveCustomData(string key) {
            if (key == null) {
                throw new ArgumentNullException("key");
            }

            try {
                return Services.CustomData.TryRemove(plugin.ModuleId, key);
            }
            catch (Exception e) {
                Log.Error($"Could not remove custom data for plugin “{plugin.Name}”, module id {plugin.ModuleId}, key “{key}”.", e);
                throw new ExternalOperationFailedException(e.Message);
            }
        }

        private string TryGetCustomData(string key) {
            if (key == null) {
                throw new ArgumentNullException("key");
            }

            try {
                // What comes back for an absent key is decided by the custom data service.
                return Services.CustomData.TryGetValue(plugin.ModuleId, key);
            }
            catch (Exception e) {
                Log.Error($"Could not get custom data for plugin “{plugin.Name}”, module id {plugin.ModuleId}, key “{key}”.", e);
                throw new ExternalOperationFailedException(e.Message);
            }
        }

        private void ClearCustomData() {
            try {
                // Removes every entry stored under this plugin's module id, not only keys set in
                // this session.
                Services.CustomData.Clear(plugin.ModuleId);
            }
            catch (Exception e) {
                Log.Error($"Could not clear custom data for plugin “{plugin.Name}”, module id {plugin.ModuleId}.", e);
                throw new ExternalOperationFailedException(e.Message);
            }
        }

        private IDictionary<string, string> GetAllCustomData() {
            try {
                // The second argument is passed as null, and the service's dictionary is returned
                // directly.
                return Services.CustomData.GetAll(plugin.ModuleId, null);
            }
            catch (Exception e) {
                Log.Error($"Could not get all custom data for plugin “{plugin.Name}”, module id {plugin.ModuleId}.", e);
                throw new ExternalOperationFailedException(e.Message);
            }
        }

        private UserFullName GetUserFullName(Brarovo.CashServer.Services.Data.IUser user) {
            return user.CreateApiUserFullName();
        }

        private static Dictionary<Api.Data.Payments.IAdditionalCurrency, decimal> GetCurrencyRates(DateTime? date) {
            // A null date means the local current time. Each currency key is turned into an API
            // currency by a new Projector; ToDictionary throws if two projected keys compare
            // equal.
            var currencyRates = ServiceFactory.Instance.CurrencyRates.GetCurrencyRates(date ?? DateTime.Now);
            return currencyRates.ToDictionary(x => new V10.Data.Projector().CreateFrom(x.Key), x => x.Value);
        }

        private static Dictionary<Api.Data.Payments.IAdditionalCurrency, decimal> GetCurrentOrFixedCurrencyRates(Brarovo.CashServer.Services.Data.Orders.IBaseOrder order) {
            // Which rates apply to the order is left to the currency rate service; only the keys
            // are converted here.
            var orderCurrencyRates = ServiceFactory.Instance.CurrencyRates.GetCurrentOrFixedCurrencyRates(order);
            return orderCurrencyRates.ToDictionary(x => new V10.Data.Projector().CreateFrom(x.Key), x => x.Value);
        }

        private bool IsConnectedToMainTerminal() {
            var mainCashService = ServiceFactory.Instance.MainCash;
            // On the main terminal the call throws instead of returning false, so a result is only
            // ever given by a non-main terminal.
            if (mainCashService.IsMainCash) {
                throw new InvalidOperationException("Local terminal is main");
            }

            return mainCashService.IsConnected;
        }

        private void ComplexAddOrUpdateKitchenOrderAndItemsExternalData(
            IKitchenOrder order,
            IDictionary<string, Api.Data.Common.ExternalDataItem> orderExternalData,
            IDictionary<IKitchenOrderCookingItem, IDictionary<string, Api.Data.Common.ExternalDataItem>>
                itemsExternalData) {
            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }

            // At least one of the two dictionaries must hold an entry: null order data with one
            // item entry passes, while both null or both empty throw.
            if ((orderExternalData == null || orderExternalData.IsEmpty()) && (itemsExternalData == null || itemsExternalData.IsEmpty())) {
                throw new InvalidOperationException("OrderExternalData and itemsExternalData are null or empty.");
            }

            if (orderExternalData != null) {
                foreach (var externalData in orderExternalData) {
                    // Only keys are checked, with a 256 limit; the values and their IsPublic flags
                    // are not validated here.
                    EditSessionWriter.PrecheckStringPropertyConstraints(externalData.Key, "Key", true, 256);
                }
            }

            if (itemsExternalData != null) {
                foreach (var itemExternalData in itemsExternalData) {
                    // The reported number is the entry's position in enumeration order, found by
                    // IndexOf, to help locate the bad entry.
                    if (itemExternalData.Key == null) {
                        throw new ArgumentNullException(
                            nameof(itemsExternalData),
                            $"Key of item external data №{itemsExternalData.IndexOf(itemExternalData)} is null.");
                    }

                    if (itemExternalData.Value == null) {
                        throw new ArgumentNullException(
                            nameof(itemsExternalData),
                            $"Value of item external data №{itemsExternalData.IndexOf(itemExternalData)} is null.");
                    }

                    foreach (var externalData in itemExternalData.Value) {
                        EditSessionWriter.PrecheckStringPropertyConstraints(externalData.Key, "Key", true, 256);
                    }

                    // Membership is matched by BaseOrderItemId, not by Id, so a passed item counts
                    // as part of the order if its base item id matches any item there.
                    if (order.Items.All(i => i.BaseOrderItemId != itemExternalData.Key.BaseOrderItemId)) {
                        throw new InvalidOperationException(
                            $"Kitchen order cooking item with id: {itemExternalData.Key.Id} is not part of kitchen order.");
                    }

                    // Deleted is read from the passed item object itself, not from the order's
                    // copy as the delete method does.
                    if (itemExternalData.Key.Deleted) {
                        throw new InvalidOperationException(
                            $"Kitchen order cooking item with id: {itemExternalData.Key.Id} is deleted. Cannot change external data of deleted item.");
                    }
                }
            }

            // API items are converted to service ExternalDataItem objects with the same IsPublic
            // and Value, and item entries are keyed by BaseOrderItemId. A null dictionary stays
            // null through the ?. operator. If two passed items share a BaseOrderItemId,
            // ToDictionary throws inside this try and the error surfaces as
            // ExternalOperationFailedException.
            try {
                ServiceFactory.Instance.Kitchen.ComplexAddOrUpdateKitchenOrderAndItemsExternalData(
                    order.Id,
                    orderExternalData?.ToDictionary(
                        externalData => externalData.Key,
                        externalData => new Brarovo.CashServer.Services.Data.ExternalDataItem(externalData.Value.IsPublic, externalData.Value.Value)),
                    itemsExternalData?.ToDictionary(
                        apiItemExternalData => apiItemExternalData.Key.BaseOrderItemId,
                        apiItemExternalData => (IDictionary<string, Brarovo.CashServer.Services.Data.ExternalDataItem>)apiItemExternalData.Value.ToDictionary(
                            itemExternalData => itemExternalData.Key,
                            itemExternalData => new Brarovo.CashServer.Services.Data.ExternalDataItem(itemExternalData.Value.IsPublic, itemExternalData.Value.Value))));
            }
            catch (Exception e) {
                // Only the message text is kept; the original exception is not attached as the
                // inner exception.
                throw new Api.Exceptions.ExternalOperationFailedException($"Could not update external data of the kitchen order and its items : {e.Message}");
            }
        }

        private void ComplexDeleteKitchenOrderAndItemsExternalData(
            IKitchenOrder order,
            HashSet<string> orderExternalDataKeys,
            IDictionary<IKitchenOrderCookingItem, HashSet<string>> itemsExternalDataKeys) {
            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }

            // Same rule as for adding: at least one of the order key set and the item dictionary
            // must be non-empty.
            if ((orderExternalDataKeys == null || orderExternalDataKeys.IsEmpty()) && (itemsExternalDataKeys == null || itemsExternalDataKeys.IsEmpty())) {
                throw new InvalidOperationException("OrderExternalDataKeys and itemsExternalDataKeys are null or empty.");
            }

            if (orderExternalDataKeys != null) {
                foreach (var key in orderExternalDataKeys) {
                    // Each order key must be non-null and already present in order.ExternalData;
                    // deleting an absent key is an error, not a no-op.
                    if (key == null) {
                        throw new ArgumentNullException(nameof(orderExternalDataKeys), "OrderExternalDataKeys contains null.");
                    }

                    if (!order.ExternalData.ContainsKey(key)) {
                        throw new ArgumentException($"External data item of order with key {key} does not exist.");
                    }
                }
            }

            if (itemsExternalDataKeys != null) {
                foreach (var itemKeyPair in itemsExternalDataKeys) {
                    if (itemKeyPair.Key == null) {
                        throw new ArgumentNullException(
                            nameof(itemsExternalDataKeys),
                            $"Key of item external data №{itemsExternalDataKeys.IndexOf(itemKeyPair)} is null.");
                    }

                    if (itemKeyPair.Value == null) {
                        throw new ArgumentNullException(
                            nameof(itemsExternalDataKeys),
                            $"Value of item external data №{itemsExternalDataKeys.IndexOf(itemKeyPair)} is null.");
                    }

                    // The item is looked up inside the order by BaseOrderItemId. SingleOrDefault
                    // throws if the order holds two matches, and that exception is outside the
                    // try, so it reaches the caller unwrapped.
                    var item = order.Items.SingleOrDefault(i => i.BaseOrderItemId == itemKeyPair.Key.BaseOrderItemId);
                    if (item == null) {
                        throw new InvalidOperationException(
                            $"Kitchen order cooking item with id: {itemKeyPair.Key.Id} is not part of kitchen order.");
                    }

                    // Deleted is checked on the item found in the order, not on the passed key
                    // object.
                    if (item.Deleted) {
                        throw new InvalidOperationException(
                            $"Kitchen order cooking item with id: {itemKeyPair.Key.Id} is deleted. Cannot change external data of deleted item.");
                    }

                    // Every key in the set must already exist in that item's external data, or the
                    // whole batch is rejected before any deletion.
                    foreach (var key in itemKeyPair.Value) {
                        if (!item.ExternalData.ContainsKey(key)) {
                            throw new ArgumentException(
                                $"External data item of item with id: {itemKeyPair.Key.Id} with key {key} does not exist.");
                        }
                    }
                }
            }

            try {
                // Order keys pass through unchanged, and item key sets are re-keyed by
                // BaseOrderItemId for the kitchen service.
                ServiceFactory.Instance.Kitchen.ComplexDeleteKitchenOrderAndItemsExternalData(
                    order.Id,
                    orderExternalDataKeys,
                    itemsExternalDataKeys?.ToDictionary(
                        apiItemExternalData => apiItemExternalData.Key.BaseOrderItemId,
                        apiItemExternalData => apiItemExternalData.Value));
            }
            catch (Exception e) {
                // As with adding, any service failure is reported by message only, as
                // ExternalOperationFailedException.
                throw new Api.Exceptions.ExternalOperationFailedException($"Could not delete external data of the kitchen order and its items : {e.Message}");
            }
        }
    }
}
