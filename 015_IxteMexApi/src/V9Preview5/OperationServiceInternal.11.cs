/*
 * Connects the internal operation-service interface used by the front api server's internal
 * services to the server's domain operations. Each explicit interface member follows the same
 * steps: a start trace, argument checks, and, where needed, a refusal when the instance belongs to
 * a notification event handler. It then converts API objects into their server "source"
 * counterparts and calls the same-named class member inside a PreventDisposing scope. Most members
 * also write a debug line with the calling plugin's name, and domain results are projected back to
 * API types with a Projector. Private helpers convert product/size tuples and compute availability
 * left after stop-list amounts. A nested lock holder keeps a lock held when it is disposed.
 */
namespace IxteMex.Api.V9Preview5
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Brarovo.Data;
    using IxteMex.Api.Data.Assortment;
    using IxteMex.Api.Data.Brd;
    using IxteMex.Api.Data.Common;
    using IxteMex.Api.Data.Communication.Sales.Documents;
    using IxteMex.Api.Data.ComponentAccounting;
    using IxteMex.Api.Data.DataTransferObjects;
    using IxteMex.Api.Data.Density;
    using IxteMex.Api.Data.Device;
    using IxteMex.Api.Data.Device.Online;
    using IxteMex.Api.Data.Device.Settings;
    using IxteMex.Api.Data.Device.Tasks;
    using IxteMex.Api.Data.Discounts;
    using IxteMex.Api.Data.Fiscal;
    using IxteMex.Api.Data.Integration;
    using IxteMex.Api.Data.Kitchen;
    using IxteMex.Api.Data.Loyalty;
    using IxteMex.Api.Data.Orders;
    using IxteMex.Api.Data.Organization;
    using IxteMex.Api.Data.Organization.HumanResources;
    using IxteMex.Api.Data.Organization.Sections;
    using IxteMex.Api.Data.Organization.Units;
    using IxteMex.Api.Data.Organization.Venue;
    using IxteMex.Api.Data.Payments;
    using IxteMex.Api.Data.Print;
    using IxteMex.Api.Data.Security;
    using IxteMex.Api.Data.Services;
    using IxteMex.Api.Data.View;
    using IxteMex.Api.Data.View.Filtering.Sales;
    using IxteMex.Api.Data.View.Sales;
    using IxteMex.Api.Data.Views.Visualization;
    using IxteMex.Api.Data.Voice;
    using IxteMex.Api.Exceptions;
    using IxteMex.Api.Extensions;
    using IxteMex.Api.V9Preview5.Data;
    using IxteMex.Api.V9Preview5.Data.Communication.Sales.Documents;
    using IxteMex.Api.V9Preview5.Data.Kitchen;
    using IxteMex.Api.V9Preview5.Data.Orders.Documents;
    using IxteMex.Api.V9Preview5.Extensions;
    using IxteMex.Api.V9Preview5.Services;
    using Brarovo.Framework.Common;
    using Brarovo.Framework.Common.Log;

    #region Type alias

    using CashServer = CashServer.Services.Data;

    #endregion

    /// <summary>
    /// Скрытый интерфейс сервиса операций от внутренних сервисов сервера front api
    /// </summary>
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region Class fields

        /// <summary>
        /// One logger is shared by all instances, so with Trace enabled every member below logs its
        /// start, its argument values and its end.
        /// </summary>
        private static readonly log4net.ILog Log = LogFactory.Instance.GetLogger<OperationServiceInternal>();

        #endregion

        #region IOperationServiceInternal

        /// <summary>
        /// Adds or updates external data on a kitchen order and on its cooking items in one call.
        /// Only the order is required. The two dictionaries go unchecked to the overload, which
        /// receives the domain order in place of the API order.
        /// </summary>
        void IOperationServiceInternal.ComplexAddOrUpdateKitchenOrderAndItemsExternalData(IKitchenOrder order,
            IDictionary<string, ExternalDataItem> orderExternalData,
            IDictionary<IKitchenOrderCookingItem, IDictionary<string, ExternalDataItem>> itemsExternalData)
        {
            Log.Trace(
                $"Start method {nameof(IOperationServiceInternal.ComplexAddOrUpdateKitchenOrderAndItemsExternalData)} with argument(s) order={order} orderExternalData={orderExternalData} itemsExternalData={itemsExternalData} ");

            // The check runs before GetKitchenOrderSource, so a missing order surfaces as
            // ArgumentNullException naming the parameter and not as a failure inside the
            // conversion.
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            // The conversion runs before the scope is entered, so its failures are thrown outside
            // PreventDisposing.
            var domainOrder = GetKitchenOrderSource(order);

            // The delegated work and the end trace both run inside the scope. If the call throws,
            // the exception propagates and the end trace is not written.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation",
                    plugin.Name,
                    nameof(IOperationServiceInternal.ComplexAddOrUpdateKitchenOrderAndItemsExternalData));

                // Explicit interface members cannot be reached by an unqualified name, so this
                // call binds to the class's own overload taking the domain order and does not
                // recurse.
                ComplexAddOrUpdateKitchenOrderAndItemsExternalData(domainOrder, orderExternalData, itemsExternalData);

                Log.Trace($"End method {nameof(IOperationServiceInternal.ComplexAddOrUpdateKitchenOrderAndItemsExternalData)}");
            }
        }

        /// <summary>
        /// Mirrors the add/update member and removes external data by key, both on the order and
        /// per cooking item. Only the order is null-checked.
        /// </summary>
        void IOperationServiceInternal.ComplexDeleteKitchenOrderAndItemsExternalData(IKitchenOrder order,
            HashSet<string> orderExternalDataKeys, IDictionary<IKitchenOrderCookingItem, HashSet<string>> itemsExternalDataKeys)
        {
            Log.Trace(
                $"Start method {nameof(IOperationServiceInternal.ComplexDeleteKitchenOrderAndItemsExternalData)} with argument(s) order={order} orderExternalDataKeys={orderExternalDataKeys} itemsExternalDataKeys={itemsExternalDataKeys} ");

            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            var domainOrder = GetKitchenOrderSource(order);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation",
                    plugin.Name,
                    nameof(IOperationServiceInternal.ComplexDeleteKitchenOrderAndItemsExternalData));

                ComplexDeleteKitchenOrderAndItemsExternalData(domainOrder, orderExternalDataKeys, itemsExternalDataKeys);

                Log.Trace($"End method {nameof(IOperationServiceInternal.ComplexDeleteKitchenOrderAndItemsExternalData)}");
            }
        }

        /// <summary>
        /// Prints the cash memo cheque of a past order for the user resolved from credentials. A
        /// null printer is forwarded as null instead of being converted.
        /// </summary>
        void IOperationServiceInternal.PrintCashMemoCheque(PastOrder pastOrder, IPrintingDeviceInfo printer, ICredentials credentials)
        {
            // The start trace lists pastOrder and printer but leaves credentials out of the log
            // text.
            Log.Trace(
                $"Start method {nameof(IOperationServiceInternal.PrintCashMemoCheque)} with argument(s) pastOrder={pastOrder} printer={printer} ");

            // Credentials are checked first, so when both arguments are null the exception names
            // credentials.
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            if (pastOrder == null)
            {
                throw new ArgumentNullException(nameof(pastOrder));
            }

            // Per the message, any value other than None marks the operation service of a
            // notification event handler. Such an instance is refused here, before any conversion
            // or plugin debug line.
            if (extensionPoint != ExtensionPoints.None)
            {
                var message = $"Method “{nameof(IOperationServiceInternal.PrintCashMemoCheque)}” cannot be called using operation service of notification event handler, use default operation service.";
                throw new InvalidOperationException(message);
            }

            var printingDeviceSource = printer != null ? GetPrintingDeviceInfoSource(printer) : null;

            using (PreventDisposing())
            {
                // Unlike the conversions in other members, the user lookup runs inside the
                // PreventDisposing scope.
                var domainUser = GetUser(credentials);

                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.PrintCashMemoCheque));

                PrintCashMemoCheque(domainUser, pastOrder, printingDeviceSource);

                Log.Trace($"End method {nameof(IOperationServiceInternal.PrintCashMemoCheque)}");
            }
        }

        /// <summary>
        /// Builds the markup of a past order's cash memo without printing it. It needs no
        /// credentials and has no extension-point check.
        /// </summary>
        Document IOperationServiceInternal.GetCashMemoMarkup(PastOrder pastOrder, IPrintingDeviceInfo printingDeviceInfo)
        {
            Log.Trace(
                $"Start method {nameof(IOperationServiceInternal.GetCashMemoMarkup)} with argument(s) pastOrder={pastOrder} printingDeviceInfo={printingDeviceInfo} ");

            if (pastOrder == null)
            {
                throw new ArgumentNullException(nameof(pastOrder));
            }

            // A null printingDeviceInfo stays null and is not passed to
            // GetPrintingDeviceInfoSource.
            var printingDeviceInfoSource = printingDeviceInfo == null ? null : GetPrintingDeviceInfoSource(printingDeviceInfo);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.GetCashMemoMarkup));

                var cashMemoMarkup = GetCashMemoMarkup(pastOrder, printingDeviceInfoSource);

                Log.Trace($"End method {nameof(IOperationServiceInternal.GetCashMemoMarkup)} with {cashMemoMarkup}");
                // Returning from inside the using block disposes the scope only after the Document
                // has been produced and captured.
                return cashMemoMarkup;
            }
        }

        /// <summary>
        /// Takes no arguments; the extension-point check is its only guard.
        /// </summary>
        void IOperationServiceInternal.ResetOrderCounter()
        {
            Log.Trace($"Start method {nameof(IOperationServiceInternal.ResetOrderCounter)}");

            if (extensionPoint != ExtensionPoints.None)
            {
                var message = $"Method “{nameof(IOperationServiceInternal.ResetOrderCounter)}” cannot be called using operation service of notification event handler, use default operation service.";
                throw new InvalidOperationException(message);
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.ResetOrderCounter));

                ResetOrderCounter();
                Log.Trace($"End method {nameof(IOperationServiceInternal.ResetOrderCounter)}");
            }
        }

        /// <summary>
        /// Passes orderId straight through, including an empty Guid. There is no extension-point
        /// check and no plugin debug line.
        /// </summary>
        IReadOnlyList<CardLoyaltyDiscount> IOperationServiceInternal.GetCardLoyaltyDiscounts(Guid orderId)
        {
            Log.Trace(
                $"Start method {nameof(IOperationServiceInternal.GetCardLoyaltyDiscounts)} with argument(s) orderId={orderId} ");

            using (PreventDisposing())
            {
                var cardLoyaltyDiscount = GetCardLoyaltyDiscounts(orderId);
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetCardLoyaltyDiscounts)} with {cardLoyaltyDiscount}");

                return cardLoyaltyDiscount;
            }
        }

        /// <summary>
        /// includeExternalData is forwarded unchanged, and the overload's result is returned
        /// without a Projector step.
        /// </summary>
        IReadOnlyCollection<IKitchenOrder> IOperationServiceInternal.GetKitchenOrders(bool includeExternalData)
        {
            Log.Trace(
                $"Start method {nameof(IOperationServiceInternal.GetKitchenOrders)} with argument(s) includeExternalData={includeExternalData} ");

            using (PreventDisposing())
            {
                // The explicit "this." still binds to the class member. The explicit interface
                // implementation is reachable only through an IOperationServiceInternal reference,
                // so this is not recursion.
                var kitchenOrders = this.GetKitchenOrders(includeExternalData);
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetKitchenOrders)} with {kitchenOrders}");
                return kitchenOrders;
            }
        }

        /// <summary>
        /// Finds the kitchen order that belongs to baseOrder and projects the domain result into
        /// the API IKitchenOrder. baseOrder is not null-checked here.
        /// </summary>
        IKitchenOrder IOperationServiceInternal.TryGetKitchenOrderByOrder(IOrder baseOrder)
        {
            Log.Trace(
                $"Start method {nameof(IOperationServiceInternal.TryGetKitchenOrderByOrder)} with argument(s) baseOrder={baseOrder} ");

            using (PreventDisposing())
            {
                // A fresh Projector is created for each call and is used only for this one result.
                var projector = new Projector();
                var kitchenOrder = projector.CreateFrom(TryGetKitchenOrderByOrder(baseOrder));

                Log.Trace($"End method {nameof(IOperationServiceInternal.TryGetKitchenOrderByOrder)} with {kitchenOrder}");
                return kitchenOrder;
            }
        }

        /// <summary>
        /// Returns an observable of string payloads for the named external notification. The name
        /// is forwarded without validation.
        /// </summary>
        IObservable<string> IOperationServiceInternal.GetExternalNotificationSubscription(string subscriptionName)
        {
            Log.Trace(
                $"Start method {nameof(IOperationServiceInternal.GetExternalNotificationSubscription)} with argument(s) subscriptionName={subscriptionName} ");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name,
                    nameof(IOperationServiceInternal.GetExternalNotificationSubscription));

                var externalNotification = GetExternalNotificationSubscription(subscriptionName);
                Log.Trace(
                    $"End method {nameof(IOperationServiceInternal.GetExternalNotificationSubscription)} with {externalNotification}");

                return externalNotification;
            }
        }

        /// <summary>
        /// Forwards both strings unchanged to the overload. Nothing is returned.
        /// </summary>
        void IOperationServiceInternal.InvokeExternalNotification(string subscriptionName, string notificationData)
        {
            Log.Trace(
                $"Start method {nameof(IOperationServiceInternal.InvokeExternalNotification)} with argument(s) subscriptionName={subscriptionName} notificationData={notificationData} ");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name,
                    nameof(IOperationServiceInternal.InvokeExternalNotification));

                InvokeExternalNotification(subscriptionName, notificationData);
                Log.Trace($"End method {nameof(IOperationServiceInternal.InvokeExternalNotification)}");
            }
        }

        /// <summary>
        /// Returns the overload's list of external notification names. The end trace logs the list
        /// object, not its contents.
        /// </summary>
        IReadOnlyList<string> IOperationServiceInternal.GetAllExternalNotificationsNames()
        {
            Log.Trace($"Start method {nameof(IOperationServiceInternal.GetAllExternalNotificationsNames)}");

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name,
                    nameof(IOperationServiceInternal.GetAllExternalNotificationsNames));

                var allExternalNotificationsNames = GetAllExternalNotificationsNames();
                Log.Trace(
                    $"End method {nameof(IOperationServiceInternal.GetAllExternalNotificationsNames)} with {allExternalNotificationsNames}");

                return allExternalNotificationsNames;
            }
        }

        /// <summary>
        /// Records EGAIS mark events for cocktail volumes. Each tuple pairs an excise stamp with an
        /// optional volume. user is required and section is optional, while the tuple collection
        /// and fsRarId are not checked here.
        /// </summary>
        void IOperationServiceInternal.AddEgaisMarkEventForCocktailsVolume(IReadOnlyCollection<(string exciseStamp, int? volume)> egaisUnsealProductData,
            string fsRarId, DateTime chequeDate, IUser user, IRestaurantSection section)
        {
            Log.Trace(
                $"Start method {nameof(IOperationServiceInternal.AddEgaisMarkEventForCocktailsVolume)} with argument(s) egaisUnsealProductData={egaisUnsealProductData} fsRarId={fsRarId} chequeDate={chequeDate} user={user} section={section} ");

            // The user check comes before the extension-point check, so a null user is reported as
            // ArgumentNullException even on a notification-handler instance.
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            if (extensionPoint != ExtensionPoints.None)
            {
                var message = $"Method “{nameof(IOperationServiceInternal.AddEgaisMarkEventForCocktailsVolume)}” cannot be called using operation service of notification event handler, use default operation service.";
                throw new InvalidOperationException(message);
            }

            // User and section are converted before the scope is entered. A null section stays
            // null.
            var userSource = GetUserSource(user);
            var sectionSource = section != null ? GetRestaurantSectionSource(section) : null;

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.AddEgaisMarkEventForCocktailsVolume));

                AddEgaisMarkEventForCocktailsVolume(egaisUnsealProductData, fsRarId, chequeDate, userSource, sectionSource);

                Log.Trace($"End method {nameof(IOperationServiceInternal.AddEgaisMarkEventForCocktailsVolume)}");
            }
        }

        /// <summary>
        /// Returns the alcohol marking nomenclature. It is refused on a notification-handler
        /// instance.
        /// </summary>
        IReadOnlyCollection<AlcoholMarkingProduct> IOperationServiceInternal.GetAlcoholMarkingPluginNomenclature()
        {
            Log.Trace($"Start method {nameof(IOperationServiceInternal.GetAlcoholMarkingPluginNomenclature)}");

            if (extensionPoint != ExtensionPoints.None)
            {
                var message = $"Method “{nameof(IOperationServiceInternal.GetAlcoholMarkingPluginNomenclature)}” cannot be called using operation service of notification event handler, use default operation service.";
                throw new InvalidOperationException(message);
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.GetAlcoholMarkingPluginNomenclature));

                var alcoholMarkingPluginNomenclature = GetAlcoholMarkingPluginNomenclature();
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetAlcoholMarkingPluginNomenclature)} with {alcoholMarkingPluginNomenclature}");

                return alcoholMarkingPluginNomenclature;
            }
        }

        /// <summary>
        /// Each tuple carries a cooking dish id, an optional volume, an excise stamp, a cheque item
        /// identifier and an amount. Every reference-type argument is required. date is a value
        /// type and needs no check.
        /// </summary>
        void IOperationServiceInternal.AddEventToProcessProductDatasIntoClosed(IReadOnlyList<(Guid cookingDishId, int? volume, string exciseStamp, string chequeItemIdentifier, decimal amount)> productDatas, string fsRarId,
            DateTime date, IUser user, string cashRegisterNumber, string shift, string chequeNumber)
        {
            // productDatas?.Count() keeps the trace itself from throwing on null, so the caller
            // sees the ArgumentNullException below. With three tuples the trace reads "within 3
            // items".
            Log.Trace(
                $"Start method {nameof(IOperationServiceInternal.AddEventToProcessProductDatasIntoClosed)} with argument(s) productDatas within {productDatas?.Count()} items fsRarId={fsRarId} date={date} user={user} cashRegisterNumber={cashRegisterNumber} shift={shift} chequeNumber={chequeNumber} ");

            if (productDatas == null)
            {
                throw new ArgumentNullException(nameof(productDatas));
            }

            if (fsRarId == null)
            {
                throw new ArgumentNullException(nameof(fsRarId));
            }

            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            if (cashRegisterNumber == null)
            {
                throw new ArgumentNullException(nameof(cashRegisterNumber));
            }

            if (shift == null)
            {
                throw new ArgumentNullException(nameof(shift));
            }

            if (chequeNumber == null)
            {
                throw new ArgumentNullException(nameof(chequeNumber));
            }

            // All argument checks run before this check, so a null argument is reported as
            // ArgumentNullException whatever the extension point.
            if (extensionPoint != ExtensionPoints.None)
            {
                var message =
                    $"Method “{nameof(IOperationServiceInternal.AddEventToProcessProductDatasIntoClosed)}” cannot be called using operation service of notification event handler, use default operation service.";
                throw new InvalidOperationException(message);
            }

            // Only the user needs converting. The strings, date and tuples are forwarded as given.
            var userSource = GetUserSource(user);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation",
                    plugin.Name,
                    nameof(IOperationServiceInternal.AddEventToProcessProductDatasIntoClosed));

                AddEventToProcessProductDatasIntoClosed(productDatas, fsRarId, date, userSource, cashRegisterNumber, shift, chequeNumber);
                Log.Trace($"End method {nameof(IOperationServiceInternal.AddEventToProcessProductDatasIntoClosed)}");
            }
        }

        /// <summary>
        /// Forwards currentGroupMode and projects each domain table into the API ITable.
        /// </summary>
        IReadOnlyList<ITable> IOperationServiceInternal.GetTables(bool currentGroupMode)
        {
            Log.Trace($"Start method {nameof(IOperationServiceInternal.GetTables)} with argument(s) currentGroupMode={currentGroupMode} ");

            using (PreventDisposing())
            {
                var projector = new Projector();
                // ToList runs every CreateFrom while the scope is still open. Returning the lazy
                // Select would defer the projection until the caller enumerates, after the scope
                // has been disposed.
                var tables = GetTables(currentGroupMode).Select(e => projector.CreateFrom(e)).ToList();

                // Only the count is logged, for example "with 12 items", not the tables
                // themselves.
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetTables)} with {tables.Count()} items");
                return tables;
            }
        }

        /// <summary>
        /// Passes the stamps and fsRarId unchecked to the overload. The member is void, so no
        /// result from the check comes back to the caller.
        /// </summary>
        void IOperationServiceInternal.ExistsEgaisMarkInfo(IReadOnlyCollection<string> exciseStamps, string fsRarId)
        {
            Log.Trace(
                $"Start method {nameof(IOperationServiceInternal.ExistsEgaisMarkInfo)} with argument(s) exciseStamps={exciseStamps} fsRarId={fsRarId} ");

            if (extensionPoint != ExtensionPoints.None)
            {
                var message = $"Method “{nameof(IOperationServiceInternal.ExistsEgaisMarkInfo)}” cannot be called using operation service of notification event handler, use default operation service.";
                throw new InvalidOperationException(message);
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.ExistsEgaisMarkInfo));

                ExistsEgaisMarkInfo(exciseStamps, fsRarId);
                Log.Trace($"End method {nameof(IOperationServiceInternal.ExistsEgaisMarkInfo)}");
            }
        }

        /// <summary>
        /// Returns the overload's answer on whether the main cash is connected. It is refused on a
        /// notification-handler instance.
        /// </summary>
        bool IOperationServiceInternal.IsMainCashConnected()
        {
            Log.Trace($"Start method {nameof(IOperationServiceInternal.IsMainCashConnected)}");

            if (extensionPoint != ExtensionPoints.None)
            {
                var message =
                    $"Method “{nameof(IOperationServiceInternal.IsMainCashConnected)}” cannot be called using operation service of notification event handler, use default operation service.";
                throw new InvalidOperationException(message);
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation",
                    plugin.Name,
                    nameof(IOperationServiceInternal.IsMainCashConnected));

                var mainCashConnected = IsMainCashConnected();
                Log.Trace($"End method {nameof(IOperationServiceInternal.IsMainCashConnected)} with {mainCashConnected}");

                return mainCashConnected;
            }
        }

        /// <summary>
        /// Same guard and flow as IsMainCashConnected, but it returns the answer of the presence
        /// overload.
        /// </summary>
        bool IOperationServiceInternal.IsMainCashPresent()
        {
            Log.Trace($"Start method {nameof(IOperationServiceInternal.IsMainCashPresent)}");

            if (extensionPoint != ExtensionPoints.None)
            {
                var message =
                    $"Method “{nameof(IOperationServiceInternal.IsMainCashPresent)}” cannot be called using operation service of notification event handler, use default operation service.";
                throw new InvalidOperationException(message);
            }

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(IOperationServiceInternal.IsMainCashPresent));

                var mainCashPresent = IsMainCashPresent();
                Log.Trace($"End method {nameof(IOperationServiceInternal.IsMainCashPresent)} with {mainCashPresent}");

                return mainCashPresent;
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Converts a product/size pair to source form. The product is always converted, while a
        /// null size stays null instead of reaching GetProductSizeSource.
        /// </summary>
        private (CashServer.IProduct, CashServer.IProductSize) ConvertProductSizeItemToSource((IProduct Product, IProductSize ProductSize) pws)
        {
            return (Product: GetProductSource(pws.Product), ProductSize: pws.ProductSize != null ? GetProductSizeSource(pws.ProductSize) : null);
        }

        /// <summary>
        /// Same conversion for product/size/amount triples. Amount is carried through unchanged.
        /// </summary>
        private (CashServer.IProduct, CashServer.IProductSize, decimal) ConvertDecimalItemToSource((IProduct Product, IProductSize ProductSize, decimal Amount) psa)
        {
            return (Product: GetProductSource(psa.Product), ProductSize: psa.ProductSize != null ? GetProductSizeSource(psa.ProductSize) : null, psa.Amount);
        }

        /// <summary>
        /// Turns a pair into the same triple shape as ConvertDecimalItemToSource, with Amount set
        /// to 0.
        /// </summary>
        private (CashServer.IProduct, CashServer.IProductSize, decimal) ConvertProductSizeItemWithZeroDecimalToSource((IProduct Product, IProductSize ProductSize) psa)
        {
            return (Product: GetProductSource(psa.Product), ProductSize: psa.ProductSize != null ? GetProductSizeSource(psa.ProductSize) : null, Amount: Decimal.Zero);
        }

        /// <summary>
        /// For a product/size key and its amount, computes what is left after subtracting stop-list
        /// amounts. The product-level figure uses the stop-list amount with no size. The size-level
        /// figure uses the amount for that exact size.
        /// </summary>
        private (ProductAndSize Key, decimal? ProductImmediatelyAvailable, decimal? ProductSizeImmediatelyAvailable) ConvertDecimalToNullableDecimalImmutableItemToSource(KeyValuePair<ProductAndSize, decimal> pair)
        {
            var key = pair.Key;
            var value = pair.Value;
            // A null result means the stop list has no amount for the product.
            // productImmediatelyAvailable is then null, not the full value.
            var productAmount = Services.StopList.GetAmount(GetProductSource(pair.Key.Product), null);

            // Worked numbers: value 10 with stop-list amount 4 gives 6. Nothing clamps the result,
            // so value 10 with amount 12 gives -2.
            decimal? productImmediatelyAvailable = productAmount != null ? value - productAmount : (decimal?)null;
            // Computed only when the key has a size. decimal minus decimal? is lifted, so a null
            // size-level stop-list amount also yields null. For example, value 5 with size amount
            // 2 gives 3.
            decimal? productSizeImmediatelyAvailable = pair.Key.ProductSize != null
                                                           ? pair.Value - Services.StopList.GetAmount(GetProductSource(pair.Key.Product),
                                         GetProductSizeSource(pair.Key.ProductSize))
                                                           : (decimal?)null;

            return (key, productImmediatelyAvailable, productSizeImmediatelyAvailable);
        }

        /// <summary>
        /// Thin wrapper over GetCitySource with a single-argument shape.
        /// </summary>
        private CashServer.ICity ConvertCityToSource(ICity o)
        {
            return GetCitySource(o);
        }

        #endregion

        #region Nested type: UnreleasableLockHolder

        /// <summary>
        /// Stands in for a successful lock holder, but its Dispose does nothing. Disposing the
        /// wrapper, for example at the end of a using block, leaves the underlying lock in place.
        /// </summary>
        private sealed class UnreleasableLockHolder : CashServer.LockInfo.ILockHolder
        {
            /// <summary>
            /// Only a non-null holder that reports a successful lock can be wrapped. Its
            /// locked-objects token is copied once, here.
            /// </summary>
            public UnreleasableLockHolder(CashServer.LockInfo.ILockHolder underlyingLockHolder)
            {
                if (underlyingLockHolder == null)
                {
                    throw new ArgumentNullException("underlyingLockHolder");
                }
                // Refusing unsuccessful holders keeps the constant true reported by IsSuccessLock
                // accurate.
                if (!underlyingLockHolder.IsSuccessLock)
                {
                    throw new ArgumentException("Cannot create unreleasable wrapper for unsuccessful lock holder.");
                }
                // No reference to the underlying holder is kept, so the wrapper has no way to
                // release it later.
                LockedObjects = underlyingLockHolder.LockedObjects;
            }

            public bool IsSuccessLock
            {
                // Always true. This holds because the constructor rejects holders whose lock did
                // not succeed.
                get { return true; }
            }

            /// <summary>
            /// The private setter is assigned only in the constructor, so the token never changes
            /// after wrapping.
            /// </summary>
            public CashServer.LockInfo.ILockedObjectsToken LockedObjects { get; private set; }

            /// <summary>
            /// Calling this any number of times has no effect on the lock or on LockedObjects.
            /// </summary>
            public void Dispose()
            {
                // do not release
            }
        }

        #endregion
    }
}
