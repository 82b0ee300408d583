/*
 * Gives each DependencyProperty one shared, lazily created wrapper through which callers subscribe
 * callbacks to that property's value changes on chosen objects. GetWrapperFor looks the wrapper up
 * in a static dictionary guarded by a reader-writer lock. On a miss it builds one of two private
 * wrappers, chosen by whether the property's metadata for its owner type is
 * HandleChangesPropertyMetadata. Both wrappers keep per-object callback lists in the base class.
 * The regular one hooks a DependencyPropertyDescriptor per object and remembers the last value so
 * it can report old and new values. The other holds one HandleChangesPropertyMetadata subscription
 * for all objects. Underlying hooks are attached on the first subscription and released on the
 * last, so each AddValueChanged should be paired with a RemoveValueChanged with the same
 * arguments.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using log4net;
using Brarovo.Framework.Properties;

namespace Brarovo.Framework.Common.DependencyPropertyWrappers
{
	public static class DependencyPropertyWrapper
	{
		#region Public methods

		/// <summary>
		/// Repeated calls with the same property return the same wrapper instance; a null property
		/// throws ArgumentNullException.
		/// </summary>
		public static IDependencyPropertyWrapper GetWrapperFor(DependencyProperty dependencyProperty)
		{
			if(dependencyProperty == null)
			{
				throw new ArgumentNullException("dependencyProperty");
			}

			// The read lock covers only the lookup and is released before any wrapper is built.
			cacheLock.EnterReadLock();
			IDependencyPropertyWrapper wrapper;
			var wrapperExists = wrappers.TryGetValue(dependencyProperty, out wrapper);
			cacheLock.ExitReadLock();

			if(wrapperExists)
            {
                return wrapper;
            }

			// The wrapper is built outside the lock, so two threads can race here; the
			// write-locked check below stores only the first one, and both callers return that
			// stored instance.
			wrapper = CreateWrapper(dependencyProperty);

			cacheLock.EnterWriteLock();
			if(!wrappers.ContainsKey(dependencyProperty))
			{
				wrappers.Add(dependencyProperty, wrapper);
			}
			else
			{
				wrapper = wrappers[dependencyProperty];
			}
			cacheLock.ExitWriteLock();

			return wrapper;
		}

		#endregion

		#region Private methods

		private static IDependencyPropertyWrapper CreateWrapper(DependencyProperty dependencyProperty)
		{
			IDependencyPropertyWrapper wrapper;

			// Only the metadata registered for the owner type decides the wrapper kind; metadata
			// overridden on derived types is not looked at.
			var metadata = dependencyProperty.GetMetadata(dependencyProperty.OwnerType);
			if(!(metadata is HandleChangesPropertyMetadata))
			{
				wrapper = new DependencyPropertyWrapperForPropertyWithRegularMetadata(dependencyProperty);
			}
			else
			{
				wrapper = new DependencyPropertyWrapperForPropertyWithHandleChangesPropertyMetadata(dependencyProperty);
			}

			return wrapper;
		}

		#endregion

        #region Fields

        private static readonly ReaderWriterLockSlim cacheLock = new ReaderWriterLockSlim();
        /// <summary>
        /// Entries are only ever added, never removed.
        /// </summary>
        private static readonly Dictionary<DependencyProperty, IDependencyPropertyWrapper> wrappers = new Dictionary<DependencyProperty, IDependencyPropertyWrapper>();

        #endregion

        #region Private member classes

        /// <summary>
        /// Tracks changes through DependencyPropertyDescriptor and rebuilds
        /// DependencyPropertyChangedEventArgs from a stored last value per object.
        /// </summary>
        private sealed class DependencyPropertyWrapperForPropertyWithRegularMetadata : DependencyPropertyWrapperBase
        {
            #region Public methods

            public override void AddValueChanged(DependencyObject dependencyObject, PropertyChangedCallback propertyChangedCallback)
            {
                base.AddValueChanged(dependencyObject, propertyChangedCallback);
                // The descriptor hook and value snapshot are set up once per object, when its
                // counter reaches one, however many callbacks follow; the snapshot becomes the old
                // value of the first reported change.
                if(objectCounters.AddOne(dependencyObject) == 1)
                {
                    propertyValues.Add(dependencyObject, dependencyObject.GetValue(Property));
                    descriptor.AddValueChanged(dependencyObject, Handler);
                }
            }

            public override void RemoveValueChanged(DependencyObject dependencyObject, PropertyChangedCallback propertyChangedCallback)
            {
                base.RemoveValueChanged(dependencyObject, propertyChangedCallback);
                // When the object's last callback goes, the hook is detached and its snapshot
                // dropped.
                if(objectCounters.RemoveOne(dependencyObject) == 0)
                {
                    descriptor.RemoveValueChanged(dependencyObject, Handler);
                    propertyValues.Remove(dependencyObject);
                }
            }

            #endregion

            #region Constructors

            internal DependencyPropertyWrapperForPropertyWithRegularMetadata(DependencyProperty dependencyProperty)
                : base(dependencyProperty)
            {
                descriptor = System.ComponentModel.DependencyPropertyDescriptor.FromProperty(dependencyProperty, dependencyProperty.OwnerType);
                // A null descriptor means the property cannot be tracked this way, so construction
                // fails with ArgumentException.
                if(descriptor == null)
                {
                    throw new ArgumentException(string.Format(
                                                    Brarovo.Framework.Properties.Resources.RecordedUsingAStandardTypeOfMetadata,
                                                    dependencyProperty), 
                                                "dependencyProperty");
                }
            }

            #endregion

            #region Private methods

            /// <summary>
            /// For example, with a snapshot of 1 and the property set to 5, callbacks get (1, 5)
            /// and the snapshot becomes 5; a later set to 7 gives (5, 7). The snapshot is updated
            /// before the callbacks run.
            /// </summary>
            private void Handler(object o, EventArgs e)
            {
                var dependencyObject = (DependencyObject)o;
                IList<PropertyChangedCallback> handlers = GetHandlersFor(dependencyObject);

                // With no callbacks for this object, nothing is read or stored.
                if(handlers.Count == 0)
                {
                    return;
                }

                var oldValue = propertyValues[dependencyObject];
                var newValue = dependencyObject.GetValue(Property);

                propertyValues[dependencyObject] = newValue;

                var args = new DependencyPropertyChangedEventArgs(Property, oldValue, newValue);

                for(int i=0; i<handlers.Count; i++)
                {
                    handlers[i].Invoke(dependencyObject, args);
                }
            }

            #endregion

            #region Fields

            private readonly DependencyPropertyDescriptor descriptor;
            private readonly CountingHashSet<DependencyObject> objectCounters = new CountingHashSet<DependencyObject>();
            private readonly Dictionary<DependencyObject, object> propertyValues = new Dictionary<DependencyObject, object>();
            
            #endregion
        }

		/// <summary>
		/// Uses one subscription from HandleChangesPropertyMetadata for every object and passes its
		/// event args through unchanged.
		/// </summary>
		private sealed class DependencyPropertyWrapperForPropertyWithHandleChangesPropertyMetadata : DependencyPropertyWrapperBase
		{
            #region Public methods

		    public override void AddValueChanged(DependencyObject dependencyObject, PropertyChangedCallback propertyChangedCallback)
			{
				// Checked before the base call records the new callback, so Subscribe runs only
				// for the first callback across all objects.
				var hadSubscribers = HasSubscribers();
				base.AddValueChanged(dependencyObject, propertyChangedCallback);
				if (!hadSubscribers)
				{
                    subscription = HandleChangesPropertyMetadata.Subscribe(Property, Property.OwnerType, Handler);
				}
			}

			public override void RemoveValueChanged(DependencyObject dependencyObject, PropertyChangedCallback propertyChangedCallback)
			{
				base.RemoveValueChanged(dependencyObject, propertyChangedCallback);
				// The shared subscription is disposed once no callbacks remain on any object; the
				// next first AddValueChanged creates a new one.
				if (!HasSubscribers())
				{
                    subscription.Dispose();
				}
			}

		    #endregion

            #region Constructors

		    internal DependencyPropertyWrapperForPropertyWithHandleChangesPropertyMetadata(DependencyProperty dependencyProperty)
				: base(dependencyProperty)
			{
			}

            #endregion

            #region Private methods

            private void Handler(object sender, DependencyPropertyChangedEventArgs args)
            {
                var dependencyObject = (DependencyObject)sender;
                IList<PropertyChangedCallback> handlers = GetHandlersFor(dependencyObject);
                for (int i = 0; i < handlers.Count; i++)
                {
                    handlers[i].Invoke(dependencyObject, args);
                }
            }

            #endregion

            #region Fields

            private IDisposable subscription;

            #endregion
        }

		#endregion
	}

    /// <summary>
    /// Validates arguments and keeps the callbacks for each object, which the derived wrappers read
    /// when a change arrives.
    /// </summary>
    internal abstract class DependencyPropertyWrapperBase : IDependencyPropertyWrapper
    {
        #region Public methods

        public virtual void AddValueChanged(DependencyObject dependencyObject, PropertyChangedCallback propertyChangedCallback)
        {
            if(dependencyObject == null)
            {
                throw new ArgumentNullException("dependencyObject");
            }

            if(propertyChangedCallback == null)
            {
                throw new ArgumentNullException("propertyChangedCallback");
            }

            objectToHandlers.AddOne(dependencyObject, propertyChangedCallback);
        }

        public virtual void RemoveValueChanged(DependencyObject dependencyObject, PropertyChangedCallback propertyChangedCallback)
        {
            if(dependencyObject == null)
            {
                throw new ArgumentNullException("dependencyObject");
            }

            if(propertyChangedCallback == null)
            {
                throw new ArgumentNullException("propertyChangedCallback");
            }

            objectToHandlers.RemoveOne(dependencyObject, propertyChangedCallback);
        }

        #endregion

        #region Inherited protected methods

        /// <summary>
        /// Both wrappers iterate the returned list by index and invoke each callback with the same
        /// args.
        /// </summary>
        protected IList<PropertyChangedCallback> GetHandlersFor(DependencyObject dependencyObject)
        {
            return objectToHandlers.Get(dependencyObject);
        }

        protected bool HasSubscribers()
        {
            // The HandleChanges wrapper uses this to decide when to subscribe and when to dispose.
            return objectToHandlers.Count > 0;
        }

        #endregion

        #region Protected properties

        protected DependencyProperty Property {
            get {
                return property;
            }
        }

        #endregion

        #region Constructors

        protected DependencyPropertyWrapperBase(DependencyProperty dependencyProperty)
        {
            property = dependencyProperty;
        }

        #endregion

        #region Methods overrides

        public override string ToString()
        {
            return string.Format("DependencyPropertyWrapper for '{0}'", property);
        }

        #endregion

        #region Fields

        private readonly DependencyProperty property;
        private readonly CountingMultiDictionary<DependencyObject, PropertyChangedCallback> objectToHandlers = new CountingMultiDictionary<DependencyObject, PropertyChangedCallback>();
        #endregion
    }
}
