/*
 * Code-behind for a WPF reports view; its only logic scrolls the report list back to the top when
 * the report body changes.
 */
using System.Windows;
using System.Windows.Controls;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.UiTuning;
using IxteMex.Common.Ui.CustomControls;

namespace IxteMex.Views
{
	/// <summary>
	/// Interaction logic for ReportsView.xaml
	/// </summary>
	public sealed partial class ReportsView : View
    {
		public ReportsView()
		{
			this.InitializeComponent();
		}

	    private void ReportBodyChanged(object sender, DependencyPropertyChangedEventArgs e)
	    {
	        // Without this, the list would keep its previous scroll offset for the new content.
	        listBoxReportBody.ScrollToTop();
	    }
    }
}
