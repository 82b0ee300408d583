/*
 * Lets code subscribe to value changes of a DependencyProperty for objects of a chosen type and
 * its subtypes, without adding a callback to each owner. When the metadata is applied to a
 * property, OnApply registers a handler set for that property in a static dictionary and swaps the
 * property-changed callback for OnPropertyChanged. Subscribe finds that set by property and adds a
 * handler under a type. On each change, the callback runs and then dispatches to handlers stored
 * under the object's runtime type, its interfaces and its base classes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Reactive.Disposables;
using System.Windows.Data;

namespace Brarovo.Framework.Common {
	/// <summary>
	/// Dependecy properties metadata тип, предназначенный для подписки на событие изменения значения DependencyProperty.<para />
	/// </summary>
	public sealed class HandleChangesPropertyMetadata : FrameworkPropertyMetadata {
		/// <summary>
		/// Handler set for the property this metadata was applied to; it is assigned in OnApply and
		/// read on every change.
		/// </summary>
		private EventHandlerSet propertyHandlers;
		/// <summary>
		/// The callback supplied through the constructor or base metadata, saved before OnApply
		/// replaces it, so it still runs first.
		/// </summary>
		private PropertyChangedCallback propertyChangedCallbackInternal;
		public HandleChangesPropertyMetadata() { }
		public HandleChangesPropertyMetadata(object defaultValue): base(defaultValue) { }
		public HandleChangesPropertyMetadata(object defaultValue, FrameworkPropertyMetadataOptions flags): base(defaultValue, flags) { }
		public HandleChangesPropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback): base(defaultValue, propertyChangedCallback) { }
		public HandleChangesPropertyMetadata(PropertyChangedCallback propertyChangedCallback, CoerceValueCallback coerceValueCallback): base(propertyChangedCallback, coerceValueCallback) { }
		public HandleChangesPropertyMetadata(object defaultValue, FrameworkPropertyMetadataOptions flags, PropertyChangedCallback propertyChangedCallback): base(defaultValue, flags, propertyChangedCallback) { }
		public HandleChangesPropertyMetadata(CoerceValueCallback coerceValueCallback): base(null, coerceValueCallback) { }
		public HandleChangesPropertyMetadata(PropertyChangedCallback propertyChangedCallback): base(propertyChangedCallback) { }
		public HandleChangesPropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback, CoerceValueCallback coerceValueCallback): base(defaultValue, propertyChangedCallback, coerceValueCallback) { }
		public HandleChangesPropertyMetadata(object defaultValue, FrameworkPropertyMetadataOptions flags, PropertyChangedCallback propertyChangedCallback, CoerceValueCallback coerceValueCallback): base(defaultValue, flags, propertyChangedCallback, coerceValueCallback) { }
		public HandleChangesPropertyMetadata(object defaultValue, FrameworkPropertyMetadataOptions flags, PropertyChangedCallback propertyChangedCallback, CoerceValueCallback coerceValueCallback, bool isAnimationProhibited): base(defaultValue, flags, propertyChangedCallback, coerceValueCallback, isAnimationProhibited) { }
		public HandleChangesPropertyMetadata(object defaultValue, FrameworkPropertyMetadataOptions flags, PropertyChangedCallback propertyChangedCallback, CoerceValueCallback coerceValueCallback, bool isAnimationProhibited, UpdateSourceTrigger defaultUpdateSourceTrigger): base(defaultValue, flags, propertyChangedCallback, coerceValueCallback, isAnimationProhibited, defaultUpdateSourceTrigger) { }

		/// <summary>
		/// Only the first application of a given property with a non-null target type creates the
		/// set and wraps the callback. Later applications of the same property point this
		/// instance's field at the existing set and leave its callback as it is.
		/// </summary>
		protected override void OnApply(DependencyProperty dp, Type targetType) {
			if (targetType != null) {
				if (!AllPropertiesHandlers.TryGetValue(dp, out propertyHandlers)) {
					propertyHandlers = new EventHandlerSet();
					propertyChangedCallbackInternal = PropertyChangedCallback;
					PropertyChangedCallback = OnPropertyChanged;
					AllPropertiesHandlers.Add(dp, propertyHandlers);
				}
			}
			base.OnApply(dp, targetType);
		}
		/// <summary>
		/// The original callback runs before subscribed handlers, so handlers see any work it has
		/// already done.
		/// </summary>
		private void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			if (propertyChangedCallbackInternal !=  null) propertyChangedCallbackInternal(d, e);
			propertyHandlers.CallHandlers(d, e);
		}

		/// <summary>
		/// Подписывает обработчик на изменение свойства <paramref name="dp"/> у объектов типа <paramref name="type"/> и его наследников. Для отмены подписки возвращает <see cref="IDisposable"/>. Если у свойства нет типа-владельца с этим типом метаданных - кидается exception.
		/// </summary>
		public static IDisposable Subscribe(DependencyProperty dp, Type type, DependencyPropertyChangedEventHandler handler) {
			EventHandlerSet set;
			// A property becomes subscribable only after OnApply has registered it, which happens
			// when this metadata type is applied with a target type.
			if (!AllPropertiesHandlers.TryGetValue(dp, out set)) throw new ArgumentException(string.Format("DependencyProperty {0} has no owner type with HandleChangesPropertyMetadata metadata type", dp.Name), nameof(dp));
			return set.Subscribe(type, handler);
		}

		/// <summary>
		/// Static, so it is shared by every instance and keyed by property; entries are added but
		/// never removed.
		/// </summary>
		private static readonly Dictionary<DependencyProperty, EventHandlerSet> AllPropertiesHandlers = new Dictionary<DependencyProperty, EventHandlerSet>();
		private sealed class EventHandlerSet {
			private readonly Cache<Type, TypeHandlers> handlersCache;
			public EventHandlerSet() {
				handlersCache = new Cache<Type, TypeHandlers>(HandlersCacheEvaluator);
			}

			public IDisposable Subscribe(Type type, DependencyPropertyChangedEventHandler handler) { return handlersCache[type].AddHandler(handler); }
			public void CallHandlers(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs args) {
				// Handlers run in this order: those for the exact runtime type, then each
				// interface, then base classes from nearest up to object. For example, with B : A
				// and A implementing I, the order is B, I, A, object.
				var typeHandlers = handlersCache[dependencyObject.DependencyObjectType.SystemType];
				var handlers = typeHandlers.TypeHierarchy;
				// Every handler array is collected before any handler is called. A handler that
				// subscribes or disposes during the call therefore changes only the next change
				// notification.
				var hs = new DependencyPropertyChangedEventHandler[handlers.Length + 1][];
				hs[0] = typeHandlers.Handlers;
				for (var i = 0; i < handlers.Length; i++) hs[i + 1] = handlers[i].Handlers;
				for (var i = 0; i < hs.Length; i++) {
					var h = hs[i];
					for (var j = 0; j < h.Length; j++) h[j](dependencyObject, args);
				}
			}

			/// <summary>
			/// Entries are built on demand from other entries in the same cache. An interface gets
			/// an empty hierarchy because its handlers are reached only through the types that
			/// implement it.
			/// </summary>
			private TypeHandlers HandlersCacheEvaluator(Type type) { return type.IsInterface ? new TypeHandlers(Array.Empty<TypeHandlers>()) : new TypeHandlers(GetHierarchy(type).Select(t => handlersCache[t]).ToArray()); }
			private static IEnumerable<Type> GetHierarchy(Type type) {
				// GetInterfaces also returns interfaces inherited from base types, so they are
				// listed before any base class.
				foreach (var i in type.GetInterfaces()) yield return i;
				type = type.BaseType;
				while (type != null) {
					yield return type;
					type = type.BaseType;
				}
			}

			private sealed class TypeHandlers {
				public readonly TypeHandlers[] TypeHierarchy;
				private DependencyPropertyChangedEventHandler[] handlersCache;
				private readonly LinkedList<DependencyPropertyChangedEventHandler> handlers = new LinkedList<DependencyPropertyChangedEventHandler>();
				public TypeHandlers(TypeHandlers[] typeHandlers) { TypeHierarchy = typeHandlers; }
				/// <summary>
				/// Holds an array snapshot that is rebuilt lazily after the handler list changes,
				/// so repeated changes reuse one array.
				/// </summary>
				public DependencyPropertyChangedEventHandler[] Handlers => handlersCache ?? (handlersCache = handlers.ToArray());
				public IDisposable AddHandler(DependencyPropertyChangedEventHandler handler) {
					var node = handlers.AddLast(handler);
					handlersCache = null;
					// Removal is by the linked-list node, so registering the same delegate more
					// than once keeps separate entries that are removed independently.
					return Disposable.Create(() => {
						handlersCache = null;
						handlers.Remove(node);
					});
				}
			}
		}
	}
}
