/*
 * Registers WPF dependency properties, read-only properties and attached properties, taking each
 * property's name from a member-access lambda such as c => c.Title rather than from a string. The
 * generic class DependencyPropertyHelper<TDepObj> fixes the owner type once, checks arguments,
 * wraps typed change handlers into PropertyChangedCallback delegates, and builds
 * HandleChangesPropertyMetadata from default values, flags and callbacks. Every one of its
 * overloads ends in the non-generic DependencyPropertyHelper, which reads the member name and
 * calls the matching DependencyProperty registration method with typeof(TDepObj) as owner. When no
 * metadata is given, the property's default value is the zero of its type. A separate helper turns
 * the flags held in a property's framework metadata back into one FrameworkPropertyMetadataOptions
 * value.
 */
using System;
using System.Linq.Expressions;
using System.Windows;
using Brarovo.Framework;

namespace Brarovo.Framework.Common {
	/// <summary>
	/// Fixing TDepObj on the class lets callers write
	/// DependencyPropertyHelper&lt;MyControl&gt;.Register(c =&gt; c.Title, ...) with only TProp
	/// inferred from the lambda. Overloads that take a default value or flags build the metadata
	/// and pass it to the metadata overloads here, which check for nulls and forward to the
	/// non-generic class.
	/// </summary>
	public static class DependencyPropertyHelper<TDepObj> where TDepObj : DependencyObject {

		/// <summary>
		/// The property gets the zero of TProp as its default (0, false or null) and no change
		/// callback.
		/// </summary>
		public static DependencyProperty Register<TProp>(Expression<Func<TDepObj, TProp>> expression) {
			if (expression == null) throw new ArgumentNullException("expression");
			return DependencyPropertyHelper.Register(expression);
		}

		/// <summary>
		/// These null checks mean every overload that builds metadata from a default or flags fails
		/// with ArgumentNullException before anything is registered.
		/// </summary>
		public static DependencyProperty Register<TProp>(Expression<Func<TDepObj, TProp>> expression, HandleChangesPropertyMetadata metadata) {
			if (expression == null) throw new ArgumentNullException("expression");
			if (metadata == null) throw new ArgumentNullException("metadata");
			return DependencyPropertyHelper.Register(expression, metadata);
		}

		/// <summary>
		/// The default-value overloads that take a ValidateValueCallback all route through here, so
		/// a null validator passed to any of them is rejected by the check below.
		/// </summary>
		public static DependencyProperty Register<TProp>(Expression<Func<TDepObj, TProp>> expression, HandleChangesPropertyMetadata metadata, ValidateValueCallback validateValueCallback) {
			if (expression == null) throw new ArgumentNullException("expression");
			if (metadata == null) throw new ArgumentNullException("metadata");
			if (validateValueCallback == null) throw new ArgumentNullException("validateValueCallback");
			return DependencyPropertyHelper.Register(expression, metadata, validateValueCallback);
		}

		/// <summary>
		/// No checks here; a null expression is rejected by the non-generic overload, and the
		/// default value is the zero of TProp.
		/// </summary>
		public static DependencyProperty Register<TProp>(Expression<Func<TDepObj, TProp>> expression, PropertyChangedCallback propertyChangedCallback) {
			return DependencyPropertyHelper.Register(expression, propertyChangedCallback);
		}

		/// <summary>
		/// The handler is not called at registration. On each change, the lambda casts the sender
		/// to TDepObj and wraps the raw change arguments in DpChangedEventArgs&lt;TProp&gt; before
		/// calling it.
		/// </summary>
		public static DependencyProperty Register<TProp>(Expression<Func<TDepObj, TProp>> expression, Action<TDepObj, DpChangedEventArgs<TProp>> propertyChangedCallback) {
            PropertyChangedCallback callback = (o, e) => propertyChangedCallback((TDepObj)o, new DpChangedEventArgs<TProp>(e));
            return DependencyPropertyHelper.Register(expression, callback);
        }

		/// <summary>
		/// Example: Register(c =&gt; c.Count, 5, OnCountChanged) registers Count with default 5 and
		/// OnCountChanged as its change callback, through the metadata overload above.
		/// </summary>
		public static DependencyProperty Register<TProp>(Expression<Func<TDepObj, TProp>> expression, TProp defaultValue, PropertyChangedCallback propertyChangedCallback) {
			return Register(expression, new HandleChangesPropertyMetadata(defaultValue, propertyChangedCallback));
		}

		public static DependencyProperty Register<TProp>(Expression<Func<TDepObj, TProp>> expression, TProp defaultValue, Action<TDepObj, DpChangedEventArgs<TProp>> propertyChangedCallback) {
			// Checked here because the wrapping lambda would otherwise capture null and fail only
			// at the first change, far from where the property was registered.
			if (propertyChangedCallback == null) {
				throw new ArgumentNullException("propertyChangedCallback");
			}

			PropertyChangedCallback callback = (o, e) => propertyChangedCallback((TDepObj)o, new DpChangedEventArgs<TProp>(e));
			return Register(expression, new HandleChangesPropertyMetadata(defaultValue, callback));
		}

		/// <summary>
		/// Flags such as AffectsMeasure | AffectsRender go into the metadata; no change callback is
		/// set.
		/// </summary>
		public static DependencyProperty Register<TProp>(Expression<Func<TDepObj, TProp>> expression, TProp defaultValue, FrameworkPropertyMetadataOptions flags) {
			return Register(expression, new HandleChangesPropertyMetadata(defaultValue, flags));
		}

		/// <summary>
		/// The default value, change callback and coerce callback all go into one
		/// HandleChangesPropertyMetadata.
		/// </summary>
		public static DependencyProperty Register<TProp>(Expression<Func<TDepObj, TProp>> expression, TProp defaultValue, PropertyChangedCallback propertyChangedCallback, CoerceValueCallback coerceValueCallback) {
			return Register(expression, new HandleChangesPropertyMetadata(defaultValue, propertyChangedCallback, coerceValueCallback));
		}

		public static DependencyProperty Register<TProp>(Expression<Func<TDepObj, TProp>> expression, TProp defaultValue, Action<TDepObj, DpChangedEventArgs<TProp>> propertyChangedCallback, CoerceValueCallback coerceValueCallback) {
			PropertyChangedCallback callback = (o, e) => propertyChangedCallback((TDepObj)o, new DpChangedEventArgs<TProp>(e));
			return Register(expression, new HandleChangesPropertyMetadata(defaultValue, callback, coerceValueCallback));
		}

		/// <summary>
		/// Unlike the expression-only overload, the default here is the caller's value, e.g.
		/// Register(c =&gt; c.Opacity, 1.0) starts at 1.0 instead of 0.0.
		/// </summary>
		public static DependencyProperty Register<TProp>(Expression<Func<TDepObj, TProp>> expression, TProp defaultValue) {
            return Register(expression, new HandleChangesPropertyMetadata(defaultValue));
		}

		/// <summary>
		/// This overload goes through the validating metadata overload, so both the change callback
		/// and the validator must be non-null.
		/// </summary>
		public static DependencyProperty Register<TProp>(Expression<Func<TDepObj, TProp>> expression, TProp defaultValue, Action<TDepObj, DpChangedEventArgs<TProp>> propertyChangedCallback, ValidateValueCallback validateValueCallback) {
			if (propertyChangedCallback == null) {
				throw new ArgumentNullException("propertyChangedCallback");
			}

			PropertyChangedCallback callback = (o, e) => propertyChangedCallback((TDepObj)o, new DpChangedEventArgs<TProp>(e));
			return Register(expression, new HandleChangesPropertyMetadata(defaultValue, callback), validateValueCallback);
		}

		/// <summary>
		/// WPF calls the validator with each candidate value, and a false result makes the set
		/// throw ArgumentException. WPF also checks the default value at registration, so a default
		/// that the validator rejects makes registration throw.
		/// </summary>
		public static DependencyProperty Register<TProp>(Expression<Func<TDepObj, TProp>> expression, TProp defaultValue, FrameworkPropertyMetadataOptions flags, ValidateValueCallback validateValueCallback) {
			return Register(expression, new HandleChangesPropertyMetadata(defaultValue, flags), validateValueCallback);
		}

		/// <summary>
		/// Note the order: flags come before the callback here, while the metadata is built as
		/// (defaultValue, flags, callback).
		/// </summary>
		public static DependencyProperty Register<TProp>(Expression<Func<TDepObj, TProp>> expression, TProp defaultValue, FrameworkPropertyMetadataOptions flags, Action<TDepObj, DpChangedEventArgs<TProp>> propertyChangedCallback) {
			if (propertyChangedCallback == null) {
				throw new ArgumentNullException("propertyChangedCallback");
			}

			PropertyChangedCallback callback = (o, e) => propertyChangedCallback((TDepObj)o, new DpChangedEventArgs<TProp>(e));
			return Register(expression, new HandleChangesPropertyMetadata(defaultValue, flags, callback));
		}

		/// <summary>
		/// A null validator ends in ArgumentNullException from the overload this one calls.
		/// </summary>
		public static DependencyProperty Register<TProp>(Expression<Func<TDepObj, TProp>> expression, TProp defaultValue, ValidateValueCallback validateValueCallback) {
			return Register(expression, new HandleChangesPropertyMetadata(defaultValue), validateValueCallback);
		}

		/// <summary>
		/// Read-only registration returns a DependencyPropertyKey. Code holding the key can set the
		/// value, while readers use key.DependencyProperty.
		/// </summary>
		public static DependencyPropertyKey RegisterReadOnly<TProp>(Expression<Func<TDepObj, TProp>> expression, HandleChangesPropertyMetadata metadata) {
			if (expression == null) throw new ArgumentNullException("expression");
			if (metadata == null) throw new ArgumentNullException("metadata");
			return DependencyPropertyHelper.RegisterReadOnly(expression, metadata);
		}

		public static DependencyPropertyKey RegisterReadOnly<TProp>(Expression<Func<TDepObj, TProp>> expression, HandleChangesPropertyMetadata metadata, ValidateValueCallback validateValueCallback) {
			if (expression == null) throw new ArgumentNullException("expression");
			if (metadata == null) throw new ArgumentNullException("metadata");
			if (validateValueCallback == null) throw new ArgumentNullException("validateValueCallback");
			return DependencyPropertyHelper.RegisterReadOnly(expression, metadata, validateValueCallback);
		}

		/// <summary>
		/// No checks here; the non-generic overload checks the expression. The default value is the
		/// zero of TProp, and no change callback is set.
		/// </summary>
		public static DependencyPropertyKey RegisterReadOnly<TProp>(Expression<Func<TDepObj, TProp>> expression) {
			return DependencyPropertyHelper.RegisterReadOnly(expression);
		}

		public static DependencyPropertyKey RegisterReadOnly<TProp>(Expression<Func<TDepObj, TProp>> expression, TProp defaultValue) {
			return DependencyPropertyHelper.RegisterReadOnly(expression, defaultValue);
		}

		/// <summary>
		/// Passed straight on; the non-generic overload builds the metadata from the default value
		/// and the callback.
		/// </summary>
		public static DependencyPropertyKey RegisterReadOnly<TProp>(Expression<Func<TDepObj, TProp>> expression, TProp defaultValue, PropertyChangedCallback propertyChangedCallback) {
			return DependencyPropertyHelper.RegisterReadOnly(expression, defaultValue, propertyChangedCallback);
		}

		/// <summary>
		/// Both callbacks are required. The metadata is built here and handed to the non-generic
		/// metadata overload.
		/// </summary>
		public static DependencyPropertyKey RegisterReadOnly<TProp>(Expression<Func<TDepObj, TProp>> expression, TProp defaultValue, PropertyChangedCallback propertyChangedCallback, CoerceValueCallback coerceValueCallback) {
			if (propertyChangedCallback == null) throw new ArgumentNullException("propertyChangedCallback");
			if (coerceValueCallback == null) throw new ArgumentNullException("coerceValueCallback");
			var metadata = new HandleChangesPropertyMetadata(defaultValue, propertyChangedCallback, coerceValueCallback);
			return DependencyPropertyHelper.RegisterReadOnly(expression, metadata);
		}

		/// <summary>
		/// With no default given, default(TProp) is used, e.g. 0 for int or null for a reference
		/// type.
		/// </summary>
		public static DependencyPropertyKey RegisterReadOnly<TProp>(Expression<Func<TDepObj, TProp>> expression, Action<TDepObj, DpChangedEventArgs<TProp>> propertyChangedCallback) {
			if (propertyChangedCallback == null) {
				throw new ArgumentNullException("propertyChangedCallback");
			}

			PropertyChangedCallback callback = (o, e) => propertyChangedCallback((TDepObj)o, new DpChangedEventArgs<TProp>(e));
			return RegisterReadOnly(expression, new HandleChangesPropertyMetadata(default(TProp), callback));
		}

		public static DependencyPropertyKey RegisterReadOnly<TProp>(Expression<Func<TDepObj, TProp>> expression, TProp defaultValue, Action<TDepObj, DpChangedEventArgs<TProp>> propertyChangedCallback) {
			if (propertyChangedCallback == null) {
				throw new ArgumentNullException("propertyChangedCallback");
			}

			PropertyChangedCallback callback = (o, e) => propertyChangedCallback((TDepObj)o, new DpChangedEventArgs<TProp>(e));
			return RegisterReadOnly(expression, new HandleChangesPropertyMetadata(defaultValue, callback));
		}

		/// <summary>
		/// Attached properties use the same naming rule, with TDepObj recorded as the owner type.
		/// </summary>
		public static DependencyProperty RegisterAttached<TProp>(Expression<Func<TDepObj, TProp>> expression) {
			if (expression == null) throw new ArgumentNullException("expression");
			return DependencyPropertyHelper.RegisterAttached(expression);
		}

		public static DependencyProperty RegisterAttached<TProp>(Expression<Func<TDepObj, TProp>> expression, HandleChangesPropertyMetadata metadata) {
			if (expression == null) throw new ArgumentNullException("expression");
			if (metadata == null) throw new ArgumentNullException("metadata");
			return DependencyPropertyHelper.RegisterAttached(expression, metadata);
		}

		public static DependencyProperty RegisterAttached<TProp>(Expression<Func<TDepObj, TProp>> expression, HandleChangesPropertyMetadata metadata, ValidateValueCallback validateValueCallback) {
			if (expression == null) throw new ArgumentNullException("expression");
			if (metadata == null) throw new ArgumentNullException("metadata");
			if (validateValueCallback == null) throw new ArgumentNullException("validateValueCallback");
			return DependencyPropertyHelper.RegisterAttached(expression, metadata, validateValueCallback);
		}

		/// <summary>
		/// Returns the key for an attached read-only property; only code holding the key can set
		/// its value.
		/// </summary>
		public static DependencyPropertyKey RegisterAttachedReadOnly<TProp>(Expression<Func<TDepObj, TProp>> expression, HandleChangesPropertyMetadata metadata) {
			if (expression == null) throw new ArgumentNullException("expression");
			if (metadata == null) throw new ArgumentNullException("metadata");
			return DependencyPropertyHelper.RegisterAttachedReadOnly(expression, metadata);
		}

		public static DependencyPropertyKey RegisterAttachedReadOnly<TProp>(Expression<Func<TDepObj, TProp>> expression, HandleChangesPropertyMetadata metadata, ValidateValueCallback validateValueCallback) {
			if (expression == null) throw new ArgumentNullException("expression");
			if (metadata == null) throw new ArgumentNullException("metadata");
			if (validateValueCallback == null) throw new ArgumentNullException("validateValueCallback");
			return DependencyPropertyHelper.RegisterAttachedReadOnly(expression, metadata, validateValueCallback);
		}
	}

	/// <summary>
	/// Performs the actual registration. Each overload casts the lambda body to MemberExpression
	/// and uses the member's name as the property name. For example, c =&gt; c.Title registers
	/// "Title".
	/// </summary>
	public static class DependencyPropertyHelper {
		public static DependencyProperty Register<TDepObj, TProp>(Expression<Func<TDepObj, TProp>> expression) where TDepObj : DependencyObject {
			if (expression == null) throw new ArgumentNullException("expression");
			// A body that is not a member access, such as a method call c => c.GetTitle() or a
			// boxing conversion, makes this cast throw InvalidCastException. In a chained access
			// such as c => c.Header.Text, only the last member counts, so the name would be Text.
			var info = (MemberExpression)expression.Body;

			// WPF throws ArgumentException if this name is already registered for TDepObj, so each
			// name can be registered only once per owner type.
			return DependencyProperty.Register(info.Member.Name, typeof(TProp), typeof(TDepObj), GetDefaultPropertyMetadata<TProp>());
		}

		/// <summary>
		/// The caller's metadata is passed to WPF unchanged.
		/// </summary>
		public static DependencyProperty Register<TDepObj, TProp>(Expression<Func<TDepObj, TProp>> expression, HandleChangesPropertyMetadata metadata) where TDepObj : DependencyObject {
			if (expression == null) throw new ArgumentNullException("expression");
			if (metadata == null) throw new ArgumentNullException("metadata");
			var info = (MemberExpression)expression.Body;

			return DependencyProperty.Register(info.Member.Name, typeof(TProp), typeof(TDepObj), metadata);
		}

		/// <summary>
		/// The validator is handed to WPF beside the metadata and applies to every value of the
		/// property, including the default.
		/// </summary>
		public static DependencyProperty Register<TDepObj, TProp>(Expression<Func<TDepObj, TProp>> expression, HandleChangesPropertyMetadata metadata, ValidateValueCallback validateValueCallback) where TDepObj : DependencyObject {
			if (expression == null) throw new ArgumentNullException("expression");
			if (metadata == null) throw new ArgumentNullException("metadata");
			if (validateValueCallback == null) throw new ArgumentNullException("validateValueCallback");
			var info = (MemberExpression)expression.Body;

			return DependencyProperty.Register(info.Member.Name, typeof(TProp), typeof(TDepObj), metadata, validateValueCallback);
		}

		/// <summary>
		/// Only the change callback is supplied; the default value comes from
		/// GetDefaultPropertyMetadata.
		/// </summary>
		public static DependencyProperty Register<TDepObj, TProp>(Expression<Func<TDepObj, TProp>> expression, PropertyChangedCallback propertyChangedCallback) where TDepObj : DependencyObject {
			if (expression == null) throw new ArgumentNullException("expression");
			var info = (MemberExpression)expression.Body;

			return DependencyProperty.Register(info.Member.Name, typeof(TProp), typeof(TDepObj), GetDefaultPropertyMetadata<TProp>(propertyChangedCallback));
		}

		public static DependencyProperty Register<TDepObj, TProp>(Expression<Func<TDepObj, TProp>> expression, Action<TDepObj, DpChangedEventArgs<TProp>> propertyChangedCallback) where TDepObj : DependencyObject {
			if (expression == null) throw new ArgumentNullException("expression");
			var info = (MemberExpression)expression.Body;
			// The typed handler is wrapped the same way as in the generic class, so it receives
			// the sender as TDepObj and the arguments as DpChangedEventArgs<TProp>.
			PropertyChangedCallback callback = (o, e) => propertyChangedCallback((TDepObj)o, new DpChangedEventArgs<TProp>(e));

			return DependencyProperty.Register(info.Member.Name, typeof(TProp), typeof(TDepObj), GetDefaultPropertyMetadata<TProp>(callback));
		}

		/// <summary>
		/// The returned key is needed to set the value; the default value is the zero of TProp.
		/// </summary>
		public static DependencyPropertyKey RegisterReadOnly<TDepObj, TProp>(Expression<Func<TDepObj, TProp>> expression) where TDepObj : DependencyObject {
			if (expression == null) throw new ArgumentNullException("expression");
			var info = (MemberExpression)expression.Body;

			return DependencyProperty.RegisterReadOnly(info.Member.Name, typeof(TProp), typeof(TDepObj), GetDefaultPropertyMetadata<TProp>());
		}

		public static DependencyPropertyKey RegisterReadOnly<TDepObj, TProp>(Expression<Func<TDepObj, TProp>> expression, HandleChangesPropertyMetadata metadata) where TDepObj : DependencyObject {
			if (expression == null) throw new ArgumentNullException("expression");
			if (metadata == null) throw new ArgumentNullException("metadata");
			var info = (MemberExpression)expression.Body;

			return DependencyProperty.RegisterReadOnly(info.Member.Name, typeof(TProp), typeof(TDepObj), metadata);
		}

		/// <summary>
		/// Builds the metadata from the caller's default value, with no callbacks.
		/// </summary>
		public static DependencyPropertyKey RegisterReadOnly<TDepObj, TProp>(Expression<Func<TDepObj, TProp>> expression, TProp defaultValue) where TDepObj : DependencyObject {
			if (expression == null) throw new ArgumentNullException("expression");
			var info = (MemberExpression)expression.Body;

			return DependencyProperty.RegisterReadOnly(info.Member.Name, typeof(TProp), typeof(TDepObj), new HandleChangesPropertyMetadata(defaultValue));
		}

		public static DependencyPropertyKey RegisterReadOnly<TDepObj, TProp>(Expression<Func<TDepObj, TProp>> expression, TProp defaultValue, PropertyChangedCallback propertyChangedCallback) where TDepObj : DependencyObject {
			if (expression == null) throw new ArgumentNullException("expression");
			var info = (MemberExpression)expression.Body;

			return DependencyProperty.RegisterReadOnly(info.Member.Name, typeof(TProp), typeof(TDepObj), new HandleChangesPropertyMetadata(defaultValue, propertyChangedCallback));
		}

		/// <summary>
		/// Same as the overload above, except that the typed handler is wrapped into a
		/// PropertyChangedCallback first.
		/// </summary>
		public static DependencyPropertyKey RegisterReadOnly<TDepObj, TProp>(Expression<Func<TDepObj, TProp>> expression, TProp defaultValue, Action<TDepObj, DpChangedEventArgs<TProp>> propertyChangedCallback) where TDepObj : DependencyObject {
			if (expression == null) throw new ArgumentNullException("expression");
			var info = (MemberExpression)expression.Body;
			PropertyChangedCallback callback = (o, e) => propertyChangedCallback((TDepObj)o, new DpChangedEventArgs<TProp>(e));

			return DependencyProperty.RegisterReadOnly(info.Member.Name, typeof(TProp), typeof(TDepObj), new HandleChangesPropertyMetadata(defaultValue, callback));
		}

		public static DependencyPropertyKey RegisterReadOnly<TDepObj, TProp>(Expression<Func<TDepObj, TProp>> expression, HandleChangesPropertyMetadata metadata, ValidateValueCallback validateValueCallback) where TDepObj : DependencyObject {
			if (expression == null) throw new ArgumentNullException("expression");
			if (metadata == null) throw new ArgumentNullException("metadata");
			if (validateValueCallback == null) throw new ArgumentNullException("validateValueCallback");
			var info = (MemberExpression)expression.Body;

			return DependencyProperty.RegisterReadOnly(info.Member.Name, typeof(TProp), typeof(TDepObj), metadata, validateValueCallback);
		}

		/// <summary>
		/// The zero-of-type default applies here too; the owner type is TDepObj.
		/// </summary>
		public static DependencyProperty RegisterAttached<TDepObj, TProp>(Expression<Func<TDepObj, TProp>> expression) where TDepObj : DependencyObject {
			if (expression == null) throw new ArgumentNullException("expression");
			var info = (MemberExpression)expression.Body;

			return DependencyProperty.RegisterAttached(info.Member.Name, typeof(TProp), typeof(TDepObj), GetDefaultPropertyMetadata<TProp>());
		}

		public static DependencyProperty RegisterAttached<TDepObj, TProp>(Expression<Func<TDepObj, TProp>> expression, HandleChangesPropertyMetadata metadata) where TDepObj : DependencyObject {
			if (expression == null) throw new ArgumentNullException("expression");
			if (metadata == null) throw new ArgumentNullException("metadata");
			var info = (MemberExpression)expression.Body;

			return DependencyProperty.RegisterAttached(info.Member.Name, typeof(TProp), typeof(TDepObj), metadata);
		}

		public static DependencyProperty RegisterAttached<TDepObj, TProp>(Expression<Func<TDepObj, TProp>> expression, HandleChangesPropertyMetadata metadata, ValidateValueCallback validateValueCallback) where TDepObj : DependencyObject {
			if (expression == null) throw new ArgumentNullException("expression");
			if (metadata == null) throw new ArgumentNullException("metadata");
			if (validateValueCallback == null) throw new ArgumentNullException("validateValueCallback");
			var info = (MemberExpression)expression.Body;

			return DependencyProperty.RegisterAttached(info.Member.Name, typeof(TProp), typeof(TDepObj), metadata, validateValueCallback);
		}

		/// <summary>
		/// The key allows setting the attached value, and key.DependencyProperty is what other code
		/// reads through.
		/// </summary>
		public static DependencyPropertyKey RegisterAttachedReadOnly<TDepObj, TProp>(Expression<Func<TDepObj, TProp>> expression, HandleChangesPropertyMetadata metadata) where TDepObj : DependencyObject {
			if (expression == null) throw new ArgumentNullException("expression");
			if (metadata == null) throw new ArgumentNullException("metadata");
			var info = (MemberExpression)expression.Body;

			return DependencyProperty.RegisterAttachedReadOnly(info.Member.Name, typeof(TProp), typeof(TDepObj), metadata);
		}

		public static DependencyPropertyKey RegisterAttachedReadOnly<TDepObj, TProp>(Expression<Func<TDepObj, TProp>> expression, HandleChangesPropertyMetadata metadata, ValidateValueCallback validateValueCallback) where TDepObj : DependencyObject {
			if (expression == null) throw new ArgumentNullException("expression");
			if (metadata == null) throw new ArgumentNullException("metadata");
			if (validateValueCallback == null) throw new ArgumentNullException("validateValueCallback");
			var info = (MemberExpression)expression.Body;

			return DependencyProperty.RegisterAttachedReadOnly(info.Member.Name, typeof(TProp), typeof(TDepObj), metadata, validateValueCallback);
		}

		/// <summary>
		/// Value types get their boxed default from Activator.CreateInstance, e.g. 0 for int and
		/// false for bool, while reference types get null. A non-null default is needed for value
		/// types because WPF rejects a default that does not fit TProp, so null for int would make
		/// registration throw. For a nullable type such as int?, CreateInstance yields null, which
		/// is valid.
		/// </summary>
		private static PropertyMetadata GetDefaultPropertyMetadata<TProp>() {
			Type type = typeof(TProp);
			return new HandleChangesPropertyMetadata(
				type.IsValueType ? Activator.CreateInstance(type) : null
			);
		}

		/// <summary>
		/// Uses the same default rule as above, with the change callback attached.
		/// </summary>
		private static HandleChangesPropertyMetadata GetDefaultPropertyMetadata<TProp>(PropertyChangedCallback propertyChangedCallback) {
			Type type = typeof(TProp);
			return new HandleChangesPropertyMetadata(
				type.IsValueType ? Activator.CreateInstance(type) : null, propertyChangedCallback
			);
		}
	}

	/// <summary>
	/// Rebuilds the option flags of a property's framework metadata, as seen for a given type, into
	/// a single FrameworkPropertyMetadataOptions value.
	/// </summary>
	public static class DependencyProperyMetadataHelper {
		public static FrameworkPropertyMetadataOptions GePropertyMetadataOptions(DependencyProperty property, Type type) {
			if (property == null) throw new ArgumentNullException("property");
			if (type == null) throw new ArgumentNullException("type");
			// GetMetadata returns the metadata in effect for the given type. The cast throws
			// InvalidCastException when that metadata is a plain PropertyMetadata rather than a
			// FrameworkPropertyMetadata.
			var metadata = (FrameworkPropertyMetadata)(property.GetMetadata(type));

			// The result starts from None, and each true boolean adds its flag. Example: metadata
			// with AffectsMeasure and Inherits set yields AffectsMeasure | Inherits. Settings with
			// no flag in the enum, such as the default update trigger, are not carried over.
			var result = FrameworkPropertyMetadataOptions.None;
			if (metadata.AffectsArrange) result |= FrameworkPropertyMetadataOptions.AffectsArrange;
			if (metadata.AffectsMeasure) result |= FrameworkPropertyMetadataOptions.AffectsMeasure;
			if (metadata.AffectsParentArrange) result |= FrameworkPropertyMetadataOptions.AffectsParentArrange;
			if (metadata.AffectsParentMeasure) result |= FrameworkPropertyMetadataOptions.AffectsParentMeasure;
			if (metadata.AffectsRender) result |= FrameworkPropertyMetadataOptions.AffectsRender;
			if (metadata.BindsTwoWayByDefault) result |=FrameworkPropertyMetadataOptions.BindsTwoWayByDefault;
			if (metadata.Inherits) result |= FrameworkPropertyMetadataOptions.Inherits;
			if (metadata.Journal) result |= FrameworkPropertyMetadataOptions.Journal;
			// Here the property name and the flag name differ: IsNotDataBindable maps to
			// NotDataBindable.
			if (metadata.IsNotDataBindable) result |= FrameworkPropertyMetadataOptions.NotDataBindable;
			if (metadata.OverridesInheritanceBehavior) result |= FrameworkPropertyMetadataOptions.OverridesInheritanceBehavior;
			if (metadata.SubPropertiesDoNotAffectRender) result |= FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender;

			return result;
		}
	}
}
