namespace IxteMex.Views
{
    /// <summary>
    /// Окошко задания комментария блюда к позиции заказа
    /// </summary>
    public sealed partial class OrderItemProductCommentEditView
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public OrderItemProductCommentEditView()
        {
            InitializeComponent();
        }

        public void Init()
        {
            // Puts the caret after the existing comment text with nothing selected, so typing
            // appends instead of replacing it; Text must not be null.
            txtComment.SelectionLength = 0;
            txtComment.SelectionStart = txtComment.Text.Length;
        }
    }
}
