/*
 * Reacts to changes in the attendance list view. The group checkbox adds or clears grouping by
 * EmployeePosition on the AttendancesSource resource. A filter change scrolls the list back to the
 * top.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace IxteMex.Views.Attendances
{
    sealed public partial class AttendancesControlView
    {
        public AttendancesControlView()
        {
            InitializeComponent();
        }

        private void chkGroupEmployees_Checked(object sender, RoutedEventArgs e)
        {
            var attendancesSource = GetAttendancesDataSource();
            // With no bound source there is nothing to group, so the checkbox change is ignored.
            if (attendancesSource.Source == null) return;

            attendancesSource.GroupDescriptions.Add(new PropertyGroupDescription("EmployeePosition"));
        }

        private void chkGroupEmployees_Unchecked(object sender, RoutedEventArgs e)
        {
            var attendancesSource = GetAttendancesDataSource();
            if (attendancesSource.Source == null) return;

            // Clear removes every group description, not only the one added when the box was
            // checked.
            attendancesSource.GroupDescriptions.Clear();
        }

        private CollectionViewSource GetAttendancesDataSource()
        {
            return (CollectionViewSource) Resources["AttendancesSource"];
        }

        private void FilterChangedHandler(object sender, EventArgs e)
        {
            lstAttendences.ScrollToTop();
        }

        private void ShowAllEmployeesPositionsButtonClick(object sender, EventArgs e)
        {
            // Showing all positions counts as a filter change, so the list scrolls to the top
            // before OnShowAllEmployeePositions runs.
            FilterChangedHandler(sender, e);
            OnShowAllEmployeePositions(sender, new RoutedEventArgs());
        }
    }
}
