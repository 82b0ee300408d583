/*
 * Base for filter models: subclasses implement Check and call OnCriterionChanged, or
 * FilterCriterionChanged, which forwards to it, when their criteria change. CriterionChanged then
 * delivers Unit to every subscribed observer through a small lock-guarded subject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Disposables;
using JetBrains.Annotations;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement;

namespace IxteMex.Model.TimeManagement
{
	/// <summary>
	/// Базовый класс модели фильтра
	/// </summary>
	internal abstract class FilterModelBase<T> : ModelBase<FilterModelBase<T>>, IFilterModel<T>
	{
		#region Поля

		private readonly LinkedListSubject criterionChanged = new LinkedListSubject();

		#endregion

		#region Методы IFilterModel

		[Pure]
		public abstract bool Check([NotNull] T obj);

		#endregion

		protected void FilterCriterionChanged()
		{
			OnCriterionChanged();
		}

		protected void OnCriterionChanged()
		{
			criterionChanged.OnNext();
		}

		public IObservable<Unit> CriterionChanged => criterionChanged;

		#region Вложенный класс LinkedListSubject : IObservable<Unit>

		private sealed class LinkedListSubject : IObservable<Unit>
		{
			public void OnNext()
			{
				// Observers are called on a snapshot outside the lock, so an observer may
				// subscribe or unsubscribe during the notification; one added mid-notification is
				// first called on the next OnNext.
				foreach (var observer in GetLocalCopy())
				{
					observer.OnNext(Unit.Default);
				}
			}

			public IDisposable Subscribe(IObserver<Unit> observer)
			{
				LinkedListNode<IObserver<Unit>> node;
				lock (observers)
				{
					node = observers.AddLast(observer);
				}

				// Disposing removes the exact node added here, so an observer subscribed twice
				// gets two calls and each subscription is removed separately.
				return Disposable.Create(() =>
				{
					lock (observers)
					{
						observers.Remove(node);
					}
				});
			}

			private IEnumerable<IObserver<Unit>> GetLocalCopy()
			{
				lock (observers)
				{
					var localCopy = new IObserver<Unit>[observers.Count];
					observers.CopyTo(localCopy, 0);
					return localCopy;
				}
			}

			private readonly LinkedList<IObserver<Unit>> observers = new LinkedList<IObserver<Unit>>();
		}
		#endregion
	}
}
