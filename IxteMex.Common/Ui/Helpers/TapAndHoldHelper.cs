using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Threading;
using Brarovo.Framework.Common.Helpers;
using IxteMex.Common.Ui.Behaviors;

namespace IxteMex.Common.Ui.Helpers
{
	/// <summary>
	/// Набор вспомогательных методов для обработки касаний на экране с длительным ожиданием.
	/// </summary>
	public static class TapAndHoldHelper
	{
		/// <summary>
		/// Пороговое отклонение указателя при обработки касания с длительным ожиданием.
		/// </summary>
		private const double Threshold = 10.0;
		
		/// <summary>
		/// Обрабатывает касание с длительным ожиданием (мышь).
		/// </summary>
		/// <param name="element">Элемент, для которого нужно обработать касание с длительным ожиданием.</param>
		/// <param name="duration">Длительность ожидания на элементе.</param>
		/// <returns>Было ли удержание указателя на месте в течение заданного времени.</returns>
		public static Task<bool> MouseHold(FrameworkElement element, TimeSpan duration)
		{
			return InputHold(
				element,
				duration,
				Mouse.GetPosition,
				x =>
				{
					MouseButtonEventHandler handler = new MouseButtonEventHandler(x.Invoke);
					element.PreviewMouseUp += handler;
					return Disposable.Create(() => element.PreviewMouseUp -= handler);
				});
		}
		
		/// <summary>
		/// Обрабатывает касание с длительным ожиданием (тач).
		/// </summary>
		/// <param name="element">Элемент, для которого нужно обработать касание с длительным ожиданием.</param>
		/// <param name="duration">Длительность ожидания на элементе.</param>
		/// <param name="args">Аргументы обрабатываемого события.</param> 
		/// <returns>Было ли удержание указателя на месте в течение заданного времени.</returns>
		public static Task<bool> TouchHold(FrameworkElement element, TimeSpan duration, RoutedEventArgs args)
		{
			// Throws InvalidCastException unless args carries touch event data; the device is
			// captured so the up handler and timer read the same finger.
			var touchDevice = ((TouchEventArgs)args).TouchDevice;
			
			return InputHold(
				element,
				duration,
				x => touchDevice.GetTouchPoint(x).Position,
				x =>
				{
					EventHandler<TouchEventArgs> handler = new EventHandler<TouchEventArgs>(x.Invoke);
					element.PreviewTouchUp += handler;
					return Disposable.Create(() => element.PreviewTouchUp -= handler);
				});
		}
		
		/// <summary>
		/// Completes true only when the timer fires with the pointer still within Threshold of its
		/// start; input-up or any scroll first completes false.
		/// </summary>
		private static Task<bool> InputHold(
			FrameworkElement element,
			TimeSpan duration,
			Func<FrameworkElement, Point> getInputPosition,
			Func<Action<object, EventArgs>, IDisposable> subscribeInputUpHandler)
		{
			IDisposable unsubscribeInputUpHandler = null;
			// Positions are measured against the scroll viewer when there is one, so content
			// moving under a still finger is not read as stillness.
			ScrollViewer scrollViewer = element.GetParent<ScrollViewer>();
			
			DispatcherTimer timer = new DispatcherTimer
			{
				Interval = duration
			};
			
			var task = new TaskCompletionSource<bool>();

			Action preventScrollingAction = null;
			var startInputPosition = default(Point);
			
			void TimerTickHandler(object sender, EventArgs e)
			{
				// Unsubscribing before completing the task keeps a late input-up from calling
				// SetResult a second time, which would throw.
				unsubscribeInputUpHandler?.Dispose();
				if (scrollViewer != null)
					scrollViewer.ScrollChanged -= InputUpHandler;
				timer.Stop();
				var endInputPosition = getInputPosition(scrollViewer ?? element);
				bool isInThreshold = (startInputPosition - endInputPosition).Length < Threshold;
				if (isInThreshold)
				{
					// A confirmed hold resets drag scrolling, so the following pointer movement is
					// not taken as a scroll gesture.
					preventScrollingAction?.Invoke();
				}

				task.SetResult(isInThreshold);
			}

			void InputUpHandler(object sender, EventArgs e)
			{
				timer.Stop();
				// The timer may already have completed the task; without this guard a second
				// SetResult would throw.
				if (!task.Task.IsCompleted)
					task.SetResult(false);
				unsubscribeInputUpHandler?.Dispose();
				if (scrollViewer != null)
					scrollViewer.ScrollChanged -= InputUpHandler;
			}
			
			unsubscribeInputUpHandler = subscribeInputUpHandler(InputUpHandler);

			if (scrollViewer != null)
			{
				// A scroll during the wait cancels the hold, treated as input-up, since the press
				// has turned into a drag.
				scrollViewer.ScrollChanged += InputUpHandler;

				var dragScrollBehavior = Interaction
					.GetBehaviors(scrollViewer)
					.OfType<DragScrollBehavior>()
					.SingleOrDefault();

				if (dragScrollBehavior != null)
				{
					preventScrollingAction = dragScrollBehavior.ResetDragState;
				}
			}

			// Read after subscribing, with the same reference element the tick uses, so both
			// positions are comparable.
			startInputPosition = getInputPosition(scrollViewer ?? element);
			timer.Tick += TimerTickHandler;
			timer.Start();
			return task.Task;
		}
	}
}
