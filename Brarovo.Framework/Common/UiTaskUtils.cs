using System;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;

namespace Brarovo.Framework.Common {
	/// <summary>
	/// Класс с полезными методами для работы с задачами в UI-потоке
	/// </summary>
	public static class UiTaskUtils {
		/// <summary>
		/// Перебрасывает исключение в UI-поток.
		/// Кладет исключение таски в диспетчер, что приводит к падению приложения с информацией об этом исключении. Это гораздо лучше, чем просто игнорировать исключение и продолжать работать.
		/// </summary>
		/// <param name="task">Таска, возможное исключение которой нужно перебросить</param>
		public static void RethrowExceptionToUiThread(this Task task) {
			// OnlyOnFaulted skips successful and cancelled tasks.
			task.ContinueWith(failedTask => ReThrowExceptionToUiThread(failedTask.Exception), TaskContinuationOptions.OnlyOnFaulted);
		}

		/// <summary>
		/// Null means no exception, so nothing is scheduled.
		/// </summary>
		private static void ReThrowExceptionToUiThread(AggregateException aggregateException) {
			if (aggregateException == null) {
				return;
			}
			//Так мы сохранили информацию оригинальном стектрейсе
			var exceptionDispatchInfo = ExceptionDispatchInfo.Capture(aggregateException.GetBaseException());
			// Rethrowing inside the dispatcher callback surfaces the error on the UI thread, so it
			// is not lost on the pool thread.
			UiDispatcher.DispatcherScheduler.Schedule(exceptionDispatchInfo, (_, dispatchInfo) => {
				//При проброски исключения в ином потоке, информация о нем будет потеряна, так и сделано, чтобы ее сохранить
				dispatchInfo.Throw();
				// Never reached, because Throw always exits; it only satisfies the Schedule
				// delegate's return type.
				return Disposable.Empty;
			});
		}
	}
}
