using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace IxteMex.Common.Ui.CustomControls
{
    /// <summary>
    /// List of the 24 hours of a day (0 to 23); SelectedHour is the chosen one, null when none.
    /// </summary>
    public class HourSelectorControl : ListBox
    {
        public static readonly DependencyProperty SelectedHourProperty =
            DependencyProperty.Register("SelectedHour", typeof(int?), typeof(HourSelectorControl),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    (d, e) => ((HourSelectorControl) d).SelectedItem = e.NewValue));

        public HourSelectorControl()
        {
            ItemsSource = Enumerable.Range(0, 24).ToList();
        }

        public int? SelectedHour
        {
            get { return (int?) GetValue(SelectedHourProperty); }
            set { SetValue(SelectedHourProperty, value); }
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            SelectedHour = (int?) SelectedItem;
        }
    }
}
