using System;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Kitchen
{
	/// <summary>
	/// Примечание к блюду на кухне.
	/// <remarks>Неизменяемый.</remarks>
	/// </summary>
	[CashServerDataClass]
	public sealed class KitchenOrderProductItemComment : IKitchenOrderProductItemComment
	{
		/// <summary>
		/// Примечание.
		/// </summary>
		private readonly string comment;

		/// <summary>
		/// Удален или нет.
		/// </summary>
		[DontSerializeIfDefaultValue]
		private readonly bool deleted;

		/// <summary>
		/// Для десериализации.
		/// </summary>
		private KitchenOrderProductItemComment()
		{
		}

		/// <summary>
		/// Инициализирует новый экземпляр <see cref="KitchenOrderProductItemComment"/>.
		/// </summary>
		/// <param name="comment"><see cref="Comment"/>.</param>
		/// <param name="deleted"><see cref="Deleted"/>.</param>        
		/// <exception cref="ArgumentNullException">Значение <paramref name="comment"/> равно <c>null</c>.</exception>
		public KitchenOrderProductItemComment(string comment, bool deleted)
		{
			// Only null is rejected; an empty string is accepted as a comment.
			if (comment == null)
			{
				throw new ArgumentNullException("comment");
			}

			this.comment = comment;
			// Deleted is kept as a flag rather than dropping the comment, so its text stays
			// available.
			this.deleted = deleted;
		}

		public string Comment
		{
			get { return comment; }
		}

		public bool Deleted
		{
			get { return deleted; }
		}
	}
}
