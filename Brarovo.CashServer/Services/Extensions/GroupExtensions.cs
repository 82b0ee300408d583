/*
 * Resolves, for a fiscal group, which taxation system, cash register and point of sale apply to an
 * order, based on the group's taxation settings and its fiscal group override mode (by cooking
 * place type, by order type or unspecified). Taxation lookups funnel into the private
 * settings-level GetTaxationSystem, which picks a flat system, a per-order-type map, a
 * per-cooking-place-type map or a nested map depending on two flags. Register lookups fall back to
 * the local default register or point of sale when no override matches.
 * GetCashRegisterToCookingPlaceTypesMapping chains the point-of-sale mapping, the register mapping
 * and the taxation lookup to group cooking place types under OrderSplitInfo keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using log4net;

namespace Brarovo.CashServer.Services.Extensions
{
    public static class GroupExtensions
    {
        /// <summary>
        /// Re-queried through ServiceFactory on every access rather than cached, so each
        /// enumeration reflects the current server entities.
        /// </summary>
        private static IEnumerable<ICookingPlaceType> AllNotDeletedCookingPlaceTypes
        {
            get { return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<ICookingPlaceType>(); }
        }

        /// <summary>
        /// Fallback register used whenever no override applies or no local register is found in an
        /// override list.
        /// </summary>
        private static ICashRegister DefaultCashRegister
        {
            get { return ServiceFactory.Instance.LocalDevices.DefaultCashRegister; }
        }

        /// <summary>
        /// Fallback point of sale for cooking place types that have no usable override.
        /// </summary>
        private static IPointOfSale DefaultPointOfSale
        {
            get { return ServiceFactory.Instance.LocalDevices.DefaultPointOfSale; }
        }

        /// <summary>
        /// Получить систему налогообложения для заказа из группы
        /// </summary>
        /// <param name="group">Группа</param>
        /// <param name="cookingPlaceType">Тип места приготовления</param>
        /// <param name="orderType">Тип заказа</param>
        /// <returns>Система налогообложения</returns>
        public static TaxationSystem GetTaxationSystem(this IGroup group, ICookingPlaceType cookingPlaceType, IOrderType orderType)
        {
            if (group == null)
                throw new ArgumentNullException(nameof(group));

            if (cookingPlaceType == null)
                throw new ArgumentNullException(nameof(cookingPlaceType));

            // A deleted cooking place type yields no taxation system, without consulting the
            // settings at all.
            if (cookingPlaceType.Deleted)
                return null;

            // Delegates to the settings-level overload, which holds the actual selection rules.
            return GetTaxationSystem(group.TaxationSystemsSettings, orderType, cookingPlaceType);
        }

        /// <summary>
        /// Получить кассу для каждого типа места приготовления, а также для какой системы налогооложения происходит разделение фискальной группы.
        /// </summary>
        public static Dictionary<OrderSplitInfo, HashSet<ICookingPlaceType>> GetCashRegisterToCookingPlaceTypesMapping(
            this IGroup group, 
            IOrderType orderType, 
            ICashRegister defaultCashRegister = null)
        {
            if (group == null)
                throw new ArgumentNullException(nameof(group));

            // OrderByTemplate gets the local registers list as template and each group's register
            // as key, so that list drives the order; each group's cooking place types then become
            // a set keyed by its OrderSplitInfo.
            return GetCookingPlaceTypeToCashRegisterWithTaxationSystemMapping(group, orderType, defaultCashRegister)
                .OrderByTemplate(ServiceFactory.Instance.LocalDevices.CashRegisters, g => g.Key.CashRegister, cr => cr)
                .ToDictionary(g => g.Key, g => g.ToHashSetImplicit());
        }

        public static bool IsMultiTaxationSystemsConfiguration(this IGroup group)
        {
            if (group == null)
                throw new ArgumentNullException(nameof(group));

            // Only the cooking-place-type dimension makes a configuration multi-system; order type
            // alone or flat settings fall through to false.
            if (group.TaxationSystemsSettings.IsTaxationSystemByOrderType 
                && group.TaxationSystemsSettings.IsTaxationSystemByCookingPlaceType)
            {
                // Flattens the nested map and answers true as soon as any inner entry holds a
                // non-null system.
                return group.TaxationSystemsSettings.TaxSystemsByOrderTypeAndCookingPlaceType
                    .SelectMany(kvp => kvp.Value.Values)
                    .Any(taxSystem => taxSystem != null);
            }

            if (group.TaxationSystemsSettings.IsTaxationSystemByCookingPlaceType)
            {
                return group.TaxationSystemsSettings.TaxSystemsByCookingPlaceType.Any(kvp => kvp.Value != null);
            }

            return false;
        }

        /// <summary>
        /// Получить систему налогообложения для заказа
        /// </summary>
        /// <param name="settings">Настройки систем налогообложения</param>
        /// <param name="orderType">Тип заказа</param>
        /// <param name="cookingPlaceType">Тип места приготовления</param>
        /// <returns>Система налогообложения</returns>
        private static TaxationSystem GetTaxationSystem(
            this ITaxationSystemsSettings settings,
            IOrderType orderType,
            ICookingPlaceType cookingPlaceType)
        {
            if (settings == null)
                throw new ArgumentNullException(nameof(settings));

            if (cookingPlaceType == null)
                throw new ArgumentNullException(nameof(cookingPlaceType));

            // Four cases: only order type gives TaxSystemsByOrderType[orderType]; both give
            // TaxSystemsByOrderTypeAndCookingPlaceType[cpt][orderType]; only cooking place gives
            // TaxSystemsByCookingPlaceType[cpt]; neither gives the flat TaxationSystem.
            var isTaxationSystemByOrderType = settings.IsTaxationSystemByOrderType;
            var isTaxationSystemByCookingPlaceType = settings.IsTaxationSystemByCookingPlaceType;

            if (isTaxationSystemByOrderType)
            {
                // When order type drives selection, a missing order type yields null even if the
                // cooking place type is known.
                if (orderType == null)
                    return null;

                if (!isTaxationSystemByCookingPlaceType)
                    return settings.TaxSystemsByOrderType.GetOrDefault(orderType);

                // Nested lookup goes cooking place type first, then order type; a missing outer
                // entry stops with null.
                var orderTypeToTaxationSystemMap = settings.TaxSystemsByOrderTypeAndCookingPlaceType.GetOrDefault(cookingPlaceType);
                if (orderTypeToTaxationSystemMap == null)
                    return null;

                return orderTypeToTaxationSystemMap.GetOrDefault(orderType);
            }

            if (!isTaxationSystemByCookingPlaceType)
                return settings.TaxationSystem;

            return settings.TaxSystemsByCookingPlaceType.GetOrDefault(cookingPlaceType);
        }

        /// <summary>
        /// Получить систему налогообложения для предподготовки на основе настроек группы
        /// (this method should be used only when default check printer is not specified)
        /// </summary>
        /// <param name="group">Группа</param>
        /// <param name="orderType">Тип заказа</param>
        /// <returns>Система налогообложения</returns>
        public static TaxationSystem GetTaxationSystemForPrepayBySettings(this IGroup group, IOrderType orderType)
        {
            if (group == null)
                throw new ArgumentNullException(nameof(group));

            // Prepay uses its own settings and ignores cooking place types: either the
            // per-order-type prepay map or the single prepay system.
            if (group.TaxationSystemsSettings.IsTaxationSystemByOrderType)
            {
                if (orderType == null)
                    return null;
                return group.TaxationSystemsSettings.TaxSystemsByOrderTypeForPrepay.GetOrDefault(orderType);
            }

            return group.TaxationSystemsSettings.TaxationSystemForPrepay;
        }

        public static IReadOnlyCollection<TaxationSystem> GetAvailableTaxationSystemsToReturnWithoutOrder(this IGroup group)
        {
            if (group == null)
                throw new ArgumentNullException(nameof(group));

            var tsSettings = group.TaxationSystemsSettings;

            // Manual selection for prepay allows every value in TaxationSystem.VALUES.
            if (tsSettings.IsManuallySelectionTaxationSystemForPrepay)
                return TaxationSystem.VALUES;

            // Flat configuration: both systems null gives an empty result; exactly one null gives
            // every value; both set gives a set of one or two, since equal systems collapse in the
            // HashSet.
            if (!tsSettings.IsTaxationSystemByOrderType && !tsSettings.IsTaxationSystemByCookingPlaceType)
            {
                var tsPrepare = tsSettings.TaxationSystem;
                var tsForPrepare = tsSettings.TaxationSystemForPrepay;

                if (tsPrepare == null && tsForPrepare == null)
                    return Array.Empty<TaxationSystem>();

                if (tsPrepare == null || tsForPrepare == null)
                    return TaxationSystem.VALUES;

                return new HashSet<TaxationSystem> { tsPrepare, tsForPrepare };
            }

            // Otherwise collects every system from whichever map the flags activate, plus the
            // prepay systems, deduplicated by the HashSet.
            var taxationSystems = new HashSet<TaxationSystem>();
            if (tsSettings.IsTaxationSystemByOrderType && tsSettings.IsTaxationSystemByCookingPlaceType)
            {
                taxationSystems.AddRange(tsSettings.TaxSystemsByOrderTypeAndCookingPlaceType.Values.SelectMany(x => x.Values));
            }
            else if (tsSettings.IsTaxationSystemByOrderType)
            {
                taxationSystems.AddRange(tsSettings.TaxSystemsByOrderType.Values);
            }
            else if (tsSettings.IsTaxationSystemByCookingPlaceType)
            {
                taxationSystems.AddRange(tsSettings.TaxSystemsByCookingPlaceType.Values);
            }

            // Prepay side mirrors GetTaxationSystemForPrepayBySettings: all values of the
            // per-order-type prepay map, or the single prepay system.
            if (tsSettings.IsTaxationSystemByOrderType)
                taxationSystems.AddRange(tsSettings.TaxSystemsByOrderTypeForPrepay.Values);
            else
                taxationSystems.Add(tsSettings.TaxationSystemForPrepay);

            // Unset map entries and an unset prepay system are dropped only here, after all
            // sources are merged.
            return taxationSystems.Where(ts => ts != null).ToArray();
        }

        /// <summary>
        /// Получить кассу для каждого типа места приготовления, а также для какой системы налогооложения происходит разделение фискальной группы.
        /// 
        /// Если для группы в настройках указан AllowFiscalGroupOverride == COOKING_PLACE_TYPE и касса по умолчанию не передана, используется переопределение по типам мест приготовления.
        /// </summary>
        private static IEnumerable<IGrouping<OrderSplitInfo, ICookingPlaceType>> GetCookingPlaceTypeToCashRegisterWithTaxationSystemMapping(
            this IGroup group, 
            IOrderType orderType, 
            ICashRegister defaultCashRegister = null)
        {
            if (group == null)
                throw new ArgumentNullException(nameof(group));

            var tsSettings = group.TaxationSystemsSettings;

            // An explicitly passed register disables the cooking-place-type override, sending
            // every non-deleted cooking place type to that register.
            if (group.AllowFiscalGroupOverride == FiscalGroupOverrideType.COOKING_PLACE_TYPE 
                && defaultCashRegister == null)
            {
                // Keys here are the types from GetCookingPlaceTypeToPointOfSaleMapping, each
                // paired with its resolved register.
                var fiscalGroupOverride = GetCookingPlaceTypeToCashRegisterMapping(group);
                return fiscalGroupOverride.Keys
                    .GroupBy(cpt => new OrderSplitInfo(fiscalGroupOverride[cpt], GetTaxationSystem(tsSettings, orderType, cpt), false));
            }
            else
            {
                return AllNotDeletedCookingPlaceTypes
                    .GroupBy(cpt => new OrderSplitInfo(defaultCashRegister ?? DefaultCashRegister, GetTaxationSystem(tsSettings, orderType, cpt), false));
            }
        }

        public static Dictionary<ICookingPlaceType, IPointOfSale> GetCookingPlaceTypeToPointOfSaleMapping(this IGroup group)
        {
            if (group == null)
                throw new ArgumentNullException(nameof(group));

            // Read once so every type in the result shares the same default point of sale
            // instance.
            var defaultPointOfSale = DefaultPointOfSale;

            // Without cooking-place-type overrides, every non-deleted cooking place type maps to
            // the default point of sale.
            if (group.AllowFiscalGroupOverride != FiscalGroupOverrideType.COOKING_PLACE_TYPE)
            {
                return AllNotDeletedCookingPlaceTypes
                    .ToDictionary(cookingPlaceType => cookingPlaceType, cookingPlaceType => defaultPointOfSale);
            }

            // For each type with a non-empty override list, keeps the first point of sale whose
            // register is local; e.g. type A with [remote POS, local POS L] maps to L, while type
            // B with only remote entries is dropped here and later gets the default.
            var mapping = group.FiscalGroupOverrideByCookingPlaceType
                .Where(kvp => kvp.Value != null && kvp.Value.Any())
                .Select(kvp => new { CookingPlaceType = kvp.Key, PointOfSale = kvp.Value.FirstOrDefault(pos => pos.CashRegister.IsLocal()) })
                .Where(kvp => kvp.PointOfSale != null)
                .ToDictionary(kvp => kvp.CookingPlaceType, kvp => kvp.PointOfSale);

            // For all cooking metod types not present in mapping add default pos
            foreach (var cookingPlaceType in AllNotDeletedCookingPlaceTypes.Where(cookingPlaceType => !mapping.ContainsKey(cookingPlaceType)))
            {
                // Add cannot collide here because only types absent from the mapping are
                // enumerated.
                mapping.Add(cookingPlaceType, defaultPointOfSale);
            }

            return mapping;
        }

        public static Dictionary<ICookingPlaceType, ICashRegister> GetCookingPlaceTypeToCashRegisterMapping(this IGroup group)
        {
            if (group == null)
                throw new ArgumentNullException(nameof(group));

            // Same keys as the point-of-sale mapping, each projected to that point of sale's
            // register.
            return GetCookingPlaceTypeToPointOfSaleMapping(group).ToDictionary(a => a.Key, a => a.Value.CashRegister);
        }

        public static ICashRegister GetCashRegisterByOrderType(this IGroup group, IOrderType orderType)
        {
            if (group == null)
                throw new ArgumentNullException(nameof(group));

            // Only the ORDER_TYPE override mode consults per-order-type settings; other modes use
            // the local default register.
            if (group.AllowFiscalGroupOverride != FiscalGroupOverrideType.ORDER_TYPE)
                return DefaultCashRegister;

            var fiscalGroupOverride = group.FiscalGroupOverrideByOrderType.GetOrDefault(orderType);
            // Takes the first local register among the order type's override points of sale; a
            // missing list or no local register falls back to the default.
            return fiscalGroupOverride?.Select(pos => pos.CashRegister).FirstOrDefault(cr => cr.IsLocal()) ?? DefaultCashRegister;
        }

        /// <summary>
        /// Возвращает кассовый аппарат, указанный для переданного типа заказа.
        /// Если в кассовом аппарате из настроек групп есть переопределения главной кассой, то возвращается кассовый аппарат из такого переопределения.
        /// Если для типа заказа не указан кассовый аппарат, то возвращается главная касса.
        /// </summary>
        /// <param name="group"> Фискальная группа. </param>
        /// <param name="orderType"> Тип заказа. </param>
        /// <returns> Кассовый аппарат для переданного типа заказа. </returns>
        public static ICashRegister GetCashRegisterFromMainTerminalByOrderType(this IGroup group, IOrderType orderType)
        {
            if (group == null)
                throw new ArgumentNullException(nameof(group));

            // Same pattern as GetCashRegisterByOrderType, but matches main-terminal registers and
            // falls back to the main cash default register instead of the local one.
            if (group.AllowFiscalGroupOverride != FiscalGroupOverrideType.ORDER_TYPE)
                return ServiceFactory.Instance.MainCash.DefaultCashRegister;

            var fiscalGroupOverride = group.FiscalGroupOverrideByOrderType.GetOrDefault(orderType);
            return fiscalGroupOverride?.Select(pos => pos.CashRegister).FirstOrDefault(cr => cr.IsFromMainTerminal()) 
                   ?? ServiceFactory.Instance.MainCash.DefaultCashRegister;
        }

        public static IReadOnlyList<IPointOfSale> FindPointsOfSale(this IGroup group, Func<ICashRegister, bool> filter, ILog log = null)
        {
            var fiscalGroupOverride = group.AllowFiscalGroupOverride;
            IEnumerable<IPointOfSale> overriddenPointsOfSale;
            // With no override mode, at most one point of sale is returned: the first passing the
            // filter in group.PointsOfSale order, unsorted.
            if (fiscalGroupOverride == FiscalGroupOverrideType.UNSPECIFIED)
            {
                var allPointsOfSale = group.PointsOfSale.Where(pos => filter(pos.CashRegister)).ToList();

                // Several matches in this mode are logged only when a logger is supplied; the
                // extra ones are silently dropped otherwise.
                if (allPointsOfSale.Count > 1 && log != null)
                    log.Warn($"Fiscal group override mode is unspecified, but there are {allPointsOfSale.Count} points of sale: {DumpPointsOfSale(allPointsOfSale)}");

                return allPointsOfSale.Take(1).ToList();
            }
            else
            {
                // Override lists that are null are treated as empty so SelectMany does not fail on
                // them.
                overriddenPointsOfSale = fiscalGroupOverride == FiscalGroupOverrideType.COOKING_PLACE_TYPE
                    ? group.FiscalGroupOverrideByCookingPlaceType.Values.SelectMany(pos => pos ?? Enumerable.Empty<IPointOfSale>())
                    : group.FiscalGroupOverrideByOrderType.Values.SelectMany(pos => pos ?? Enumerable.Empty<IPointOfSale>());
            }

            // Default points of sale come first, the rest are ordered by name and id.
            return group.PointsOfSale.Where(pos => pos.IsDefault)
                .Union(overriddenPointsOfSale)
                .Where(pos => filter(pos.CashRegister))
                .OrderByDescending(pos => pos.IsDefault).ThenBy(pos => pos.Name).ThenBy(pos => pos.Id)
                .ToList();
        }

        private static string DumpPointsOfSale(IEnumerable<IPointOfSale> pointsOfSale)
        {
            // Formats each point of sale with name, id, default flag and its register's name and
            // id, joined by commas; a missing register prints empty values instead of throwing.
            return pointsOfSale.Select(x => $"“{x.Name}” ({x.Id}) IsDefault={x.IsDefault} with “{x.CashRegister?.Name}” ({x.CashRegister?.Id})").Join(", ");
        }

        public static ICashRegister GetLocalCashRegisterForRemoteCashRegister(this IGroup group, ICashRegister remoteCashRegister)
        {
            if (group == null)
                throw new ArgumentNullException(nameof(group));

            // A register that is already local is returned unchanged.
            if (remoteCashRegister.IsLocal())
                return remoteCashRegister;

            // Searches only the cooking-place-type override lists, whatever the group's override
            // mode, for the first list containing both the given remote register and some local
            // register; e.g. [POS R on the remote register, POS L on a local one] resolves to L's
            // register.
            var srcPosList = group
                .FiscalGroupOverrideByCookingPlaceType
                .Values
                .FirstOrDefault(pointOfSales => pointOfSales != null && pointOfSales.Any() &&
                    pointOfSales.Any(pos => Equals(pos.CashRegister, remoteCashRegister)) &&
                    pointOfSales.Any(pos => pos.CashRegister.IsLocal()));

            // No list pairs the remote register with a local one, so the local default register
            // stands in.
            if (srcPosList == null)
                return DefaultCashRegister;
            var localCashRegister = srcPosList.FirstOrDefault(pos => pos.CashRegister.IsLocal());
            return localCashRegister != null ? localCashRegister.CashRegister : DefaultCashRegister;
        }
    }
}
