using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Класс для работы с правами скидки
	/// </summary>
	[DataClass("DiscountRights")]
	public class DiscountRights
	{
		/// <summary>
		/// Конструктор.
		/// </summary>
		public DiscountRights()
		{
		}

		/// <summary>
		/// Конструктор инициализации
		/// </summary>
		/// <param name="mustBeConfirmed">Флаг, указывающий, что скидка должна быть подтверждена менеджером</param>
		/// <param name="confirmedBy">Роль, пользователь с которой подтвердил скидку</param>
		/// <param name="forSecondSlidingOnly">Тип скидки, которой можно применить только на втором слайдинг-экране.</param>
		public DiscountRights(bool mustBeConfirmed, Role confirmedBy, bool forSecondSlidingOnly) : this()
		{
			// The confirming role is stored as given and may be null even when confirmation is
			// required; nothing here checks the two together.
			this.mustBeConfirmed = mustBeConfirmed;
			this.confirmedBy = confirmedBy;
			this.forSecondSlidingOnly = forSecondSlidingOnly;
		}


		/// <summary>
		/// Коллекция ролей, которым разрешено применять скидку
		/// </summary>
		public HashSet<Role> AllowedRoles
		{
			// No setter: the set is created once and edited in place, so it is never null. An
			// empty set is a valid state; this class does not say what it means for access.
			get { return allowedRoles; }
		}

		/// <summary>
		/// Флаг, указывающий, что скидка должна быть подтверждена менеджером
		/// </summary>
		public bool MustBeConfirmed
		{
			get { return mustBeConfirmed; }
			set { mustBeConfirmed = value; }
		}

		/// <summary>
		/// Роль, пользователь с которой должен подтвердить скидку
		/// </summary>
		public Role ConfirmedBy
		{
			get { return confirmedBy; }
			set { confirmedBy = value; }
		}

		/// <summary>
		/// Тип скидки, которой можно применить только на втором слайдинг-экране.
		/// </summary>
		public bool ForSecondSlidingOnly
		{
			get { return forSecondSlidingOnly; }
			set { forSecondSlidingOnly = value; }
		}

		private bool mustBeConfirmed;
		private Role confirmedBy;
		private bool forSecondSlidingOnly;
		
		/// <summary>
		/// Readonly and NotNullField, so AllowedRoles can be relied on to be non-null.
		/// </summary>
		[NotNullField] [HasDefaultValue] private readonly HashSet<Role> allowedRoles = new HashSet<Role>();
	}
}
