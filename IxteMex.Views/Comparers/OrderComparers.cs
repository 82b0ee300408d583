/*
 * Provides static comparison functions that order open and closed orders by section name, table
 * number and then client card track. When the cash server routine is Delivery, both public methods
 * return 0 for every pair. Otherwise they cast their arguments to the matching order model and
 * settle null and non-model input. They then pass the section, table and card values to one shared
 * private comparison.
 */
using System;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using Brarovo.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ClientCardBinding;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;

namespace IxteMex.Views.Comparers
{
    /// <summary>
    /// Сравнения для сортировки
    /// </summary>
    public static partial class OrderComparers
    {
        #region public methods

        /// <summary>
        /// Сравнение столов заказов для сортировки заказов
        /// </summary>
        public static int CompareOpenOrderTables(object obj1, object obj2)
        {
            // сортировка по столам в режиме самомойки не требуется
            if (ServiceFactory.Instance.Config.Routine == CashServerRoutine.Delivery)
            {
                // Returning 0 here means the arguments are never cast or inspected.
                return 0;
            }

            var orderModel1 = obj1 as IOpenedOrderInfoModel;
            var orderModel2 = obj2 as IOpenedOrderInfoModel;
            // Interface variables compare by reference here, so only the same instance or two
            // non-model objects give 0. A null or non-model argument sorts before a real order.
            if (orderModel1 == orderModel2) return 0;
            if (orderModel2 == null) return 1;
            if (orderModel1 == null) return -1;

            return CompareTables(orderModel1.FirstTable.Section.Name, orderModel1.FirstTable.Number, orderModel1.ClientCardBinding, orderModel2.FirstTable.Section.Name, orderModel2.FirstTable.Number, orderModel2.ClientCardBinding);
        }

        /// <summary>
        /// Сравнение столов заказов для сортировки закрытых заказов
        /// </summary>
        public static int CompareClosedOrderTables(object obj1, object obj2)
        {
            // сортировка по столам в режиме самомойки не требуется
            if (ServiceFactory.Instance.Config.Routine == CashServerRoutine.Delivery)
            {
                return 0;
            }

            var orderModel1 = obj1 as IClosedOrderBaseModel;
            var orderModel2 = obj2 as IClosedOrderBaseModel;
            // Same null and reference rules as for open orders.
            if (orderModel1 == orderModel2) return 0;
            if (orderModel2 == null) return 1;
            if (orderModel1 == null) return -1;

            return CompareTables(orderModel1.SectionName, orderModel1.TableNumber, TryGetClientCard(orderModel1), orderModel2.SectionName, orderModel2.TableNumber, TryGetClientCard(orderModel2));
        }

        /// <summary>
        /// Сравнение столов заказов
        /// </summary>
        private static int CompareTables(string firstOrderSection, int firstOrderTable, IClientCardBindingModel firstClientCard, string secondOrderSection, int secondOrderTable, IClientCardBindingModel secondClientCard)
        {
            // первыми идут заказы-самовывозы и заказы с удалённым столом
            var compareByTableResult = string.Compare(firstOrderSection, secondOrderSection, StringComparison.Ordinal);
            // Sections compare ordinally, so "B" sorts before "a". Within one section, tables
            // compare as numbers, so table 5 precedes table 12.
            var compareResult = compareByTableResult != 0 ? compareByTableResult : firstOrderTable.CompareTo(secondOrderTable);
            if (compareResult != 0) return compareResult;

            // далее карты
            if (firstClientCard == secondClientCard) return 0;
            // An order without a card sorts before one with a card.
            if (firstClientCard == null) return -1;
            if (secondClientCard == null) return 1;

            // Card tracks compare by character code and are case-sensitive.
            return string.Compare(firstClientCard.CardTrack, secondClientCard.CardTrack, StringComparison.Ordinal);
        }
        #endregion
    }
}
