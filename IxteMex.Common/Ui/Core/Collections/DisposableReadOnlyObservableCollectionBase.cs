/*
 * Base for read-only observable collections that own the raiser for CollectionChanged and release
 * their resources once through DisposeCore.
 */
using System;
using System.Collections.Specialized;

namespace IxteMex.Common.Ui.Core.Collections
{
	public abstract class DisposableReadOnlyObservableCollectionBase<T> : ReadOnlyObservableCollectionBase<T>, IDisposable
	{
		protected abstract void DisposeCore();

		// переопределяем, чтобы не вычитывать лишний раз event
		public sealed override event NotifyCollectionChangedEventHandler CollectionChanged;

		protected bool Disposed { get; private set; }

		protected void RaiseCollectionChanged(NotifyCollectionChangedEventArgs args)
		{
			if (args == null)
				throw new ArgumentNullException("args");

			if (CollectionChanged != null)
				CollectionChanged(this, args);
		}

		public void Dispose()
		{
			if (Disposed)
				return;

			// Disposed is set only after DisposeCore returns, so if it throws a later Dispose runs
			// it again.
			DisposeCore();

			Disposed = true;
		}
	}
}
