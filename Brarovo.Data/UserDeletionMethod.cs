using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Пользователь или группа, которые передали сущность в списание.
	/// </summary>
	[DataClass("UserDeletionMethod")]
	public class UserDeletionMethod : OrderDeletionMethod
	{
		/// <summary>Конструктор для RPC</summary>
		protected UserDeletionMethod() // for rpc
		{
		}

		/// <summary>
		/// Конструктор инициализации
		/// </summary>
		/// <param name="id">Уникальный идентификатор представленного объекта</param>
		/// <param name="name">Наименование</param>
		/// <param name="shouldWriteoff">Следует списания?</param>
		/// <param name="user">Пользователь</param>
		/// <param name="group">группа</param>
		public UserDeletionMethod(string id, string name, bool shouldWriteoff,
			User user, Group group)
			: base(id, name, shouldWriteoff)
		{
			// User and group are both stored as given; either or both may be null, and nothing
			// here requires one of them.
			this.user = user;
			this.group = group;
		}
		
		
		/// <summary>
		/// Пользователь
		/// </summary>
		public User User
		{
			get { return user; }
			set { user = value; }
		}
		
		/// <summary>
		/// группа
		/// </summary>
		public Group Group
		{
			get { return group; }
			set { group = value; }
		}
		
		/// <summary>
		/// These fields have no NotNullField mark, so null is a valid stored state.
		/// </summary>
		private User user;
		private Group group;
	}
}
