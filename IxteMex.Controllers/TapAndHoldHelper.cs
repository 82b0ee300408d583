/*
 * Turns a press on a WPF element into an awaitable yes/no by racing a dispatcher timer against the
 * release event: true if the timer fires first, false if the button or finger comes up first. Each
 * call gets its own timer and handler, and whichever side wins detaches the handler and stops the
 * timer.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace IxteMex.Controllers
{
    internal static class TapAndHoldHelper
    {
        public static Task<bool> MouseHold(FrameworkElement element, TimeSpan duration)
        {
            // DispatcherTimer ticks on the creating thread's dispatcher, so tick and release
            // handlers run on one thread and cannot interleave.
            var timer = new System.Windows.Threading.DispatcherTimer { Interval = duration };
            var task = new TaskCompletionSource<bool>();
            // Declared as null first so the lambda can refer to itself when unsubscribing.
            MouseButtonEventHandler mouseUpHandler = null;
            mouseUpHandler = (sender, e) =>
            {
                element.PreviewMouseUp -= mouseUpHandler;
                timer.Stop();
                // SetResult throws on an already completed task; this check keeps a late release
                // from throwing.
                if (!task.Task.IsCompleted)
                {
                    task.SetResult(false);
                }
            };
            element.PreviewMouseUp += mouseUpHandler;
            timer.Tick += (sender, e) =>
            {
                element.PreviewMouseUp -= mouseUpHandler;
                // Stopping here keeps a repeating tick from calling SetResult twice.
                timer.Stop();
                task.SetResult(true);
            };
            timer.Start();
            return task.Task;
        }

        /// <summary>
        /// Same race as MouseHold, with PreviewTouchUp as the release.
        /// </summary>
        public static Task<bool> TouchHold(FrameworkElement element, TimeSpan duration)
        {
            var timer = new System.Windows.Threading.DispatcherTimer { Interval = duration };
            var task = new TaskCompletionSource<bool>();
            EventHandler<TouchEventArgs> touchUpHandler = null;
            touchUpHandler = (sender, e) =>
            {
                element.PreviewTouchUp -= touchUpHandler;
                timer.Stop();
                if (!task.Task.IsCompleted)
                {
                    task.SetResult(false);
                }
            };
            element.PreviewTouchUp += touchUpHandler;
            timer.Tick += (sender, e) =>
            {
                element.PreviewTouchUp -= touchUpHandler;
                timer.Stop();
                task.SetResult(true);
            };
            timer.Start();
            return task.Task;
        }

        /// <summary>
        /// A hold that a touch started waits for the finger; any other waits for the mouse button.
        /// </summary>
        public static Task<bool> TouchHold(FrameworkElement element, TimeSpan duration, RoutedEventArgs startEventArgs)
        {
            return startEventArgs is TouchEventArgs ? TouchHold(element, duration) : MouseHold(element, duration);
        }
    }
}
