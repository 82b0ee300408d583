/*
 * Code-behind for the reserves screen: the constructor loads the XAML content, and two static
 * comparison functions order reserve rows, one by table and one by status. Both take untyped
 * objects and cast them to IReserveModel, so any non-reserve value counts as null. Two nulls or
 * the same instance compare equal, and a null row sorts before any reserve.
 */
namespace IxteMex.Views
{
    using System;
    using System.Globalization;

    using Brarovo.CashServer.Services.Controllers;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.Common.Ui.MvcFramework.Views;
    using Brarovo.Common.Ui.MvcFramework.ViewSections;
    using Brarovo.Framework;
    using Brarovo.Framework.Common;
    using IxteMex.Common.Ui.MvcFramework;
    using IxteMex.Common.Ui.MvcFramework.Screens;
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
    using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Reserves;
    using IxteMex.Common.Ui.MvcFramework.Controllers;
    using IxteMex.Common.Ui.MvcFramework.ViewSectionsLocation;
    using IxteMex.Common.Ui.ValueConverters;
    using Brarovo.CashServer;

    /// <summary>
    /// Логика взаимодействия для ReservesScreenView.xaml
    /// </summary>
    public sealed partial class ReservesScreenView
    {
        public ReservesScreenView()
        {
            InitializeComponent();
        }

        // Cравнивает столики строк таблицы резервов для их сортировки
        public static int CompareTables(object obj1, object obj2)
        {
            // A failed cast yields null here instead of throwing, which the null checks below rely
            // on.
            var rowData1 = obj1 as IReserveModel;
            var rowData2 = obj2 as IReserveModel;

            if (ReferenceEquals(rowData1, rowData2))
            {
                return 0;
            }

            if (rowData2 == null)
            {
                return 1;
            }

            if (rowData1 == null)
            {
                return -1;
            }

            // Each row's table list becomes one string through the converter, and the two strings
            // are compared with the alphanumeric comparer using the current UI culture.
            var table1 = TableListToStringConverter.Convert(rowData1.Tables);
            var table2 = TableListToStringConverter.Convert(rowData2.Tables);

            return AlphanumStringComparer.CompareStrings(table1, table2, CultureInfo.CurrentUICulture);
        }

        // Cравнивает статусы строк таблицы резервов для их сортировки
        public static int CompareReserveStatuses(object obj1, object obj2)
        {
            var rowData1 = obj1 as IReserveModel;
            var rowData2 = obj2 as IReserveModel;

            if (ReferenceEquals(rowData1, rowData2))
            {
                return 0;
            }

            if (rowData2 == null)
            {
                return 1;
            }

            if (rowData1 == null)
            {
                return -1;
            }

            // Status is the primary key, and rows only reach the tie-breakers below when their
            // statuses match.
            var result = rowData1.Status.CompareTo(rowData2.Status);

            if (result != 0)
            {
                return result;
            }

            // Both statuses are equal at this point, so checking the first row alone picks the
            // secondary key: New rows are ordered by TimeStatus.
            if (rowData1.Status == ReserveStatus.New)
            {
                return rowData1.TimeStatus.CompareTo(rowData2.TimeStatus);
            }
            else if (rowData1.Status == ReserveStatus.Closed)
            {
                // Closed reserves have no further sort key and stay equal.
                return 0;
            }
            else
            {
                // Every status other than New and Closed is ordered by its cancel cause.
                return rowData1.CancelCause.CompareTo(rowData2.CancelCause);
            }            
        }
    }
}
