using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using System.Reactive.Disposables;
using System.Reactive.Concurrency;
using System.Runtime.ExceptionServices;
using System.Reflection;
using System.Collections.Generic;

namespace Brarovo.Framework.Common
{
	/// <summary>
	/// Диспетчер, который предоставляет интерфейс IMainThreadDispatcher и позволяет выполнять общие задачи диспетчеризации из UI-потока,
	/// а также предоставляет статические методы.
	/// </summary>
	public class UiDispatcher : IMainThreadDispatcher
	{
		private static readonly object SyncObject = new object();
		private static Dispatcher? appDispatcher;

		private static readonly Action DoNothing = delegate { };

		/// <summary>
		/// Lazy, so the scheduler binds to whatever AppDispatcher resolves to on first use, not
		/// when the type loads.
		/// </summary>
		private static readonly Lazy<DispatcherScheduler> DispatcherSchedulerInstance
			= new Lazy<DispatcherScheduler>(() => new DispatcherScheduler(AppDispatcher));

		private static readonly Lazy<UiDispatcherTaskScheduler> TaskSchedulerInstance
			= new Lazy<UiDispatcherTaskScheduler>(() => new UiDispatcherTaskScheduler());


		/// <summary>
		/// Resolved once and never replaced. Without an Application it binds to the dispatcher of
		/// the first thread that reads it, so the first access must come from the UI thread.
		/// </summary>
		private static Dispatcher AppDispatcher
		{
			get
			{
				if (appDispatcher != null)
					return appDispatcher;
				else
				{
					lock (SyncObject)
					{
						// Checked again under the lock so that two threads racing on first access
						// store only one dispatcher.
						if (appDispatcher == null)
							Interlocked.Exchange(
								ref appDispatcher,
								System.Windows.Application.Current != null
									? System.Windows.Application.Current.Dispatcher
									: Dispatcher.CurrentDispatcher);
					}
					return appDispatcher;
				}
			}
		}

		/// <summary>
		/// Выполняет проверку доступа к диспетчеру :
		/// бросает исключение, если вызывающий поток не имеет доступа.
		/// </summary>
		public static void VerifyAccess()
		{
			AppDispatcher.VerifyAccess();
		}

		/// <summary>
		/// Выполняет проверку доступа к диспетчеру :
		/// возвращает true, если вызывающий поток имеет доступ, иначе false.
		/// </summary>
		public static bool CheckAccess()
		{
			return AppDispatcher.CheckAccess();
		}

		/// <summary>
		/// Ожидает, пока диспетчер не станет неактивным.
		/// </summary>
		public static void WaitForIdle()
		{
			AppDispatcher.Invoke(DispatcherPriority.ApplicationIdle, DoNothing);
		}

		/// <summary>
		/// Асинхронно выполняет операцию с Send приоритетом
		/// </summary>
		/// <param name="action">Операция</param>
		public static void ExecuteAsync(Action action)
		{
			AppDispatcher.BeginInvoke(DispatcherPriority.Send, action);
		}

		/// <summary>
		/// Асинхронно выполняет операцию 
		/// </summary>
		/// <param name="action">Операция</param>
		/// <param name="priority">Приоритет диспатчера</param>
		public static void ExecuteAsync(Action action, DispatcherPriority priority)
		{
			AppDispatcher.BeginInvoke(priority, action);
		}

		public static void ExecuteAsync<T1>(Action<T1> action, T1 arg1)
		{
			AppDispatcher.BeginInvoke(DispatcherPriority.Send, action, arg1);
		}

		public static void ExecuteAsync<T1>(Action<T1> action, T1 arg1, DispatcherPriority priority)
		{
			AppDispatcher.BeginInvoke(priority, action, arg1);
		}

		public static void ExecuteAsync<T1, T2>(Action<T1, T2> action, T1 arg1, T2 arg2)
		{
			AppDispatcher.BeginInvoke(DispatcherPriority.Send, action, arg1, arg2);
		}

		public static void ExecuteAsync<T1, T2, T3>(Action<T1, T2, T3> action, T1 arg1, T2 arg2, T3 arg3)
		{
			AppDispatcher.BeginInvoke(DispatcherPriority.Send, action, arg1, arg2, arg3);
		}

		/// <summary>
		/// Синхронно выполняет операцию с приоритетом Send в основном потоке
		/// </summary>
		/// <typeparam name="T1">Тип первого аргумента метода</typeparam>
		/// <typeparam name="T2">Тип второго аргумента метода</typeparam>
		/// <typeparam name="T3">Тип третьего аргумента метода</typeparam>
		/// <param name="action">Действие</param>
		/// <param name="arg1">Первый аргумент метода</param>
		/// <param name="arg2">Второй аргумент метода</param>
		/// <param name="arg3">Третий аргумент метода</param>
		public static void Execute<T1, T2, T3>(Action<T1, T2, T3> action, T1 arg1, T2 arg2, T3 arg3)
		{
			Execute(() => action.Invoke(arg1, arg2, arg3));
		}

		/// <summary>
		/// Синхронно выполняет операцию с приоритетом Send в основном потоке
		/// </summary>
		/// <typeparam name="T1">Тип первого аргумента метода</typeparam>
		/// <typeparam name="T2">Тип второго аргумента метода</typeparam>
		/// <param name="action">Действие</param>
		/// <param name="arg1">Первый аргумент метода</param>
		/// <param name="arg2">Второй аргумент метода</param>
		public static void Execute<T1, T2>(Action<T1, T2> action, T1 arg1, T2 arg2)
		{
			Execute(() => action.Invoke(arg1, arg2));
		}

		/// <summary>
		/// Синхронно выполняет операцию с приоритетом Send в основном потоке
		/// </summary>
		/// <typeparam name="T1">Тип первого аргумента метода</typeparam>
		/// <param name="action">Действие</param>
		/// <param name="arg1">Первый аргумент метода</param>
		public static void Execute<T1>(Action<T1> action, T1 arg1)
		{
			Execute(() => action.Invoke(arg1));
		}

		/// <summary>
		/// Синхронно выполняет операцию с приоритетом Send в основном потоке
		/// </summary>
		/// <param name="action">Действие</param>
		public static void Execute(Action action)
		{
			Execute(action, DispatcherPriority.Send);
		}

		// The call is posted and waited for (Mono's own WindowsBase, no longer loaded, had no
		// Invoke<TResult> and its Invoke from another thread never returned).
		private static object InvokeAndWait(DispatcherPriority priority, Delegate method)
		{
			using (var done = new ManualResetEventSlim())
			{
				object result = null;
				AppDispatcher.BeginInvoke(priority, () => { try { result = method.DynamicInvoke(); } finally { done.Set(); } });
				done.Wait();
				return result;
			}
		}

		/// <summary>
		/// Синхронно выполняет операцию в основном потоке
		/// </summary>
		/// <param name="action">Действие</param>
		/// <param name="priority">Приоритет</param>
		public static void Execute(Action action, DispatcherPriority priority)
		{
			// On the UI thread the action runs inline and the priority argument is ignored,
			// because a blocking Invoke on the same thread is not needed.
			if (AppDispatcher.CheckAccess())
			{
				action();
			}
			else
			{
				// The exception is caught on the UI thread and handed back as a value, then
				// rethrown on the calling thread. Capture keeps the original stack trace.
				var ex = (ExceptionDispatchInfo)InvokeAndWait(priority, () =>
                {
                    try
                    {
                        action();
                        return null;
                    }
                    catch (TargetInvocationException ex)
                    {
                        return ExceptionDispatchInfo.Capture(ex.InnerException);
                    }
                    catch (Exception ex)
                    {
                        return ExceptionDispatchInfo.Capture(ex);
                    }
                });


				ex?.Throw();
			}
		}

		/// <summary>
		/// Синхронно выполняет функцию в основном потоке
		/// </summary>
		public static TResult Execute<T1, T2, T3, T4, TResult>(Func<T1, T2, T3, T4, TResult> func, T1 arg1, T2 arg2, T3 arg3, T4 arg4)
		{
			return Execute(() => func.Invoke(arg1, arg2, arg3, arg4));
		}

		/// <summary>
		/// Синхронно выполняет функцию в основном потоке
		/// </summary>
		public static TResult Execute<T1, T2, T3, TResult>(Func<T1, T2, T3, TResult> func, T1 arg1, T2 arg2, T3 arg3)
		{
			return Execute(() => func.Invoke(arg1, arg2, arg3));
		}

		/// <summary>
		/// Синхронно выполняет функцию в основном потоке
		/// </summary>
		public static TResult Execute<T1, T2, TResult>(Func<T1, T2, TResult> func, T1 arg1, T2 arg2)
		{
			return Execute(() => func.Invoke(arg1, arg2));
		}

		/// <summary>
		/// Синхронно выполняет функцию в основном потоке
		/// </summary>
		public static TResult Execute<T1, TResult>(Func<T1, TResult> func, T1 arg1)
		{
			return Execute(() => func.Invoke(arg1));
		}

		/// <summary>
		/// Синхронно выполняет функцию в основном потоке
		/// </summary>
		public static TResult Execute<TResult>(Func<TResult> func)
		{
			return Execute(func, DispatcherPriority.Send);
		}

		/// <summary>
		/// Синхронно выполняет функцию в основном потоке с указанным приоритетом
		/// </summary>
		public static TResult Execute<TResult>(Func<TResult> func, DispatcherPriority priority)
		{
			if (AppDispatcher.CheckAccess())
			{
				return func();
			}
			else
			{
				return
					((Either<TResult, ExceptionDispatchInfo>)InvokeAndWait(priority, () =>
                    {
                        try
                        {
                            return Either<TResult, ExceptionDispatchInfo>.CreateLeft(func());
                        }
                        catch (TargetInvocationException ex)
                        {
                            return Either<TResult, ExceptionDispatchInfo>.CreateRight(ExceptionDispatchInfo.Capture(ex.InnerException));
                        }
                        catch (Exception ex)
                        {
                            return Either<TResult, ExceptionDispatchInfo>.CreateRight(ExceptionDispatchInfo.Capture(ex));
                        }
                    }))
					.Case(
						result => result,
						exception =>
						{
							exception.Throw();
							// Never reached, because Throw always throws. It exists only to
							// satisfy the return type.
							return default!;
						});
			}
		}

		/// <summary>
		/// Планировщик, выполняющий задачи в UI-потоке.
		/// </summary>
		public static IScheduler DispatcherScheduler => DispatcherSchedulerInstance.Value;

		IScheduler IMainThreadDispatcher.MainThreadScheduler => DispatcherScheduler;
		/// <summary>
		/// Calling CheckAccess forces AppDispatcher to resolve on the calling thread, which
		/// captures it if this runs first.
		/// </summary>
		void IMainThreadDispatcher.CaptureMainThreadContext() { CheckAccess(); }
		bool IMainThreadDispatcher.CheckAccess() { return CheckAccess(); }
		void IMainThreadDispatcher.ExecuteAsync(Action action) { ExecuteAsync(action); }
		void IMainThreadDispatcher.Execute(Action action) { Execute(action); }
		TResult IMainThreadDispatcher.Execute<TResult>(Func<TResult> func) { return Execute(func); }
		TResult IMainThreadDispatcher.ExecuteWithMessagePumping<TResult>(Func<TResult> func) { return ExecuteWithMessagePumping(func); }
		void IMainThreadDispatcher.ExecuteWithMessagePumping(Action action) { ExecuteWithMessagePumping(action); }
		void IMainThreadDispatcher.ExecuteWithMessagePumping(Task task) { ExecuteWithMessagePumping(task); }
		Task<TResult> IMainThreadDispatcher.ExecuteWithMessagePumping<TResult>(Task<TResult> task)
		{
			// The wait has finished, so the returned task is already complete.
			ExecuteWithMessagePumping(task);
			return task;
		}

		void IMainThreadDispatcher.VerifyAccess() { VerifyAccess(); }

		void IMainThreadDispatcher.RethrowExceptionToMainThread(Task task) { task.RethrowExceptionToUiThread(); }

		/// <summary>
		/// Выполняет функцию в фоновом потоке, продолжая обработку сообщений UI-потока до её завершения.
		/// </summary>
		public static TResult ExecuteWithMessagePumping<TResult>(Func<TResult> func)
		{
			// Must be called on the UI thread, because the wait pumps that thread's messages.
			VerifyAccess();

			return
				ExecuteWithMessagePumping(
					Task<TResult>.Factory.StartNew(func, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default));
		}

		/// <summary>
		/// Выполняет действие в фоновом потоке, продолжая обработку сообщений UI-потока до его завершения.
		/// </summary>
		public static void ExecuteWithMessagePumping(Action action)
		{
			VerifyAccess();

			ExecuteWithMessagePumping(Task.Run(action));
		}

		/// <summary>
		/// Ожидает завершения задачи, продолжая обработку сообщений UI-потока.
		/// </summary>
		public static void ExecuteWithMessagePumping(Task task)
		{
			ExecuteWithMessagePumpingCore(task);
		}

		/// <summary>
		/// Ожидает завершения задачи, продолжая обработку сообщений UI-потока, и возвращает её результат.
		/// </summary>
		public static TResult ExecuteWithMessagePumping<TResult>(Task<TResult> task)
		{
			ExecuteWithMessagePumpingCore(task);
			return task.Result;
		}

		/// <summary>
		/// PushFrame runs a nested message loop on the UI thread, so input and rendering keep going
		/// while the task runs. The continuation clears Continue when the task ends in any state,
		/// which ends the loop. If the task has already finished, the loop still exits as soon as
		/// that continuation runs.
		/// </summary>
		private static void ExecuteWithMessagePumpingCore(Task task)
		{
			VerifyAccess();

			var frame = new DispatcherFrame();
			// The no-op wakes the loop; ending the frame wakes it too.
			var dispatcher = Dispatcher.CurrentDispatcher;
			task.ContinueWith(_ =>
			{
				frame.Continue = false;
				dispatcher.BeginInvoke(DispatcherPriority.Send, DoNothing);
			});
			Dispatcher.PushFrame(frame);

			try
			{
				// The task is complete by now, so Wait does not block. It is used only to surface
				// the task's exception.
				task.Wait();
			}
			catch (AggregateException exception)
			{
				// Only a faulted task is rethrown. A cancelled task ends quietly here, and the
				// generic overload then throws when it reads Result.
				if (task.IsFaulted)
					throw ExceptionHelper.PrepareForRethrow(exception.Flatten().InnerException);
			}
		}


		internal static void ReThrowExceptionToUiThread(AggregateException? aggregateException)
		{
			// A null exception means there is nothing to report, so no work is scheduled.
			if (aggregateException == null)
				return;

			// The innermost exception is rethrown, asynchronously on the UI thread, so it surfaces
			// there as an unhandled dispatcher exception rather than on the caller.
			var edi = ExceptionDispatchInfo.Capture(aggregateException.GetBaseException());

			DispatcherScheduler.Schedule(
				edi,
				(_, e) =>
				{
					e.Throw();
					return Disposable.Empty;
				});
		}

		public static TaskScheduler TaskScheduler => TaskSchedulerInstance.Value;

		private sealed class UiDispatcherTaskScheduler : TaskScheduler
		{
			/// <summary>
			/// Tasks are posted at Send priority, ahead of lower-priority dispatcher work but still
			/// queued.
			/// </summary>
			protected override void QueueTask(Task task)
				=> UiDispatcher.ExecuteAsync(() => TryExecuteTask(task));

			/// <summary>
			/// Inlining happens only on the UI thread. Elsewhere the task must go through the
			/// queue.
			/// </summary>
			protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
				=> UiDispatcher.CheckAccess() && TryExecuteTask(task);

			protected override IEnumerable<Task> GetScheduledTasks()
				=> throw new NotSupportedException();

			/// <summary>
			/// One, because every task runs on the single UI thread.
			/// </summary>
			public override Int32 MaximumConcurrencyLevel => 1;
		}
	}
}
