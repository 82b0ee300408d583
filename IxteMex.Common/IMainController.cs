using System;
using System.Windows.Input;
using Brarovo.Framework.Common.CardProcessor;

namespace IxteMex.Common
{
	/// <summary>
	/// Интерфейс контроллера.
	/// </summary>
	public interface IMainController
	{
		//============================ Для доступа из моделей ============================
		IMainWindow MainWindow { get; }

		#region Обработка карт, автовыход и автовход

		/// <summary>
		/// Source of card swipe events used for card handling and auto-login.
		/// </summary>
		ICardProcessor CardProcessor { get; }

		/// <summary>
		/// Number of unhandled exceptions caught so far, with the text of the most recent one
		/// exposed next to it.
		/// </summary>
		int UnhandledExceptionsCount { get; }

		string LastUnhandledException { get; }

		/// <summary>
		/// Запуск таймера выхода в режим выбора сотрудника.
		/// </summary>
		void StartLogoutTimer();

		/// <summary>
		/// Приостанавливает таймер выхода в режим выбора сотрудника (увеличивает счётчик приостановок
		/// на 1).
		/// </summary>
		/// <returns>Объект, при уничтожении которого автовыход автоматически возобновится.</returns>
		IDisposable SuspendLogoutTimer();

		/// <summary>
		/// Отключает автовыход в режим выбора сотрудника.
		/// </summary>
		/// <returns>Объект, при уничтожении которого таймер автовыхода возобновит отсчёт от нуля
		/// (если выход не был приостановлен другим(и) таймером(их)).</returns>
		IDisposable DisableLogout();

		/// <summary>
		/// Истина, если таймер выхода в режим выбора сотрудника приостановлен.
		/// </summary>
		bool IsLogoutSuspended { get; }

		/// <summary>
		/// Отключает возможность останова сервера и приостанавливает срабатывание таймера автовхода.
		/// </summary>
		/// <returns>Объект, при уничтожении которого останов будет снова возможен и таймер автовхода возобновит отсчёт от нуля
		/// (если он не был приостановлен другим(и) таймером(ми)).</returns>
		IDisposable DisableServerStopping();
		
		/// <summary>
		/// Истина, если останов сервера запрошен.
		/// </summary>
		bool StopRequested { get; }
		
		/// <summary>
		/// Истина, если сервер в процессе останова.
		/// </summary>
		bool Stopping { get; }

		/// <summary>
		/// Both checks cover termination while an upgrade is being prepared, one for the
		/// application closing and one for the operating system shutting down.
		/// </summary>
		bool CheckAppClosingWhilePreparingToUpgrade();

		bool CheckSystemShutdownWhilePreparingToUpgrade();

		/// <summary>
		/// Запрашивает останов сервера. Если в данный момент останов невозможен (например, данные не синхронизированы), проверяет возможность останова
		/// каждую минуту, пока не получится это сделать. Остановив сервер, вызывает действие, указанное в afterStop.
		/// </summary>
		void TryStopServer(Action afterStop);
		
		/// <summary>
		/// Вызывать для каждого keyDown, входящего в приложение (выван из background-потока)
		/// </summary>
		/// <param name="e"></param>
		void DebugProcessKey(KeyEventArgs e);

		/// <summary>
		/// Устанавливает обработчик для непойманного exception. Первоначальный обработчик exceptions, устанавливаемый в конструкторе, логгирует их и завершает работу.
		///     Чтобы ошибка, возникшая в дизайнере (которая после выводится там же во всплывающем окне), не завершала его работу, обработчик заменяется на выбрасывающий exception заново.
		///     Метод позволяет под конкретный случай заменить обработчик и вернуть его обратно по окончании.
		/// </summary>
		/// <param name="handler">Обработчик исключения</param>
		/// <returns>Объект, при освобождении которого будет возвращён предыдущий обработчик исключения</returns>
		IDisposable OverrideUnhandledException(Action<string> handler);
		#endregion
	}
}
