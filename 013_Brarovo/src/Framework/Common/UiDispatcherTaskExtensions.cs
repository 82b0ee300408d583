using System.Threading.Tasks;

namespace Brarovo.Framework.Common
{
    /// <summary>
    /// Расширения задач для работы с UI-потоком.
    /// </summary>
    public static class UiDispatcherTaskExtensions
    {
        /// <summary>
        /// Распространяет исключения, возникшие в этой задаче, которая должна быть запущена в UI-потоке, в UI-поток (если есть поток с UI).
        /// </summary>
        /// <param name="task">Задача, запускаемая в потоке UI</param>
        public static void RethrowExceptionToUiThread(this Task task)
        {
            // Runs only when the task faults. Successful or cancelled tasks do nothing. The
            // AggregateException is passed on as is.
            task.ContinueWith(failedTask => UiDispatcher.ReThrowExceptionToUiThread(failedTask.Exception), TaskContinuationOptions.OnlyOnFaulted);
        }
    }
}
