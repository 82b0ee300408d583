/*
 * Bridges API-facing plugin calls to the cash server's services. It covers per-plugin custom data,
 * external data on kitchen orders and their cooking items, cash memo printing and markup,
 * resetting the order counter, and currency rates. Most methods follow one path: check arguments,
 * call a service reached through ServiceFactory.Instance or the Services field, and turn service
 * failures into ExternalOperationFailedException. The exceptions are ResetOrderCounter, which
 * rethrows as is, and the currency and printing methods, which do not catch. The custom data
 * methods share the plugin field, whose ModuleId scopes every stored entry to that plugin.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using log4net;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using IxteMexApiV10::IxteMex.Api.Data.Kitchen;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.Print;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview2.Editors;
using IxteMex.Api.V10Preview2.Extensions;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;

using ExternalDataItem = IxteMexApiV10::IxteMex.Api.Data.Common.ExternalDataItem;
using IAdditionalCurrency = IxteMexApiV10::IxteMex.Api.Data.Payments.IAdditionalCurrency;
using IKitchenOrder = Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder;
using PastOrder = IxteMexApiV10::IxteMex.Api.Data.Orders.PastOrder;
using UserFullName = IxteMexApiV10::IxteMex.Api.Data.Users.UserFullName;

namespace IxteMex.Api.V10Preview2 {
    using IxteMexApiV10::IxteMex.Api;
    using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

    [UsedImplicitly]
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
        #region Статические методы

        /// <summary>
        /// ToList copies the sections into a new list, so callers get a snapshot rather than a live
        /// enumeration.
        /// </summary>
        private static IReadOnlyList<IRestaurantSection> GetHostTerminalRestaurantSections() {
            return ServiceFactory.Instance.LocalDevices.GetSectionsForLocalTerminal().ToList();
        }

        private static IReadOnlyList<ITable> GetRestaurantSectionTables(IRestaurantSection section) {
            return section.Tables.ToList();
        }

        /// <summary>
        /// When fromAllDepartments is true the predicate accepts every non-deleted user. When it is
        /// false, only users assigned to the current department pass.
        /// </summary>
        private static IEnumerable<IUser> GetUsers(bool fromAllDepartments) {
            return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<IUser>(
                user => fromAllDepartments || user.AssignedToCurrentDepartment);
        }

        #endregion

        #region Плагины

        /// <summary>
        /// Limits are inclusive: a 512-character key and a 32768-character value pass, while 513 or
        /// 32769 characters throw ArgumentException before storage is touched.
        /// </summary>
        private void AddOrUpdateCustomData(string key, string value) {
            if(key == null) {
                throw new ArgumentNullException(nameof(key));
            }
            if(value == null) {
                throw new ArgumentNullException(nameof(value));
            }
            if(key.Length > 512) {
                throw new ArgumentException($"{nameof(key)} is too long, maximum is {512}.");
            }
            if(value.Length > 32768) {
                throw new ArgumentException($"{nameof(value)} is too long, maximum is {32768}.");
            }
            // The log entry records plugin name, module id, key and value. The rethrown exception
            // carries only the original message, not the original exception.
            try {
                Services.CustomData.AddOrUpdate(plugin.ModuleId, key, value);
            } catch(Exception e) {
                Log.Error($"Could not add or update custom data for plugin “{plugin.Name}”, module id {plugin.ModuleId}, key “{key}”, value “{value}”.", e);
                throw new ExternalOperationFailedException(e.Message);
            }
        }

        /// <summary>
        /// Only null is rejected here; the key length is not checked, unlike AddOrUpdateCustomData.
        /// The result is whatever the storage's TryRemove reports for this plugin's module id.
        /// </summary>
        private bool TryRemoveCustomData(string key) {
            if(key == null) {
                throw new ArgumentNullException(nameof(key));
            }
            try {
                return Services.CustomData.TryRemove(plugin.ModuleId, key);
            } catch(Exception e) {
                Log.Error($"Could not remove custom data for plugin “{plugin.Name}”, module id {plugin.ModuleId}, key “{key}”.", e);
                throw new ExternalOperationFailedException(e.Message);
            }
        }

        /// <summary>
        /// Passes through the storage's value for this plugin's module id and key, with failures
        /// wrapped as in the other custom data methods.
        /// </summary>
        private string TryGetCustomData(string key) {
            if(key == null) {
                throw new ArgumentNullException(nameof(key));
            }
            try {
                return Services.CustomData.TryGetValue(plugin.ModuleId, key);
            } catch(Exception e) {
                Log.Error($"Could not get custom data for plugin “{plugin.Name}”, module id {plugin.ModuleId}, key “{key}”.", e);
                throw new ExternalOperationFailedException(e.Message);
            }
        }

        /// <summary>
        /// Clears by module id only, so entries stored under other plugins' module ids are not part
        /// of this call.
        /// </summary>
        private void ClearCustomData() {
            try {
                Services.CustomData.Clear(plugin.ModuleId);
            } catch(Exception e) {
                Log.Error($"Could not clear custom data for plugin “{plugin.Name}”, module id {plugin.ModuleId}.", e);
                throw new ExternalOperationFailedException(e.Message);
            }
        }

        /// <summary>
        /// The dictionary is returned as the storage gives it, without copying.
        /// </summary>
        private IDictionary<string, string> GetAllCustomData() {
            try {
                return Services.CustomData.GetAll(plugin.ModuleId);
            } catch(Exception e) {
                Log.Error($"Could not get all custom data for plugin “{plugin.Name}”, module id {plugin.ModuleId}.", e);
                throw new ExternalOperationFailedException(e.Message);
            }
        }

        #endregion

        #region Приватные методы

        private UserFullName GetUserFullName(IUser user) {
            return user.CreateApiUserFullName();
        }

        /// <summary>
        /// Подключен ли текущий терминал к терминалу, который является центром репликации данных
        /// </summary>
        /// <exception cref="InvalidOperationException">Текущий терминал является центром репликации данных</exception>
        private bool IsConnectedToMainTerminal() {
            // A main terminal throws instead of returning a value, so callers may only use this on
            // terminals that are not the replication centre.
            var mainCashService = ServiceFactory.Instance.MainCash;
            if(mainCashService.IsMainCash) {
                throw new InvalidOperationException("Local terminal is main");
            }
            return mainCashService.IsConnected;
        }

        /// <summary>
        /// Дополняет значения дополнительных данных кухонного заказа и его блюда
        /// </summary>
        /// <param name="order">Заказ на кухню</param>
        /// <param name="orderExternalData">Данные, дополняющие заказ</param>
        /// <param name="itemsExternalData">Данные, дополняющие блюда кухонного заказа</param>
        private void ComplexAddOrUpdateKitchenOrderAndItemsExternalData(
            IKitchenOrder order,
            IDictionary<string, ExternalDataItem> orderExternalData,
            IDictionary<IKitchenOrderCookingItem, IDictionary<string, ExternalDataItem>> itemsExternalData) {
            if(order == null)
                throw new ArgumentNullException(nameof(order));

            // At least one argument must carry data. For example, an empty orderExternalData with
            // a null itemsExternalData throws, while an empty orderExternalData with one item
            // entry passes.
            if((orderExternalData == null || orderExternalData.IsEmpty()) &&
               (itemsExternalData == null || itemsExternalData.IsEmpty())) {
                throw new InvalidOperationException($"OrderExternalData and {nameof(itemsExternalData)} are null or empty.");
            }

            if(orderExternalData != null) {
                foreach(var externalData in orderExternalData) {
                    // Only keys are prechecked, with 256 passed as the limit argument; values are
                    // not checked here.
                    EditSessionWriter.PrecheckStringPropertyConstraints(externalData.Key, nameof(externalData.Key), true, 256);
                }
            }

            if(itemsExternalData != null) {
                foreach(var itemExternalData in itemsExternalData) {
                    // The reported number comes from the IndexOf extension on the dictionary and
                    // gives the pair's position in enumeration order.
                    if(itemExternalData.Key == null)
                        throw new ArgumentNullException(nameof(itemsExternalData), $@"Key of item external data №{itemsExternalData.IndexOf(itemExternalData)} is null.");
                    if(itemExternalData.Value == null)
                        throw new ArgumentNullException(nameof(itemsExternalData), $@"Value of item external data №{itemsExternalData.IndexOf(itemExternalData)} is null.");
                    foreach(var externalData in itemExternalData.Value) {
                        EditSessionWriter.PrecheckStringPropertyConstraints(externalData.Key, nameof(externalData.Key), true, 256);
                    }

                    // Membership is matched by BaseOrderItemId, not Id, so a cooking item from a
                    // different kitchen order fails here.
                    if(order.Items.All(i => i.BaseOrderItemId != itemExternalData.Key.BaseOrderItemId))
                        throw new InvalidOperationException($"Kitchen order cooking item with id: {itemExternalData.Key.Id} is not part of kitchen order.");

                    // The Deleted flag is read from the caller-supplied cooking item, not from the
                    // matching item in order.Items.
                    if(itemExternalData.Key.Deleted) {
                        throw new InvalidOperationException(
                            $"Kitchen order cooking item with id: {itemExternalData.Key.Id} is deleted. Cannot change external data of deleted item.");
                    }
                }
            }

            // All validation above completes before this call, so one bad entry stops the whole
            // update. Item data is re-keyed by BaseOrderItemId, each ExternalDataItem is rebuilt
            // as the service's type from IsPublic and Value, and null dictionaries stay null
            // through ?. . Because the conversion runs inside the try, a ToDictionary failure such
            // as two cooking items sharing a BaseOrderItemId is also reported as
            // ExternalOperationFailedException.
            try {
                Brarovo.CashServer.Services.ServiceFactory.Instance.Kitchen.ComplexAddOrUpdateKitchenOrderAndItemsExternalData(
                    order.Id,
                    orderExternalData?.ToDictionary(
                        externalData => externalData.Key,
                        externalData => new Brarovo.CashServer.Services.Data.ExternalDataItem(externalData.Value.IsPublic, externalData.Value.Value)),
                    itemsExternalData?.ToDictionary(
                        apiItemExternalData => apiItemExternalData.Key.BaseOrderItemId,
                        apiItemExternalData => (IDictionary<string, Brarovo.CashServer.Services.Data.ExternalDataItem>)apiItemExternalData.Value.ToDictionary(
                            itemExternalData => itemExternalData.Key,
                            itemExternalData => new Brarovo.CashServer.Services.Data.ExternalDataItem(itemExternalData.Value.IsPublic, itemExternalData.Value.Value))));
            } catch(Exception ex) {
                // Unlike the custom data methods, nothing is logged here; the original message is
                // appended to the new exception's text.
                throw new ExternalOperationFailedException($"Could not update external data of the kitchen order and its items : {ex.Message}");
            }
        }

        /// <summary>
        /// Удаляет данные кухонного заказа и его блюда по ключу.
        /// </summary>
        /// <param name="order">Заказ на кухню.</param>
        /// <param name="orderExternalDataKeys">Ключи, дополняющие заказ.</param>
        /// <param name="itemsExternalDataKeys">Ключи дополняющие блюда кухонного заказа.</param>
        private void ComplexDeleteKitchenOrderAndItemsExternalData(
            IKitchenOrder order,
            HashSet<string> orderExternalDataKeys,
            IDictionary<IKitchenOrderCookingItem, HashSet<string>> itemsExternalDataKeys) {
            if(order == null) {
                throw new ArgumentNullException(nameof(order));
            }

            // Same rule as the add/update method: throws only when both key collections are null
            // or empty.
            if((orderExternalDataKeys == null || orderExternalDataKeys.IsEmpty()) &&
               (itemsExternalDataKeys == null || itemsExternalDataKeys.IsEmpty())) {
                throw new InvalidOperationException($"OrderExternalDataKeys and {nameof(itemsExternalDataKeys)} are null or empty.");
            }

            if(orderExternalDataKeys != null) {
                // Every order key must already exist in order.ExternalData. Deleting one missing
                // key fails the whole call before anything is removed.
                foreach(var key in orderExternalDataKeys) {
                    if(key == null) {
                        throw new ArgumentNullException(nameof(orderExternalDataKeys), "OrderExternalDataKeys contains null.");
                    }
                    if(!order.ExternalData.ContainsKey(key)) {
                        throw new ArgumentException($"External data item of order with key {key} does not exist.");
                    }
                }
            }

            if(itemsExternalDataKeys != null) {
                foreach(var itemKeyPair in itemsExternalDataKeys) {
                    if(itemKeyPair.Key == null) {
                        throw new ArgumentNullException(nameof(itemsExternalDataKeys), $@"Key of item external data №{itemsExternalDataKeys.IndexOf(itemKeyPair)} is null.");
                    }
                    if(itemKeyPair.Value == null) {
                        throw new ArgumentNullException(nameof(itemsExternalDataKeys), $@"Value of item external data №{itemsExternalDataKeys.IndexOf(itemKeyPair)} is null.");
                    }

                    // SingleOrDefault throws InvalidOperationException if two items share the
                    // BaseOrderItemId; that exception is not wrapped as
                    // ExternalOperationFailedException.
                    var itemOrder = order.Items.SingleOrDefault(i => i.BaseOrderItemId == itemKeyPair.Key.BaseOrderItemId);
                    if(itemOrder == null) {
                        throw new InvalidOperationException($"Kitchen order cooking item with id: {itemKeyPair.Key.Id} is not part of kitchen order.");
                    }

                    // Here the Deleted flag comes from the order's own item, found just above,
                    // rather than from the caller's object.
                    if(itemOrder.Deleted) {
                        throw new InvalidOperationException(
                            $"Kitchen order cooking item with id: {itemKeyPair.Key.Id} is deleted. Cannot change external data of deleted item.");
                    }

                    // Each key must exist on that item's external data; one missing key rejects
                    // the entire request.
                    foreach(var key in itemKeyPair.Value) {
                        if(!itemOrder.ExternalData.ContainsKey(key)) {
                            throw new ArgumentException($"External data item of item with id: {itemKeyPair.Key.Id} with key {key} does not exist.");
                        }
                    }
                }
            }

            // Order keys are passed through unchanged, and item key sets are re-keyed by
            // BaseOrderItemId to match the service's signature.
            try {
                Brarovo.CashServer.Services.ServiceFactory.Instance.Kitchen.ComplexDeleteKitchenOrderAndItemsExternalData(
                    order.Id,
                    orderExternalDataKeys,
                    itemsExternalDataKeys?.ToDictionary(
                        apiItemExternalData => apiItemExternalData.Key.BaseOrderItemId,
                        apiItemExternalData => apiItemExternalData.Value));
            } catch(Exception ex) {
                throw new ExternalOperationFailedException($"Could not delete external data of the kitchen order and its items : {ex.Message}");
            }
        }

        /// <summary>
        /// Печатает справку по заказу.
        /// </summary>
        /// <param name="user">Пользователь, инициировавший печать справки.</param>
        /// <param name="apiPastOrder">Прошлый заказ, по которому печатается справка.</param>
        /// <param name="printingDevice">Устройство, осуществляющее печать.</param>
        private void PrintCashMemoCheque(IUser user, PastOrder apiPastOrder, IPrintingDevice printingDevice) {
            // The DTO is built once and shared by the print call and the event. The
            // cash-memo-printed event fires only if PrintCashMemo returns without throwing.
            var pastOrder = apiPastOrder.ToPastOrderDto();
            PrintManager.Instance.PrintCashMemo(pastOrder, printingDevice);
            ServiceFactory.Instance.FrontEvents.FireOrderCashMemoPrinted(pastOrder, user);
        }

        /// <summary>
        /// Получить разметку справки по заказу.
        /// </summary>
        /// <param name="apiPastOrder">Прошлый заказ, по которому формируется справка.</param>
        /// <param name="printingDevice">Устройство, требующее разметку.</param>
        private XElement GetCashMemoMarkup(PastOrder apiPastOrder, IPrintingDevice printingDevice) {
            // Markup is generated without reference to a device. The device-specific formatting is
            // applied in a second step by PrinterService.
            var generatedMarkup = PrintManager.Instance.GetCashMemoChequeMarkup(apiPastOrder.ToPastOrderDto());

            var preparedMarkup = PrinterService.FormatDocumentOnPrintingDevice(printingDevice, generatedMarkup);

            return preparedMarkup;
        }

        /// <summary>
        /// Сброс счётчика заказов
        /// </summary>
        /// <exception cref="InvalidOperationException">Имеются сессии, всем сессии нужно быть закрытыми, чтобы сбросить счётчик</exception>
        private void ResetOrderCounter() {
            // Any existing cafe session blocks the reset. The message lists each session's number,
            // id, open date and cash register name and id.
            var sessions = Services.FrontEntities.GetAll<ICafeSession>();
            if(sessions.Any()) {
                throw new InvalidOperationException(
                    $"Order counter can`t be reset, because there are {sessions.Count} another sessions: " +
                    $"{sessions.Select(s => $"#{s.Number} ({s.Id}) opened {s.OpenDate} on “{s.CashRegister.FriendlyName}” ({s.CashRegister.Id})").Join(", ")}");
            }

            // Failure is logged and rethrown with throw;, which keeps the original exception and
            // stack trace rather than wrapping it.
            try {
                Services.MainCashInfo.ResetOrderCounter();
            } catch(Exception ex) {
                Log.Error($"Could not reset order counter.", ex);
                throw;
            }

            // The event carrying the host terminal's AgentId and the info log line are reached
            // only after a successful reset.
            Services.FrontEvents.FireOrderCounterHasBeenResetViaApi(GetHostTerminal().AgentId);
            Log.Info("The order counter has been reset.");
        }

        private static Dictionary<IAdditionalCurrency, decimal> GetCurrencyRates(DateTime? date) {
            // A null date means the local current time from DateTime.Now. Each currency key is
            // projected to the API's IAdditionalCurrency by a new Projector, and the rate values
            // are copied unchanged.
            var dateToUse = date ?? DateTime.Now;
            return ServiceFactory.Instance.CurrencyRates.GetCurrencyRates(dateToUse)
                .ToDictionary(x => new Data.Projector().CreateFrom(x.Key), x => x.Value);
        }

        /// <summary>
        /// Uses the same key projection as GetCurrencyRates. Which rates are returned, current or
        /// fixed on the order, is decided by the CurrencyRates service for the given order.
        /// </summary>
        private static Dictionary<IAdditionalCurrency, decimal> GetCurrentOrFixedCurrencyRates(Brarovo.CashServer.Services.Data.Orders.IBaseOrder order) {
            return ServiceFactory.Instance.CurrencyRates.GetCurrentOrFixedCurrencyRates(order)
                .ToDictionary(x => new Data.Projector().CreateFrom(x.Key), x => x.Value);
        }

        #endregion
    }
}
