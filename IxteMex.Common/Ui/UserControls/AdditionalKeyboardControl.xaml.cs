/*
 * Wraps a search text box and an expand toggle, and turns keys pressed in them into navigation of
 * an external ScrollableListBox given through NavigationItemsColletion. The text box's
 * PreviewKeyDown and the control's KeyDown both route into ScrollListBoxByArrows. That method
 * moves the list's selection, pages its scroll viewer, nudges the caret with Ctrl+Left/Right,
 * clears SearchString on Delete and toggles expansion on Tab. IsCtrlKeyDown is set when Ctrl is
 * pressed and cleared again by the key-up handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Brarovo.CashServer.Services;
using IxteMex.Common.Ui.CustomControls;

namespace IxteMex.Common.Ui.UserControls {
    /// <summary>
    /// Interaction logic for AdditionalKeyboardControl.xaml
    /// </summary>
    public partial class AdditionalKeyboardControl {
        /// <summary>
        /// Holds the list that arrow and page keys drive; while it is null, ScrollListBoxByArrows
        /// is never called.
        /// </summary>
        public static readonly DependencyProperty NavigationItemsColletionProperty =
            DependencyProperty.Register(
                "NavigationItemsColletion",
                typeof (ScrollableListBox),
                typeof (AdditionalKeyboardControl),
                new UIPropertyMetadata(null));

        public ScrollableListBox NavigationItemsColletion {
            get { return (ScrollableListBox) GetValue(NavigationItemsColletionProperty); }
            set { SetValue(NavigationItemsColletionProperty, value); }
        }

        /// <summary>
        /// The default is read from config once, when the property is registered; the constructor
        /// reads it again for each instance.
        /// </summary>
        public static readonly DependencyProperty IsExpandCheckedProperty =
            DependencyProperty.Register(
                "IsExpandChecked",
                typeof (bool),
                typeof (AdditionalKeyboardControl),
                new UIPropertyMetadata(!ServiceFactory.Instance.Config.UseHardwareKeyboard));

        public bool IsExpandChecked {
            get { return (bool) GetValue(IsExpandCheckedProperty); }
            set { SetValue(IsExpandCheckedProperty, value); }
        }

        public static readonly DependencyProperty IsCtrlKeyDownProperty =
            DependencyProperty.Register(
                "IsCtrlKeyDown",
                typeof (bool),
                typeof (AdditionalKeyboardControl),
                new UIPropertyMetadata(false));

        public bool IsCtrlKeyDown {
            get { return (bool) GetValue(IsCtrlKeyDownProperty); }
            set { SetValue(IsCtrlKeyDownProperty, value); }
        }
        public static readonly DependencyProperty SearchStringProperty =
            DependencyProperty.Register("SearchString", typeof(string), typeof(AdditionalKeyboardControl),
                new UIPropertyMetadata(string.Empty));

        public string SearchString
        {
            get { return (string) GetValue(SearchStringProperty); }
            set { SetValue(SearchStringProperty, value); }
        }

        public static readonly DependencyProperty IsInputControlVisibleProperty =
            DependencyProperty.Register(
                "IsInputControlVisible",
                typeof(bool),
                typeof(AdditionalKeyboardControl),
                new PropertyMetadata(true));

        public bool IsInputControlVisible {
            get { return (bool)GetValue(IsInputControlVisibleProperty); }
            set { SetValue(IsInputControlVisibleProperty, value); }
        }

        public static readonly DependencyProperty IsClearSearchVisibleProperty =
            DependencyProperty.Register(
                "IsClearSearchVisible",
                typeof(bool),
                typeof(AdditionalKeyboardControl),
                new PropertyMetadata(true));

        public bool IsClearSearchVisible {
            get { return (bool)GetValue(IsClearSearchVisibleProperty); }
            set { SetValue(IsClearSearchVisibleProperty, value); }
        }

        /// <summary>
        /// Give outside code direct access to the XAML-named search box and expand toggle.
        /// </summary>
        public TextBox InputControl => txtSearchString;

        public ToggleButton ExpandControl => chkExpandKeyboard;

        public AdditionalKeyboardControl() {
            InitializeComponent();
            // A key already marked handled during routing, for example by the text box's preview
            // handler, does not reach this handler, because it is added without handledEventsToo.
            // Keys left unhandled, such as Ctrl, pass through both handlers.
            KeyDown += AdditionalKeyboard_KeyDown;
            IsExpandChecked = !ServiceFactory.Instance.Config.UseHardwareKeyboard;
        }

        private void txtSearchString_PreviewKeyDown(object sender, KeyEventArgs e) {
            // Without a target list, every key, including Delete and Tab, is left to default
            // handling.
            if (NavigationItemsColletion == null) {
                return;
            }
            ScrollListBoxByArrows(e);
        }

        private void AdditionalKeyboard_KeyDown(object sender, KeyEventArgs e) {
            if (NavigationItemsColletion == null) {
                return;
            }
            ScrollListBoxByArrows(e);
        }

        private void ScrollListBoxByArrows(KeyEventArgs e) {
            switch (e.Key) {
                // With 5 items, no selection selects index 4, index 2 becomes 1, and index 0 stays
                // 0. The two checks never both run, because the first needs a selection and the
                // second needs none.
                case Key.Up: {
                        if (NavigationItemsColletion.SelectedItem != null
                            && NavigationItemsColletion.SelectedIndex > 0)
                        {
                            // ReSharper disable once PossibleNullReferenceException
                            NavigationItemsColletion.SelectedIndex--;
                        }
                        if (NavigationItemsColletion.SelectedItem == null
                            && NavigationItemsColletion.Items.Count > 0)
                        {
                            // ReSharper disable once PossibleNullReferenceException
                            NavigationItemsColletion.SelectedIndex = NavigationItemsColletion.Items.Count - 1;
                        }
                        // Marking the key handled keeps the text box from acting on it as well.
                        e.Handled = true;
                        break;
                    }
                case Key.Down: {
                        // Stops at the last item: with 5 items, index 4 stays 4, and no selection
                        // selects index 0.
                        if (NavigationItemsColletion.SelectedItem != null
                            && NavigationItemsColletion.SelectedIndex < NavigationItemsColletion.Items.Count - 1)
                        {
                            // ReSharper disable once PossibleNullReferenceException
                            NavigationItemsColletion.SelectedIndex++;
                        }
                        if (NavigationItemsColletion.SelectedItem == null
                            && NavigationItemsColletion.Items.Count > 0)
                        {
                            // ReSharper disable once PossibleNullReferenceException
                            NavigationItemsColletion.SelectedIndex = 0;
                        }
                        e.Handled = true;
                        break;
                    }
                case Key.Left:
                case Key.PageUp: {
                        // Only Ctrl alone qualifies, because Modifiers must equal Control exactly.
                        // Ctrl+Left moves the caret one character, clamped at 0, while plain Left
                        // and PageUp page the list left, so Left never moves the caret on its own.
                        if (e.Key == Key.Left && Keyboard.Modifiers == ModifierKeys.Control)
                            txtSearchString.CaretIndex = Math.Max(0, txtSearchString.CaretIndex - 1);
                        else
                        {
                            // ReSharper disable once PossibleNullReferenceException
                            NavigationItemsColletion.ScrollViewer?.PageLeft();
                        }
                        e.Handled = true;
                        break;
                    }
                case Key.Right:
                case Key.PageDown: {
                        // The caret is clamped to Text.Length, so caret 3 in "abc" stays 3.
                        // Otherwise Right and PageDown page the list right.
                        if (e.Key == Key.Right && Keyboard.Modifiers == ModifierKeys.Control)
                            txtSearchString.CaretIndex = Math.Min(
                                                                        txtSearchString.Text.Length,
                                                                        txtSearchString.CaretIndex + 1);
                        else
                        {
                            // ReSharper disable once PossibleNullReferenceException
                            NavigationItemsColletion.ScrollViewer?.PageRight();
                        }
                        e.Handled = true;
                        break;
                    }
                case Key.Home:
                // Not marked handled, so the text box keeps its usual Home/End caret moves.
                case Key.End: {
                        // Do nothing on this events
                        break;
                    }
                case Key.LeftCtrl:
                // Not marked handled; TxtSearchString_OnPreviewKeyUp clears the flag again.
                case Key.RightCtrl: {
                        IsCtrlKeyDown = true;
                        break;
                    }
                case Key.Delete: {
                        // The key is handled, so the text box does not also delete a character.
                        SearchString = string.Empty;
                        e.Handled = true;
                        break;
                    }
                case Key.Tab: {
                        // Reads CashServerConfig.UseHardwareKeyboard, a different setting from the
                        // Config.UseHardwareKeyboard used for the expand default.
                        if (ServiceFactory.Instance.Config.CashServerConfig.UseHardwareKeyboard)
                        {
                            chkKeyboard.IsChecked = true;
                        }
                        // IsChecked is bool?, so a null state stays null after negation. Handling
                        // Tab keeps focus from moving.
                        ExpandControl.IsChecked = !ExpandControl.IsChecked;
                        e.Handled = true;
                        break;
                    }
            }
        }

        private void OnStringSearchClear(object sender, RoutedEventArgs e) {
            // Has the same effect as pressing Delete.
            SearchString = string.Empty;
        }

        private void TxtSearchString_OnPreviewKeyUp(object sender, KeyEventArgs e) {
            switch (e.Key) {
                case Key.LeftCtrl:
                case Key.RightCtrl: {
                        // Only Ctrl releases reset the flag; other key-ups are ignored.
                        IsCtrlKeyDown = false;
                        break;
                    }
            }
        }
    }
}
