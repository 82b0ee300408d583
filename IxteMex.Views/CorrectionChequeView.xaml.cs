/*
 * Code-behind with no logic of its own: constructing the view only loads its layout from XAML.
 */
using System.Windows;
using Microsoft.Surface.Presentation.Controls;
using IxteMex.Common.Utils;

namespace IxteMex.Views
{
    /// <summary>
    /// Представление корректирующего чека
    /// </summary>
    public partial class CorrectionChequeView
    {

        public CorrectionChequeView()
        {
            // Must run first, since the view's named elements stay unset until this call.
            InitializeComponent();
        }
    }
}
