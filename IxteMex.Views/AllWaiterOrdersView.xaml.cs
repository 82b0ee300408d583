/*
 * Code-behind for a view of all waiter orders. It loads its markup and exposes a static comparison
 * that orders order models by the section name and then the number of their first table, so
 * callers can sort orders by table.
 */
#region

using System.Windows;
using IxteMex.Common.Ui.CustomControls;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using Button = System.Windows.Controls.Button;
using RoutedEventArgs = System.Windows.RoutedEventArgs;

#endregion

namespace IxteMex.Views {
    public sealed partial class AllWaiterOrdersView {
        public AllWaiterOrdersView() {
            InitializeComponent();
        }

        public static int CompareOrderTables(object obj1, object obj2) {
            var lOrder = obj1 as IOrderModel;
            var rOrder = obj2 as IOrderModel;

            // Both arguments being the same reference ranks equal, including when both are null or
            // neither is an order model. Otherwise a missing right-hand order sorts the left one
            // after it.
            if (ReferenceEquals(lOrder, rOrder))
                return 0;
            if (rOrder == null)
                return 1;
            if (lOrder == null)
                return -1;

            return CompareTables(lOrder.FirstTable.Section.Name, lOrder.FirstTable.Number, rOrder.FirstTable.Section.Name, rOrder.FirstTable.Number);
        }

        /// <summary>
        /// Section names decide first. Only on a tie does the table number count, so the same
        /// section with tables 3 and 7 gives a negative result.
        /// </summary>
        private static int CompareTables(string firstOrderSection, int firstOrderTable, string secondOrderSection, int secondOrderTable) {
            int res = firstOrderSection.CompareTo(secondOrderSection);
            return (res == 0) ? firstOrderTable.CompareTo(secondOrderTable) : res;
        }


    }
}
