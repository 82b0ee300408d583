using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.Data.LockInfo
{
	/// <summary>
	/// Serialized by member name. Callers tell apart a lock that was refused, a revision that is
	/// stale, and a server that cannot be reached.
	/// </summary>
	[DataContract]
	public enum LockResultType
	{
		/// <summary>Объект успешно заблокирован</summary>
		[EnumMember]
		Success,
		/// <summary>Объект уже был заблокирован другим пользователем</summary>
		[EnumMember]
		AlreadyLocked,
		/// <summary>Некорректная ревизия объекта</summary>
		[EnumMember]
		TooSmallRevision,
		/// <summary>Ошибка соединения при попытке запросить блокировку или проверки блокировок</summary>
		[EnumMember]
		ConnectionFailed,
		/// <summary>Главная касса еще недоступна для работы</summary>
		[EnumMember]
		MainCashIsNotReady,
		/// <summary>Объект не найден на сервере</summary>
		[EnumMember]
		ObjectNotFound,
		/// <summary>На сервере был обнаружен новый объект</summary>
		[EnumMember]
		NewObjectIsFound,
		/// <summary>Новый объект был удален</summary>
		[EnumMember]
		NewObjectIsDeleted
	}
}
