/*
 * Code-behind for a stop-list settings view; its constructor only loads its markup.
 */
using IxteMex.Common.Ui.MvcFramework;
using System.Windows;
using System.Windows.Controls;

namespace IxteMex.Views.StopList
{
    public partial class StopListSettingsView : View
    {
        public StopListSettingsView()
        {
            InitializeComponent();
        }
    }
}
