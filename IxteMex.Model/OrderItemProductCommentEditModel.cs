using System;
using System.Windows;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;

namespace IxteMex.Model
{
    /// <summary>
    /// Модель редактирования комментария к товару в позиции заказа.
    /// </summary>
    internal sealed class OrderItemProductCommentEditModel : DisposableModelBase<OrderItemProductCommentEditModel>, IOrderItemProductCommentEditModel
    {
        private static readonly DependenciesTracker<OrderItemProductCommentEditModel> Tracker;

        /// <summary>
        /// Признак возможности удаления существующего комментария
        /// </summary>
        public bool IsDeleteEnable { get; }

        /// <summary>
        /// Признак того, что комментарий доступен только для чтения
        /// </summary>
        public bool IsReadOnly { get; }

        #region Comment dependency property

        /// <summary>
        /// Identifies CommentProperty dependency property.
        /// </summary>
        public static readonly DependencyProperty CommentProperty =
            Register<string>(o => o.Comment, String.Empty);

        /// <summary>
        /// Текст комментария
        /// </summary>
        public string Comment
        {
            get { return (string)GetValue(CommentProperty); }
            set { SetValue(CommentProperty, value); }
        }

        #endregion

        #region IsOkEnable dependency property

        /// <summary>
        /// Identifies IsOkEnable dependency property key.
        /// </summary>
        private static readonly DependencyPropertyKey IsOkEnablePropertyKey =
                    RegisterReadOnly<bool>(o => o.IsOkEnable, false);
        /// <summary>
        /// Identifies IsOkEnable dependency property.
        /// </summary>
        public static readonly DependencyProperty IsOkEnableProperty = IsOkEnablePropertyKey.DependencyProperty;

        /// <summary>
        /// Проверка возможности добавления комментария
        /// </summary>
        /// <remarks>
        /// Значение берется из <see cref="CommentProperty"/>.
        /// </remarks>
        /// <returns>
        /// Возвращает значение <see cref="bool"/>.
        /// </returns>
        public bool IsOkEnable
        {
            get { return (bool)GetValue(IsOkEnableProperty); }
        }

        #endregion

        /// <summary>
        /// The dependency graph is built once per type and shared by every instance through
        /// Tracker.
        /// </summary>
        static OrderItemProductCommentEditModel()
        {
            Tracker = new DependenciesTracker<OrderItemProductCommentEditModel>();
            // OK is enabled only for an editable, non-blank comment. IsReadOnly is fixed at
            // construction, so only CommentProperty is declared as a trigger.
            Tracker.AddDependency(
                IsOkEnablePropertyKey,
                m => !m.IsReadOnly && !m.Comment.IsNullOrWhiteSpace(),
                CommentProperty);
        }
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="comment">Существующий комментарий позиции заказа</param>
        /// <param name="isReadonly">Комментарий к распечатанной позиции заказа</param>
        public OrderItemProductCommentEditModel(string comment, bool isReadonly)
        {
            // A missing comment on a printed item cannot be created, because a read-only model
            // would have nothing to show and nothing to save.
            if (comment == null && isReadonly)
            {
                throw new ArgumentException("Cannot create comment for printed order item", nameof(isReadonly));
            }
            IsReadOnly = isReadonly;
            // Delete is offered only for a comment that already exists and is editable. A null
            // comment means a new one is being added.
            IsDeleteEnable = comment != null && !isReadonly;

            // The empty-string default keeps Comment non-null, which the IsOkEnable rule relies on
            // when it calls IsNullOrWhiteSpace.
            Comment = comment ?? String.Empty;
            // Tracking starts after IsReadOnly and Comment are set, so the first IsOkEnable
            // evaluation already sees the final inputs.
            StartTracking(Tracker);
        }
    }
}
