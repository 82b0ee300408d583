/*
 * Code-behind for a view that loads its XAML content and can scroll its report body back to the
 * top through Reset.
 */
using System.Windows;
using System.Windows.Controls;

using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    public sealed partial class XReportPageView
    {
        public XReportPageView()
        {
            InitializeComponent();
        }

        public void Reset()
        {
            listBoxReportBody.ScrollToTop();
        }
    }
}
