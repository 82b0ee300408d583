/*
 * Explicit implementations of the V7 plugin operation-service interface, each a thin wrapper
 * around a same-named internal member of this partial class or a service reached through Services.
 * Every wrapper follows one sequence: decide once whether trace logging is on and, if so, make a
 * per-call GUID that pairs its Start and End trace entries; check arguments; turn incoming API
 * objects into internal sources; enter the PreventDisposing scope; record a telemetry metric
 * tagged with API version "V7" and the plugin's name and version; run the internal operation;
 * convert internal results into API objects with a fresh Data.Projector; then trace End. The
 * wrappers share the plugin and extensionPoint fields, which identify the calling plugin and the
 * service instance it is using. Argument checks and source lookups run before the scope and before
 * telemetry, so a call rejected there records no metric.
 */
extern alias IxteMexApiV7;
using System;

using Brarovo.Framework.Common.Log;
using IxteMex.Api.V7;

using v7 = IxteMex.Api;

namespace IxteMex.Api.V7
{
    using IxteMexApiV7::IxteMex.Api;
    internal sealed partial class OperationServiceInternal : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Печатает чек осуществлённого заказа на доставку.
        /// Чек печатается на стандартном принтере чеков и согласно настроек шаблона документа, установленном в настройках RMS-заведения.
        /// Если документ не настроен класть в секцию печати чеков, то он будет напечатан принудительно.
        /// </summary>
        /// <param name="credentials">Учётные данные сотрудника, от имени которого выполняется операция.</param>
        /// <param name="delivery">Заказ на доставку.</param>
        /// <exception cref="ArgumentNullException">Входной параметр null.</exception>
        /// <exception cref="ArgumentException">Входной параметр имеет недопустимое значение.</exception>
        /// <exception cref="Extensions.FaultException">Выполнение операции завершилось с ошибкой.</exception>
        void IOperationServiceInternal.PrintDeliveryBill(IxteMexApiV7::IxteMex.Api.Data.Security.ICredentials credentials, IxteMexApiV7::IxteMex.Api.Data.Orders.IDeliveryOrder delivery)
        {
            // The trace level is read once and kept in a local, so the Start and End entries of
            // one call are either both written or both skipped, even if the level changes while
            // the call runs.
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // The GUID only tags this call's trace entries so that concurrent calls can be told
            // apart; when tracing is off an empty string is stored instead and never used.
            string callGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                // The null-conditional delivery?.Id lets this Start entry be written before the
                // null checks below, so a null delivery is logged with an empty Id and the caller
                // still gets ArgumentNullException rather than NullReferenceException.
                Log.Trace($"Start method {nameof(v7.IOperationServiceInternal.PrintDeliveryBill)} from plugin “{plugin.Name}” with argument(s) {nameof(delivery)}=\"{delivery?.Id}\" ({callGuid})");
            }

            // Credentials are checked first, so when both arguments are null the exception names
            // credentials.
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            if (delivery == null)
            {
                throw new ArgumentNullException(nameof(delivery));
            }

            // Only a service whose extensionPoint is the enum's default value may print; any other
            // value is treated as a notification event handler's service and rejected before any
            // lookup or telemetry.
            if (extensionPoint != default(ExtensionPoints))
            {
                throw new InvalidOperationException($"Method “{nameof(v7.IOperationServiceInternal.PrintDeliveryBill)}” cannot be called using operation service of notification event handler, use default operation service.");
            }

            // The API order is mapped to its internal source before the scope is entered, so a
            // failure in GetDeliveryOrderSource throws with no metric recorded and no End trace.
            var deliverySource = GetDeliveryOrderSource(delivery);
            // The scope from PreventDisposing covers the metric, the user lookup, the operation
            // and the End trace, and the using statement disposes it on leaving the block,
            // including when the operation throws.
            using (PreventDisposing())
            {
                // The metric is recorded before the operation runs, so it counts attempts that got
                // past validation, including ones that later fail.
                Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.print_delivery_bill", new System.Collections.Generic.Dictionary<string, object> { { "brarovo.api_version", "V7" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
                // Credentials are resolved to a user inside the scope; a failure here ends the
                // call with the metric already recorded but nothing printed.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintDeliveryBill operation", plugin.Name);
                // Because the interface method is implemented explicitly, this unqualified call
                // cannot bind back to it; it resolves to the class member taking the user and the
                // internal delivery source.
                PrintDeliveryBill(user, deliverySource);
                // The End entry is reached only when the operation returns normally, so a Start
                // entry with no End entry under the same GUID marks a call that threw.
                if (isTraceEnabled)
                {
                    Log.Trace($"End method {nameof(v7.IOperationServiceInternal.PrintDeliveryBill)} from plugin “{plugin.Name}” ({callGuid})");
                }
            }
        }

        /// <summary>
        /// Меняет текст и оценки доставки.
        /// </summary>
        /// <param name="DeliveryId">Id заказа на доставку</param>
        /// <param name="OpinionComment">Текст оценки, может быть пустым</param>
        /// <param name="Marks">Оценки, в качестве ключа выступает id QuestionaryQuestion, в качестве значения - оценка покупателя
        /// Данный список может быть пуст.</param>
        /// <exception cref="ArgumentNullException">Входной параметр null.</exception>
        /// <exception cref="Extensions.FaultException">Выполнение операции завершилось с ошибкой.</exception>
        void v7.IOperationServiceInternal.ChangeDeliveryOpinion(Guid DeliveryId, string OpinionComment, System.Collections.Generic.IDictionary<Guid, int> Marks)
        {
            // Unlike PrintDeliveryBill, this wrapper checks neither its arguments nor the
            // extensionPoint, so it works from any service instance and passes nulls straight to
            // the internal ChangeDeliveryOpinion.
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                // OpinionComment is written in full at trace level, while Marks goes through its
                // own ToString, which for a standard Dictionary prints the type name rather than
                // the key-value pairs.
                Log.Trace($"Start method {nameof(v7.IOperationServiceInternal.ChangeDeliveryOpinion)} from plugin “{plugin.Name}” with argument(s) DeliveryId=\"{DeliveryId}\" OpinionComment=\"{OpinionComment}\" Marks=\"{Marks}\" ({callGuid})");
            }

            using (PreventDisposing())
            {
                Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.change_delivery_opinion", new System.Collections.Generic.Dictionary<string, object> { { "brarovo.api_version", "V7" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
                Log.DebugFormat("Plugin “{0}” is calling ChangeDeliveryOpinion operation", plugin.Name);
                // The Guid, comment and marks are passed through unchanged; empty text and an
                // empty marks dictionary are handed on as they are.
                ChangeDeliveryOpinion(DeliveryId, OpinionComment, Marks);
                if (isTraceEnabled)
                {
                    Log.Trace($"End method {nameof(v7.IOperationServiceInternal.ChangeDeliveryOpinion)} from plugin “{plugin.Name}” ({callGuid})");
                }
            }
        }

        /// <summary>
        /// Возвращает оффлайн-уникальный идентификатор устройства, на котором запущена заданная копия Front.
        /// Требует подключения к серверу.
        /// </summary>
        /// <returns>Оффлайн-уникальный идентификатор устройства.</returns>
        /// <exception cref="Extensions.FaultException">Выполнение операции завершилось с ошибкой.</exception>
        System.Guid v7.IOperationServiceInternal.GetHostAgentId()
        {
            // Takes no arguments, so nothing is checked before the scope; the result is a Guid
            // value and needs no projection.
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method {nameof(v7.IOperationServiceInternal.GetHostAgentId)} from plugin “{plugin.Name}” ({callGuid})");
            }

            using (PreventDisposing())
            {
                Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_host_agent_id", new System.Collections.Generic.Dictionary<string, object> { { "brarovo.api_version", "V7" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
                // This resolves to the class's own parameterless GetHostAgentId, not to this
                // explicit interface implementation, so it does not recurse.
                var result = GetHostAgentId();
                if (isTraceEnabled)
                {
                    // The Guid is formatted with its default ToString in the End entry, so the id
                    // itself appears in the trace log.
                    Log.Trace($"End method {nameof(v7.IOperationServiceInternal.GetHostAgentId)} from plugin “{plugin.Name}” with {result} ({callGuid})");
                }

                return result;
            }
        }

        /// <summary>
        /// Возвращает информацию о Terminal'e, ассоциированном с текущим запущенным экземпляром Front.
        /// Требует подключения к серверу.
        /// </summary>
        /// <returns>Данные о Terminal'e, на котором запущен текущий запущенный экземпляр Front.</returns>
        /// <exception cref="Extensions.FaultException">Выполнение операции завершилось с ошибкой.</exception>
        IxteMexApiV7::IxteMex.Api.Data.Organization.ITerminal v7.IOperationServiceInternal.GetHostTerminal()
        {
            // Same wrapper pattern, with the internal terminal converted into the API-facing type
            // before it is returned.
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method {nameof(v7.IOperationServiceInternal.GetHostTerminal)} from plugin “{plugin.Name}” ({callGuid})");
            }

            using (PreventDisposing())
            {
                Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_host_terminal", new System.Collections.Generic.Dictionary<string, object> { { "brarovo.api_version", "V7" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
                // A new Projector is made on each call, so no converted objects are shared between
                // calls.
                var projector = new Data.Projector();
                // The internal terminal is fetched and projected inside the scope, so any
                // exception from either step leaves the call without an End entry.
                var result = projector.CreateFrom(GetHostTerminal());
                if (isTraceEnabled)
                {
                    Log.Trace($"End method {nameof(v7.IOperationServiceInternal.GetHostTerminal)} from plugin “{plugin.Name}” with {result} ({callGuid})");
                }

                return result;
            }
        }

        /// <summary>
        /// Возвращает информацию обо всех доступных в системе Terminal'ах.
        /// Требует подключения к серверу.
        /// </summary>
        /// <returns>Список данных обо всех доступных в системе Terminal'ах.</returns>
        /// <exception cref="Extensions.FaultException">Выполнение операции завершилось с ошибкой.</exception>
        System.Collections.Generic.IReadOnlyList<IxteMexApiV7::IxteMex.Api.Data.Organization.ITerminal> v7.IOperationServiceInternal.GetTerminals()
        {
            // Returns every terminal the internal GetTerminals yields, each converted into the API
            // type.
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method {nameof(v7.IOperationServiceInternal.GetTerminals)} from plugin “{plugin.Name}” ({callGuid})");
            }

            using (PreventDisposing())
            {
                Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_terminals", new System.Collections.Generic.Dictionary<string, object> { { "brarovo.api_version", "V7" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
                var projector = new Data.Projector();
                // Select alone is lazy; ToList forces each projection to run now, while the scope
                // is still held, and gives a concrete list whose Count can be logged. For example,
                // three internal terminals yield a three-item list and the End entry reads "with 3
                // items"; an empty source gives an empty list and "with 0 items".
                var result = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(GetTerminals(), (e) => projector.CreateFrom(e)));
                if (isTraceEnabled)
                {
                    Log.Trace($"End method {nameof(v7.IOperationServiceInternal.GetTerminals)} from plugin “{plugin.Name}” with {result.Count} items ({callGuid})");
                }

                // The List is returned through the IReadOnlyList return type; the caller receives
                // this call's own list.
                return result;
            }
        }

        /// <summary>
        /// Возвращает настройки текущего запущенного экземпляра Front.
        /// Требует подключения к серверу.
        /// </summary>
        /// <returns>Настройки текущего запущенного экземпляра Front.</returns>
        /// <exception cref="Extensions.FaultException">Выполнение операции завершилось с ошибкой.</exception>
        IxteMexApiV7::IxteMex.Api.Data.Organization.IHostTerminalSettings v7.IOperationServiceInternal.GetHostTerminalSettings()
        {
            // Here the internal settings object is returned without passing through a Projector,
            // unlike the other single-object getters here.
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method {nameof(v7.IOperationServiceInternal.GetHostTerminalSettings)} from plugin “{plugin.Name}” ({callGuid})");
            }

            using (PreventDisposing())
            {
                Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_host_terminal_settings", new System.Collections.Generic.Dictionary<string, object> { { "brarovo.api_version", "V7" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
                // Resolves to the class's parameterless GetHostTerminalSettings; its result goes
                // straight to the caller.
                var result = GetHostTerminalSettings();
                if (isTraceEnabled)
                {
                    Log.Trace($"End method {nameof(v7.IOperationServiceInternal.GetHostTerminalSettings)} from plugin “{plugin.Name}” with {result} ({callGuid})");
                }

                return result;
            }
        }

        /// <summary>
        /// Возвращает список точек продаж, доступных для Hall на текущем запущенном экземпляре Front.
        /// Требует подключения к серверу.
        /// </summary>
        /// <returns>Список точек продаж, доступных для Hall на текущем запущенном экземпляре Front.</returns>
        /// <exception cref="Extensions.FaultException">Выполнение операции завершилось с ошибкой.</exception>
        System.Collections.Generic.IReadOnlyList<IxteMexApiV7::IxteMex.Api.Data.Organization.IPointOfSale> v7.IOperationServiceInternal.GetHostTerminalPointsOfSale()
        {
            // Reads the points of sale from Services.LocalDevices rather than from an internal
            // member of this class.
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method {nameof(v7.IOperationServiceInternal.GetHostTerminalPointsOfSale)} from plugin “{plugin.Name}” ({callGuid})");
            }

            using (PreventDisposing())
            {
                Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_host_terminal_points_of_sale", new System.Collections.Generic.Dictionary<string, object> { { "brarovo.api_version", "V7" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
                var projector = new Data.Projector();
                // AsEnumerable only changes the static type so the LINQ Select overload applies;
                // the points of sale are then projected one by one and gathered into a list inside
                // the scope.
                var result = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select((System.Linq.Enumerable.AsEnumerable(Services.LocalDevices.PointsOfSale)), (e) => projector.CreateFrom(e)));
                if (isTraceEnabled)
                {
                    // Only the item count is logged at End, not the items themselves, matching the
                    // other list-returning wrappers.
                    Log.Trace($"End method {nameof(v7.IOperationServiceInternal.GetHostTerminalPointsOfSale)} from plugin “{plugin.Name}” with {result.Count} items ({callGuid})");
                }

                return result;
            }
        }

        /// <summary>
        /// Возвращает информацию о TerminalsGroup'е, ассоциированном с текущим запущенным экземпляром Front.
        /// Требует подключения к серверу.
        /// </summary>
        /// <returns>Данные о TerminalsGroup'е, на котором запущен текущий запущенный экземпляр Front.</returns>
        /// <exception cref="Extensions.FaultException">Выполнение операции завершилось с ошибкой.</exception>
        IxteMexApiV7::IxteMex.Api.Data.Organization.ITerminalsGroup v7.IOperationServiceInternal.GetHostTerminalsGroup()
        {
            // Same pattern as GetHostTerminal, returning the terminals group projected into the
            // API type.
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method {nameof(v7.IOperationServiceInternal.GetHostTerminalsGroup)} from plugin “{plugin.Name}” ({callGuid})");
            }

            using (PreventDisposing())
            {
                Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_host_terminals_group", new System.Collections.Generic.Dictionary<string, object> { { "brarovo.api_version", "V7" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
                var projector = new Data.Projector();
                // The internal group is fetched and converted inside the scope with a Projector
                // made for this call.
                var result = projector.CreateFrom(GetHostTerminalsGroup());
                if (isTraceEnabled)
                {
                    Log.Trace($"End method {nameof(v7.IOperationServiceInternal.GetHostTerminalsGroup)} from plugin “{plugin.Name}” with {result} ({callGuid})");
                }

                return result;
            }
        }

        /// <summary>
        /// Возвращает список точек продаж, доступных для указанной группировки.
        /// Требует подключения к серверу.
        /// </summary>
        /// <param name="terminalsGroup">Группировка, для которой требуется получить список точек продаж.</param>
        /// <returns>Список точек продаж, доступных для указанной группировки.</returns>
        /// <exception cref="ArgumentNullException">Входной параметр null.</exception>
        /// <exception cref="Extensions.FaultException">Выполнение операции завершилось с ошибкой.</exception>
        System.Collections.Generic.IReadOnlyList<IxteMexApiV7::IxteMex.Api.Data.Organization.IPointOfSale> v7.IOperationServiceInternal.GetTerminalsGroupPointsOfSale(IxteMexApiV7::IxteMex.Api.Data.Organization.ITerminalsGroup terminalsGroup)
        {
            // Unlike the host-based getters, this one takes a group from the caller and must map
            // it to an internal source first.
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                // terminalsGroup?.Id keeps the Start entry from throwing on a null group, so the
                // check below is what reports it.
                Log.Trace($"Start method {nameof(v7.IOperationServiceInternal.GetTerminalsGroupPointsOfSale)} from plugin “{plugin.Name}” with argument(s) {nameof(terminalsGroup)}=\"{terminalsGroup?.Id}\" ({callGuid})");
            }

            if (terminalsGroup == null)
            {
                throw new ArgumentNullException(nameof(terminalsGroup));
            }

            // The group is mapped to its internal source before the scope; if that mapping throws,
            // no metric is recorded.
            var terminalsGroupSource = GetTerminalsGroupSource(terminalsGroup);
            using (PreventDisposing())
            {
                Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_terminals_group_points_of_sale", new System.Collections.Generic.Dictionary<string, object> { { "brarovo.api_version", "V7" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
                var projector = new Data.Projector();
                // Points of sale for the mapped group are projected and materialized with ToList
                // inside the scope; an empty result yields an empty list.
                var result = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(GetTerminalsGroupPointsOfSale(terminalsGroupSource), (e) => projector.CreateFrom(e)));
                if (isTraceEnabled)
                {
                    Log.Trace($"End method {nameof(v7.IOperationServiceInternal.GetTerminalsGroupPointsOfSale)} from plugin “{plugin.Name}” with {result.Count} items ({callGuid})");
                }

                return result;
            }
        }

        /// <summary>
        /// Возвращает список секций ресторана, содержащих столы, ассоциированные с указанной группировкой.
        /// Требует подключения к серверу.
        /// </summary>
        /// <param name="terminalsGroup">Группировка, для которой требуется получить список секций ресторана.</param>
        /// <returns>Список данных о секциях ресторана.</returns>
        /// <exception cref="ArgumentNullException">Входной параметр null.</exception>
        /// <exception cref="Extensions.FaultException">Выполнение операции завершилось с ошибкой.</exception>
        System.Collections.Generic.IReadOnlyList<IxteMexApiV7::IxteMex.Api.Data.Organization.Sections.IRestaurantSection> v7.IOperationServiceInternal.GetTerminalsGroupRestaurantSections(IxteMexApiV7::IxteMex.Api.Data.Organization.ITerminalsGroup terminalsGroup)
        {
            // Same shape as GetTerminalsGroupPointsOfSale, but for the group's restaurant
            // sections.
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method {nameof(v7.IOperationServiceInternal.GetTerminalsGroupRestaurantSections)} from plugin “{plugin.Name}” with argument(s) {nameof(terminalsGroup)}=\"{terminalsGroup?.Id}\" ({callGuid})");
            }

            // A null group is rejected after the Start entry but before the source lookup,
            // telemetry and scope.
            if (terminalsGroup == null)
            {
                throw new ArgumentNullException(nameof(terminalsGroup));
            }

            // The internal group source is what the internal GetTerminalsGroupRestaurantSections
            // is given, never the API object itself.
            var terminalsGroupSource = GetTerminalsGroupSource(terminalsGroup);
            using (PreventDisposing())
            {
                Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_terminals_group_restaurant_sections", new System.Collections.Generic.Dictionary<string, object> { { "brarovo.api_version", "V7" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
                var projector = new Data.Projector();
                // Each section is converted by this call's Projector, and ToList makes sure all
                // conversions run before the scope is left.
                var result = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(GetTerminalsGroupRestaurantSections(terminalsGroupSource), (e) => projector.CreateFrom(e)));
                if (isTraceEnabled)
                {
                    Log.Trace($"End method {nameof(v7.IOperationServiceInternal.GetTerminalsGroupRestaurantSections)} from plugin “{plugin.Name}” with {result.Count} items ({callGuid})");
                }

                return result;
            }
        }

        /// <summary>
        /// Возвращает список Terminal'ов, ассоциированных с указанной группировкой.
        /// Требует подключения к серверу.
        /// </summary>
        /// <param name="terminalsGroup">Группировка, для которой требуется получить список Terminal'ов.</param>
        /// <returns>Список данных о Terminal'ах, ассоциированных с указанной группировкой.</returns>
        /// <exception cref="ArgumentNullException">Входной параметр null.</exception>
        /// <exception cref="Extensions.FaultException">Выполнение операции завершилось с ошибкой.</exception>
        System.Collections.Generic.IReadOnlyList<IxteMexApiV7::IxteMex.Api.Data.Organization.ITerminal> v7.IOperationServiceInternal.GetTerminalsGroupTerminals(IxteMexApiV7::IxteMex.Api.Data.Organization.ITerminalsGroup terminalsGroup)
        {
            // Same shape again, returning the terminals that belong to the given group.
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method {nameof(v7.IOperationServiceInternal.GetTerminalsGroupTerminals)} from plugin “{plugin.Name}” with argument(s) {nameof(terminalsGroup)}=\"{terminalsGroup?.Id}\" ({callGuid})");
            }

            // Null groups fail here with ArgumentNullException naming terminalsGroup.
            if (terminalsGroup == null)
            {
                throw new ArgumentNullException(nameof(terminalsGroup));
            }

            // Mapping happens outside the scope, as in the other group-based wrappers.
            var terminalsGroupSource = GetTerminalsGroupSource(terminalsGroup);
            using (PreventDisposing())
            {
                Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_terminals_group_terminals", new System.Collections.Generic.Dictionary<string, object> { { "brarovo.api_version", "V7" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
                var projector = new Data.Projector();
                // Terminals are projected and collected eagerly; the End entry then reports the
                // list's Count.
                var result = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(GetTerminalsGroupTerminals(terminalsGroupSource), (e) => projector.CreateFrom(e)));
                if (isTraceEnabled)
                {
                    Log.Trace($"End method {nameof(v7.IOperationServiceInternal.GetTerminalsGroupTerminals)} from plugin “{plugin.Name}” with {result.Count} items ({callGuid})");
                }

                return result;
            }
        }

        /// <summary>
        /// Возвращает информацию о Restaurant'e, ассоциированном с текущим запущенным экземпляром Front.
        /// Требует подключения к серверу.
        /// </summary>
        /// <returns>Данные о Restaurant'e, на котором запущен текущий запущенный экземпляр Front.</returns>
        /// <exception cref="Extensions.FaultException">Выполнение операции завершилось с ошибкой.</exception>
        IxteMexApiV7::IxteMex.Api.Data.Organization.IRestaurant v7.IOperationServiceInternal.GetHostRestaurant()
        {
            // Returns the restaurant linked to the host, fetched and projected in one step inside
            // the scope.
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method {nameof(v7.IOperationServiceInternal.GetHostRestaurant)} from plugin “{plugin.Name}” ({callGuid})");
            }

            using (PreventDisposing())
            {
                Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_host_restaurant", new System.Collections.Generic.Dictionary<string, object> { { "brarovo.api_version", "V7" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
                var projector = new Data.Projector();
                // The internal restaurant goes through the Projector before it reaches the plugin.
                var result = projector.CreateFrom(GetHostRestaurant());
                if (isTraceEnabled)
                {
                    Log.Trace($"End method {nameof(v7.IOperationServiceInternal.GetHostRestaurant)} from plugin “{plugin.Name}” with {result} ({callGuid})");
                }

                return result;
            }
        }

        /// <summary>
        /// Возвращает информацию о настройках доставки в заведении.
        /// Требует подключения к серверу.
        /// </summary>
        /// <returns>Данные о настройках доставки в заведении.</returns>
        /// <exception cref="Extensions.FaultException">Выполнение операции завершилось с ошибкой.</exception>
        IxteMexApiV7::IxteMex.Api.Data.Organization.IDeliverySettings v7.IOperationServiceInternal.GetHostDeliverySettings()
        {
            // Returns the host's delivery settings in their API form.
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method {nameof(v7.IOperationServiceInternal.GetHostDeliverySettings)} from plugin “{plugin.Name}” ({callGuid})");
            }

            using (PreventDisposing())
            {
                Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_host_delivery_settings", new System.Collections.Generic.Dictionary<string, object> { { "brarovo.api_version", "V7" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
                var projector = new Data.Projector();
                // The internal settings object is converted by the Projector inside the scope.
                var result = projector.CreateFrom(GetHostDeliverySettings());
                if (isTraceEnabled)
                {
                    Log.Trace($"End method {nameof(v7.IOperationServiceInternal.GetHostDeliverySettings)} from plugin “{plugin.Name}” with {result} ({callGuid})");
                }

                return result;
            }
        }

        /// <summary>
        /// Возвращает информацию о настройках доставки точки продаж на клиенте.
        /// Требует подключения к серверу.
        /// </summary>
        /// <returns>Данные о настройках доставки в заведении.</returns>
        /// <exception cref="Extensions.FaultException">Выполнение операции завершилось с ошибкой.</exception>
        IxteMexApiV7::IxteMex.Api.Data.Orders.IFrontDeliverySettings v7.IOperationServiceInternal.GetFrontDeliverySettings()
        {
            // The settings come from a singleton held in Services.FrontEntities, not from an
            // internal member of this class.
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method {nameof(v7.IOperationServiceInternal.GetFrontDeliverySettings)} from plugin “{plugin.Name}” ({callGuid})");
            }

            using (PreventDisposing())
            {
                Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_front_delivery_settings", new System.Collections.Generic.Dictionary<string, object> { { "brarovo.api_version", "V7" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
                var projector = new Data.Projector();
                // GetSingleton is asked for the internal IFrontDeliverySettings type, and the
                // Projector turns that object into the API type returned to the plugin.
                var result = projector.CreateFrom(Services.FrontEntities.GetSingleton<Brarovo.CashServer.Services.Data.IFrontDeliverySettings>());
                if (isTraceEnabled)
                {
                    Log.Trace($"End method {nameof(v7.IOperationServiceInternal.GetFrontDeliverySettings)} from plugin “{plugin.Name}” with {result} ({callGuid})");
                }

                return result;
            }
        }

        /// <summary>
        /// Регестрирует терминал доставки.
        /// </summary>
        /// <param name="deliveryTerminalId">Guid регистрируемого терминала.</param>
        /// <exception cref="Extensions.FaultException">Выполнение операции завершилось с ошибкой.</exception>
        void v7.IOperationServiceInternal.RegisterDeliveryTerminal(Guid deliveryTerminalId)
        {
            // Changes state rather than reading it, and like PrintDeliveryBill is allowed only
            // from the default operation service.
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method {nameof(v7.IOperationServiceInternal.RegisterDeliveryTerminal)} from plugin “{plugin.Name}” with argument(s) {nameof(deliveryTerminalId)}=\"{deliveryTerminalId}\" ({callGuid})");
            }

            // A service with a non-default extensionPoint throws InvalidOperationException here,
            // before the scope and before any metric.
            if (extensionPoint != default(ExtensionPoints))
            {
                throw new InvalidOperationException($"Method “{nameof(v7.IOperationServiceInternal.RegisterDeliveryTerminal)}” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing())
            {
                Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.register_delivery_terminal", new System.Collections.Generic.Dictionary<string, object> { { "brarovo.api_version", "V7" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
                // The Guid is passed to Services.DeliveryTerminals unchanged; this wrapper does
                // not check it, so an empty Guid is also handed on.
                Services.DeliveryTerminals.SetDeliveryTerminalId(deliveryTerminalId);
                if (isTraceEnabled)
                {
                    Log.Trace($"End method {nameof(v7.IOperationServiceInternal.RegisterDeliveryTerminal)} from plugin “{plugin.Name}” ({callGuid})");
                }
            }
        }

        /// <summary>
        /// Попытаться добавить к заказу данные под ключом.
        /// </summary>
        /// <param name="order">Заказ, для которого требуется получить данные.</param>
        /// <param name="key">Ключ для поиска данных.</param>
        /// <returns>Данные под ключом.</returns>
        /// <exception cref="ArgumentNullException">Входной параметр null.</exception>
        /// <exception cref="Extensions.FaultException">Выполнение операции завершилось с ошибкой.</exception>
        string v7.IOperationServiceInternal.TryGetOrderExternalDataByKey(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder order, string key)
        {
            // Only key is checked here; order goes unchecked to GetOrderSource.
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string callGuid = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                // Both order?.Id and key are logged at Start, so a null order appears with an
                // empty Id.
                Log.Trace($"Start method {nameof(v7.IOperationServiceInternal.TryGetOrderExternalDataByKey)} from plugin “{plugin.Name}” with argument(s) {nameof(order)}=\"{order?.Id}\" {nameof(key)}=\"{key}\" ({callGuid})");
            }

            // A null key is rejected before the order is mapped, so the order lookup never runs
            // for it.
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            // The API order is mapped to its internal source outside the scope; any exception from
            // that mapping ends the call with no metric.
            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                Brarovo.Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.try_get_order_external_data_by_key", new System.Collections.Generic.Dictionary<string, object> { { "brarovo.api_version", "V7" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
                // The internal TryGetOrderExternalDataByKey receives the internal order source and
                // the key, and its string is returned unchanged.
                var result = TryGetOrderExternalDataByKey(orderSource, key);
                if (isTraceEnabled)
                {
                    // A null result is formatted by string interpolation as an empty string, so it
                    // shows as nothing after "with" in the End entry.
                    Log.Trace($"End method {nameof(v7.IOperationServiceInternal.TryGetOrderExternalDataByKey)} from plugin “{plugin.Name}” with {result} ({callGuid})");
                }

                return result;
            }
        }
    }
}
