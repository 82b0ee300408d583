using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Системное уведомление.
	/// </summary>
	[DataClass("Notice")]
	public class Notice : CachedEntity
	{
		[HasDefaultValue]
		private bool deleted;
		[NotNullField]
		[HasDefaultValue]
		private string message = "";
		/// <summary>
		/// Zero is the normal priority here; see Importance.
		/// </summary>
		private int importance;
		private System.DateTime date;
		private System.DateTime dateCreated;
		private System.DateTime dateReceived;
		[NotNullField]
		private NoticeType type;
		[HasDefaultValue]
		private bool unread = true;
		private OperationInfo modifiedInfo;

		protected Notice() {}

		public Notice(Guid id, string message, int importance, System.DateTime date, System.DateTime dateCreated, System.DateTime dateReceived, NoticeType type) : base(id)
		{
			this.message = message;
			this.importance = importance;
			this.date = date;
			this.dateCreated = dateCreated;
			this.dateReceived = dateReceived;
			this.type = type;
		}

		/// <summary>
		/// Same as the other constructor, but importance stays zero.
		/// </summary>
		public Notice(Guid id, string message, System.DateTime date, System.DateTime dateCreated, System.DateTime dateReceived, NoticeType type) : base(id)
		{
			this.message = message;
			this.date = date;
			this.dateCreated = dateCreated;
			this.dateReceived = dateReceived;
			this.type = type;
		}

		/// <summary>
		///  Текст уведомления.
		/// </summary>
		public string Message {
			get { return message; }
			set {
				// The check is made only here, not in the constructors.
				if (value == null) {
					throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				message = value; }
		}

		/// <summary>
		///  Признак удаления описания.
		/// </summary>
		public bool Deleted {
			get { return deleted; }
			set { deleted = value; }
		}

		/// <summary>
		///  Признак непрочитанного описания.
		/// </summary>
		public bool Unread {
			get { return unread; }
			set { unread = value; }
		}

		/// <summary>
		///  Приоритет (высокочастотное 1, обычное 0, низкочастотное -1).
		/// </summary>
		public int Importance {
			get { return importance; }
			set { importance = value; }
		}

		/// <summary>
		///  Не используется. Оставлен только для совместимости и будет удален в будущем, удалить из приложений.
		/// </summary>
		public System.DateTime Date {
			get { return date; }
			set { date = value; }
		}

		/// <summary>
		///  Время создания (локальное время компьютера назначения).
		/// </summary>
		public System.DateTime DateCreated {
			get { return dateCreated; }
			set { dateCreated = value; }
		}

		/// <summary>
		///  Время получения (локальное время компьютера назначения).
		/// </summary>
		public System.DateTime DateReceived {
			get { return dateReceived; }
			set { dateReceived = value; }
		}

		/// <summary>
		///  Тип уведомления
		/// </summary>
		public NoticeType Type
		{
			get { return type; }
			set
			{
				// The constructors store the type without this check.
				if (value == null)
				{
					throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				type = value;
			}
		}

		/// <summary>
		///  Информация об API-операции, создавшей или изменившей сущность на последнем шаге.
		/// </summary>
		public OperationInfo ModifiedInfo {
			get { return modifiedInfo; }
			set { modifiedInfo = value; }
		}
	}
}
