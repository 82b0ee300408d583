/*
 * Code-behind for a calendar view. Init scrolls the date control to its selected date, then calls
 * EnsureTodayIsCorrect on it, and returns the view so calls can chain.
 */
#region

using System.Windows.Controls;
using IxteMex.Common.Ui.CustomControls;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

#endregion

namespace IxteMex.Views {
    public sealed partial class CalendarView {
        public CalendarView() {
            InitializeComponent();
        }

        public CalendarView Init() {
            calDate.ScrollToSelectedDate();
            calDate.EnsureTodayIsCorrect();
            return this;
        }
    }
}
