/*
 * Keeps one of three time editors active inside a list box. Clicking an editor's button selects
 * it. Selecting an editor gives it the hour-high digit if it had no digit, and unselecting clears
 * its digit. Entering the last digit in one editor moves the selection on, cycling begin, end,
 * length, then back to begin.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using IxteMex.Common.Ui.CustomControls;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement;

namespace IxteMex.Views.Attendances
{
    sealed public partial class AttendanceEditView
    {
        public AttendanceEditView()
        {
            InitializeComponent();
            // Start with the begin editor selected so that typing goes to it first.
            timeEditors.SelectedItem = btnBegin;
        }

        private void DateTimeEditor_Click(object sender, RoutedEventArgs routedEventArgs)
        {
            timeEditors.SelectedItem = sender;
        }

        private void editor_Selected(object sender, RoutedEventArgs e)
        {
            var timeEditor = GetTimeEditor(sender);
            // A digit already chosen is kept, so returning to an editor resumes where it left off.
            // Only an editor with no digit starts at the hour-high position.
            timeEditor.CurrentDigit = timeEditor.CurrentDigit ==
                                      HourMinuteDigit.NotSelected
                                          ? HourMinuteDigit.HourHi
                                          : timeEditor.CurrentDigit;
        }

        private void editor_Unselected(object sender, RoutedEventArgs e)
        {
            var timeEditor = GetTimeEditor(sender);
            timeEditor.CurrentDigit = HourMinuteDigit.NotSelected;
        }

        private static BaseTimeEditor GetTimeEditor(object sender)
        {
            // The casts throw unless sender is a ListBoxItem holding a Button whose content is a
            // BaseTimeEditor, so the list box item layout must keep that nesting.
            var button = (Button) ((ListBoxItem) sender).Content;
            return (BaseTimeEditor) button.Content;
        }

        private void editor_EndDigitEnter(object sender, EventArgs e)
        {
            var editor = (BaseTimeEditor) sender;
            // The three checks form a cycle that wraps from length back to begin.
            if (editor == dteBegin)
            {
                timeEditors.SelectedItem = btnEnd;
            }
            if (editor == dteEnd)
            {
                timeEditors.SelectedItem = btnLength;
            }
            if (editor == tseLength)
            {
                timeEditors.SelectedItem = btnBegin;
            }
        }
    }
}
