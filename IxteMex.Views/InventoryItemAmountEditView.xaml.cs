/*
 * Code-behind for the ingredient amount edit view; the constructor only loads the XAML layout
 * through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using Brarovo.Framework.Common;

using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.CustomControls.Numpad;

namespace IxteMex.Views
{
    /// <summary>
    /// Редактирование количества ингредиента.
    /// </summary>
    public sealed partial class InventoryItemAmountEditView
    {
        public InventoryItemAmountEditView()
        {
            InitializeComponent();
        }
    }
}
