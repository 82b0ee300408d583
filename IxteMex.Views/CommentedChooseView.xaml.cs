/*
 * Code-behind for a View subclass whose only work is building its visual tree from the matching
 * XAML.
 */
using System.Windows.Controls;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    /// <summary>
    /// Interaction logic for CommentedChooseView.xaml
    /// </summary>
    public sealed partial class CommentedChooseView : View
    {
        public CommentedChooseView()
        {
            InitializeComponent();
        }
    }
}
