/*
 * Models a comment attached to an order item as a leaf row in the order item tree, holding its
 * text and state in read-only WPF dependency properties. Update copies the text and the deleted
 * flag from an entity, and Name shows that text. Subclasses supply the cooking builder and the
 * parent item.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using Brarovo.Framework.Common;

namespace IxteMex.Model
{
	/// <summary>
	/// Модель комментария к блюду в заказе.
	/// </summary>
	internal abstract class OrderItemCommentModelBase : OrderItemModel, IOrderItemCommentModelBase
	{
		/// <summary>
		/// Only this class holds the key, so outside code can read Comment but not set it; it stays
		/// an empty string until Update runs.
		/// </summary>
		static readonly DependencyPropertyKey CommentPropertyKey = DependencyPropertyHelper<OrderItemCommentModelBase>.RegisterReadOnly(o => o.Comment, string.Empty);
		public static readonly DependencyProperty CommentProperty = CommentPropertyKey.DependencyProperty;

		/// <summary>
		/// Текст комментария.
		/// </summary>
		public string Comment
		{
			get { return (string)GetValue(CommentProperty); }
			private set { SetValue(CommentPropertyKey, value); }
		}

		/// <summary>
		/// The key is internal, so other classes in this assembly can also write State.
		/// </summary>
		internal static readonly DependencyPropertyKey StatePropertyKey = DependencyPropertyHelper<OrderItemCommentModelBase>.RegisterReadOnly(o => o.State);
		public static readonly DependencyProperty StateProperty = StatePropertyKey.DependencyProperty;
		
		[NotNull]
		public OrderProductState State
		{
			get { return (OrderProductState)GetValue(StateProperty); }
			protected set { SetValue(StatePropertyKey, value); }
		}

		[NotNull]
		public abstract ICookingOrderItemBuilder CookingOrderItem { get; }

		[NotNull]
		public abstract IOrderItemModel Parent { get; }

		/// <summary>
		/// Отображаемое имя.
		/// </summary>
		public override string Name
		{
			get { return Comment; }
		}

		/// <summary>
		/// Признак позиции типа светофор.
		/// </summary>
		public override bool IsTimePayService
		{
			get { return false; }
		}

		public override IReadOnlyList<IOrderItemModel> Children
		{
			// Comments have no children, so callers must check HasChildren, which is false, before
			// reading this.
			get { throw new System.NotSupportedException(); }
		}

		public override bool HasChildren
		{
			get { return false; }
		}

		public override bool IncludeInLinearList
		{
			get { return true; }
		}

		/// <summary>
		/// Each instance gets a fresh Guid as its identifier rather than one taken from the comment
		/// entity.
		/// </summary>
		internal OrderItemCommentModelBase(IOrderModel order) : base(Guid.NewGuid(), order)
		{
		}

		/// <summary>
		/// Обновляет состояние модели данными из сущности.
		/// </summary>
		public void Update([NotNull] IProductOrderItemComment comment)
		{
			// Fails at once, before any property changes, so a null entity leaves the model as it
			// was.
			if (comment == null)
				throw new ArgumentNullException("comment");

			Comment = comment.Comment;
			Deleted = comment.Deleted;
		}

		/// <summary>
		/// Проставить признак удалён (на случай перемещения позиций при печати на несколько кассовых принтеров).
		/// </summary>
		public override void SetDeleted()
		{
			// Only the flag changes; the comment text is kept.
			Deleted = true;
		}
	}
}
