/*
 * Sealed code-behind, so it cannot be subclassed, whose constructor only builds the search view's
 * elements from XAML.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using IxteMex.Common.Employees;

namespace IxteMex.Views
{
    /// <summary>
    /// Логика взаимодействия для PastOrdersSearchView.xaml
    /// </summary>
    public sealed partial class PastOrdersSearchView
    {
        public PastOrdersSearchView()
        {
            InitializeComponent();
        }
    }
}
