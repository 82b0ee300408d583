/*
 * Keyboard state model that picks which page of the current layout to show from the Caps Lock and
 * AltGr flags. CurrentLayout, CapsLockPressed and AltGrPressed are settable dependency properties.
 * CurrentPage is a read-only dependency property that the static tracker recomputes through
 * CalculateCurrentPage whenever any of those three changes. The tracker rule is registered once in
 * the static constructor, and each instance joins it by calling StartTracking in its constructor.
 * Switching to a layout whose alternative pages are both empty clears AltGr.
 */
using System.Windows;
using System.Windows.Input;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Keyboard;
using Brarovo.Framework;
using Brarovo.Framework.Common;


namespace IxteMex.Model.Keyboard
{
    internal sealed class LayoutModel : DisposableModelBase<LayoutModel>, ILayoutModel
    {
        private static readonly DependenciesTracker<LayoutModel> Tracker = new DependenciesTracker<LayoutModel>();

        #region Layout

        public static readonly DependencyProperty CurrentLayoutProperty = Register(
            o => o.CurrentLayout,
            CurrentLayoutChanged_UpdateCache);

        public static readonly DependencyProperty CurrentPageProperty;
        private static readonly DependencyPropertyKey CurrentPagePropertyKey;

        public IKeyboardLayout CurrentLayout
        {
            get { return (IKeyboardLayout)GetValue(CurrentLayoutProperty); }
            set { SetValue(CurrentLayoutProperty, value); }
        }

        public IKeyboardLayoutPage CurrentPage => (IKeyboardLayoutPage)GetValue(CurrentPageProperty);

        /// <summary>
        /// Caps Lock selects the shifted variant and AltGr selects the alternative pair. For
        /// example, Caps Lock on with AltGr off yields DefaultShiftedPage, and both on yield
        /// AlternativeShiftedPage. With no layout set there is no page.
        /// </summary>
        private IKeyboardLayoutPage CalculateCurrentPage()
        {
            if (CurrentLayout == null)
            {
                return null;
            }

            if (!AltGrPressed)
            {
                return CapsLockPressed ? CurrentLayout.DefaultShiftedPage : CurrentLayout.DefaultPage;
            }

            return CapsLockPressed ? CurrentLayout.AlternativeShiftedPage : CurrentLayout.AlternativePage;
        }

        /// <summary>
        /// Clearing AltGr when the new layout has nothing on either alternative page keeps
        /// CurrentPage off an empty page. Because AltGrPressed is tracked, this assignment also
        /// triggers a recomputation of CurrentPage.
        /// </summary>
        private void CurrentLayoutChanged(DpChangedEventArgs<IKeyboardLayout> e)
        {
            if (e.NewValue.AlternativePage.IsEmpty && e.NewValue.AlternativeShiftedPage.IsEmpty)
            {
                AltGrPressed = false;
            }
        }

        /// <summary>
        /// Static callback handed to Register so the property change reaches the instance handler.
        /// </summary>
        private static void CurrentLayoutChanged_UpdateCache(LayoutModel self,
            DpChangedEventArgs<IKeyboardLayout> e)
            => self.CurrentLayoutChanged(e);

        #endregion

		#region NextLayoutName

        public static readonly DependencyProperty NextLayoutNameProperty = Register(o => o.NextLayoutName);
        public string NextLayoutName
        {
            get { return (string)GetValue(NextLayoutNameProperty); }
            set { SetValue(NextLayoutNameProperty, value); }
        }
		
		#endregion

        #region CapsLockPressed

        public static readonly DependencyProperty CapsLockPressedProperty = Register(o => o.CapsLockPressed);
        public bool CapsLockPressed
        {
            get { return (bool)GetValue(CapsLockPressedProperty); }
            set { SetValue(CapsLockPressedProperty, value); }
        }

        #endregion

        #region AltGrPressed

        public static readonly DependencyProperty AltGrPressedProperty = Register(o => o.AltGrPressed);
        public bool AltGrPressed
        {
            get { return (bool)GetValue(AltGrPressedProperty); }
            set { SetValue(AltGrPressedProperty, value); }
        }

        #endregion

        static LayoutModel()
        {
            // The read-only key has to exist before AddDependency, because the tracker rule writes
            // CurrentPage through this key. Outside code sees only the public property and cannot
            // set the value.
            CurrentPagePropertyKey = RegisterReadOnly(o => o.CurrentPage);
            CurrentPageProperty = CurrentPagePropertyKey.DependencyProperty;

            Tracker.AddDependency(CurrentPagePropertyKey, m => m.CalculateCurrentPage(),
                CapsLockPressedProperty, AltGrPressedProperty, CurrentLayoutProperty);
        }

        public LayoutModel()
        {
            StartTracking(Tracker);
        }
    }
}
