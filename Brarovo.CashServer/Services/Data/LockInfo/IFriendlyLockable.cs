namespace Brarovo.CashServer.Services.Data.LockInfo
{
	/// <summary>
	/// Данный интерфейс реализуется блокируемыми сущностями.
	/// Позволяет получать сообщения о результате блокирования.
	/// </summary>
	public interface IFriendlyLockable
	{
		/// <summary>
		/// Сообщение, которое сервер возвращает, если объект уже был заблокирован.
		/// </summary>
		/// <param name="terminalName">Имя терминала, заблокировавшего объект.</param>
		/// <param name="userName">Имя пользователя, заблокировавшего объект.</param>
		string GetAlreadyLockedMessage(string terminalName, string userName);

		/// <summary>
		/// Сообщение, которое сервер возвращает, если в БД есть более новая ревизия объекта.
		/// </summary>
		string GetTooSmallRevisionMessage();

		/// <summary>
		/// Сообщение, которое сервер возвращает, если объект был удален.
		/// </summary>
		string GetObjectNotFoundMessage();

		/// <summary>
		/// Сообщение, которое сервер возвращает, если в БД есть новый объект.
		/// </summary>
		string GetNewObjectIsFoundMessage();
	}
}
