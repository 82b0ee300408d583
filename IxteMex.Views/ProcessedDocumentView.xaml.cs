/*
 * Code-behind for a XAML-only view; construction just loads the markup.
 */
using System.Windows;
using System.Windows.Controls;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    public sealed partial class ProcessedDocumentView
    {
        public ProcessedDocumentView()
        {
            InitializeComponent();
        }
    }
}
