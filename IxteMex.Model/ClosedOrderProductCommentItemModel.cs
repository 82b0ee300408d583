/*
 * Wraps a product comment for a closed order. Name holds the comment text and Deleted its flag,
 * and a null comment throws ArgumentNullException.
 */
using System;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Model
{
	internal sealed class ClosedOrderProductCommentItemModel : IClosedOrderProductCommentItemModel
	{
		internal ClosedOrderProductCommentItemModel(IProductOrderItemComment comment)
		{
			if (comment == null)
			{
				throw new ArgumentNullException("comment");
			}

			Name = comment.Comment;
			Deleted = comment.Deleted;
		}

		public string Name { get; }

		public bool Deleted { get; }
	}
}
