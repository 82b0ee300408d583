using Brarovo.Framework.Common.CardProcessor;
using System;
using System.Windows.Input;

namespace IxteMex.Common.Ui
{
	/// <summary>
	/// Controller for the main window, covering logout timing, server stop guards and
	/// unhandled-exception routing.
	/// </summary>
	public interface IMainController : IMainControllerBase
	{
		IMainWindow MainWindow { get; }

		ICardProcessor CardProcessor { get; }

		void StartLogoutTimer();

		/// <summary>
		/// Logout timing is held off until the returned token is disposed; IsLogoutSuspended
		/// reports whether such a token is live.
		/// </summary>
		IDisposable SuspendLogoutTimer();

        IDisposable DisableLogout();

		bool IsLogoutSuspended { get; }

		/// <summary>
		/// Запрещает сервер на остановку приложения
		/// (используется для запрета остановки внутренних модулей,
		/// таких как печатный сервер)
		/// </summary>
		IDisposable DisableServerStopping();

		/// <summary>
		/// Был запрос на остановку сервера, который был отложен 
		/// из-за планируемого выполнения действия, не совместимого
		/// с остановкой сервера.
		/// </summary>
		bool StopRequested { get; }

		/// <summary>
		/// Set once stopping is under way, as distinct from StopRequested, which marks a stop that
		/// was deferred.
		/// </summary>
		bool Stopping { get; }

		/// <summary>
		/// Проверяет, можно ли закрывать кассу или обновить или выкл. программу.
		/// </summary>
		/// <returns>True, если можно закрывать.</returns>
		bool CheckAppClosingWhilePreparingToUpgrade();

		/// <summary>
		/// Проверяет, можно ли выключить компьютер или обновиться.
		/// </summary>
		/// <returns>True, если можно выключать.</returns>
		bool CheckSystemShutdownWhilePreparingToUpgrade();

		void DebugProcessKey(KeyEventArgs e);

		/// <summary>
		/// Routes unhandled exception messages to the given handler until the returned token is
		/// disposed.
		/// </summary>
		IDisposable OverrideUnhandledException(Action<string> handler);
	}
}
