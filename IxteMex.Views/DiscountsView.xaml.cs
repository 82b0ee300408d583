using System.Windows;
using System.Windows.Controls;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework;

namespace IxteMex.Views
{
    /// <summary>
    /// Представление скидок
    /// </summary>
    public sealed partial class DiscountsView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DiscountsView"/> class.
        /// </summary>
        public DiscountsView()
        {
            // Click handlers for price categories, discounts and cards are set in the XAML and
            // must exist on this class.
            InitializeComponent();
        }
    }
}
