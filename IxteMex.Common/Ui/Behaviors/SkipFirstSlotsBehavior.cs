/*
 * Sets a WrapPanelWithScrollInfo's SkipFirstSlots from three bindable values: a base count plus
 * the item count of an extra control, counted only while that control is Visible. Every property
 * change and the attach step recompute the whole sum, not just the changed part.
 */
namespace IxteMex.Common.Ui.Behaviors
{
    using System.Windows;
    using System.Windows.Interactivity;

    using Brarovo.Framework.Common;

    using IxteMex.Common.Ui.CustomControls;    

    public sealed class SkipFirstSlotsBehavior : Behavior<WrapPanelWithScrollInfo>
    {
        public static readonly DependencyProperty SkipFirstSlotsCountProperty =
            DependencyPropertyHelper<SkipFirstSlotsBehavior>
                .Register(
                    prop => prop.SkipFirstSlotsCount,
                    0,
                    (d, _) => d.UpdateTargetSkipFirstSlotsCount());
        public int SkipFirstSlotsCount
        {
            get => (int)this.GetValue(SkipFirstSlotsCountProperty);
            set => this.SetValue(SkipFirstSlotsCountProperty, value);
        }

        public static readonly DependencyProperty AdditionalControlVisibilityProperty =
            DependencyPropertyHelper<SkipFirstSlotsBehavior>
                .Register(
                    prop => prop.AdditionalControlVisibility,
                    Visibility.Collapsed,
                    (d, _) => d.UpdateTargetSkipFirstSlotsCount());
        public Visibility AdditionalControlVisibility
        {
            get => (Visibility)this.GetValue(AdditionalControlVisibilityProperty);
            set => this.SetValue(AdditionalControlVisibilityProperty, value);
        }

        public static readonly DependencyProperty AdditionalControlItemsCountProperty =
            DependencyPropertyHelper<SkipFirstSlotsBehavior>
                .Register(
                    prop => prop.AdditionalControlItemsCount,
                    0,
                    (d, _) => d.UpdateTargetSkipFirstSlotsCount());
        public int AdditionalControlItemsCount
        {
            get => (int)this.GetValue(AdditionalControlItemsCountProperty);
            set => this.SetValue(AdditionalControlItemsCountProperty, value);
        }

        protected override void OnAttached()
        {
            base.OnAttached();

            // Changes made before attaching were no-ops because AssociatedObject was still null,
            // so the sum is pushed here once.
            this.UpdateTargetSkipFirstSlotsCount();
        }

        private void UpdateTargetSkipFirstSlotsCount()
        {
            if (this.AssociatedObject == null) return;

            // For example, base 2 and extra 3 give 5 when Visible and 2 when Collapsed or Hidden.
            this.AssociatedObject.SkipFirstSlots =
                this.SkipFirstSlotsCount + ((this.AdditionalControlVisibility == Visibility.Visible) ? this.AdditionalControlItemsCount : 0);
        }
    }
}
