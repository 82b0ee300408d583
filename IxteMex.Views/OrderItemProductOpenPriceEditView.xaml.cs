/*
 * Code-behind for the open price dialog, whose Init places the caret after the current txtComment
 * text with nothing selected.
 */
using System.Windows;

namespace IxteMex.Views
{
    /// <summary>
    /// Диалог ввода свободной цены
    /// </summary>
    public sealed partial class OrderItemProductOpenPriceEditView
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public OrderItemProductOpenPriceEditView()
        {
            InitializeComponent();
        }

        public void Init()
        {
            txtComment.SelectionLength = 0;
            txtComment.SelectionStart = txtComment.Text.Length;
        }
    }
}
