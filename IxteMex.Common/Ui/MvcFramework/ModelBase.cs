/*
 * Serves as the abstract base for DependencyObject models whose type parameter T is the derived
 * model type itself. It offers static shortcuts to shared services: the routine, the current user
 * and waiter team, and the model and service factories. Each shortcut is read through a factory
 * singleton on every access. A family of protected static Register and RegisterReadOnly overloads
 * checks arguments for null and forwards them to DependencyPropertyHelper<T>, which registers the
 * property on T. Bool-aware SetValue overloads and a typed GetValue handle reading and writing
 * those properties.
 */
using System;
using System.Windows;
using System.Linq.Expressions;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Extensions;
using IxteMex.Model;

namespace IxteMex.Common.Ui.MvcFramework
{
    /// <summary>
    /// Базовая реализация для модели.
    /// </summary>
    /// <typeparam name="T">Тип класса модели.</typeparam>
    public abstract class ModelBase<T> : DependencyObject where T : ModelBase<T>
    {
        // Статические объекты.
        protected static CashServerRoutine Routine => Services.Config.Routine;
        /// <summary>
        /// Read on each access, so the value follows the active session at that moment and is not
        /// cached per model.
        /// </summary>
        protected static IUser CurrentUser => ModelFactory.ActiveSession.CurrentUser;
        /// <summary>
        /// Resolved through the same ModelFactory chain as CurrentUser, so it tracks whichever
        /// session is active when read; nothing is stored on the model.
        /// </summary>
        protected static IWaiterTeam CurrentUserWaiterTeam => ModelFactory.ActiveSession.CurrentUserWaiterTeam;
        /// <summary>
        /// CurrentUser and CurrentUserWaiterTeam both go through this property, so they resolve
        /// against whatever ModelFactoryBase.Instance holds at the moment of the read.
        /// </summary>
        protected static IModelFactory ModelFactory => ModelFactoryBase.Instance;
        /// <summary>
        /// Routine is read as Services.Config.Routine, so it depends on ServiceFactory.Instance in
        /// the same way.
        /// </summary>
        protected static IServiceFactory Services => ServiceFactory.Instance;
        /// <summary>
        /// Looks up the logger on every access, using the runtime type of the derived model rather
        /// than ModelBase.
        /// </summary>
        protected ILog Log => LogFactory.Instance.GetLogger(GetType());

        /// <summary>
        /// Every overload rejects null arguments before calling the helper, which then takes the
        /// property name and type from the expression and registers it on T.
        /// </summary>
        protected static DependencyProperty Register<TProp>(Expression<Func<T, TProp>> expression)
        {
            if (expression == null)
            {
                throw new ArgumentNullException(nameof(expression));
            }
            // Only the expression is passed, so any default value and callbacks are left to the
            // helper.
            return DependencyPropertyHelper<T>.Register(expression);
        }

        /// <summary>
        /// The typed callback receives the model already as T together with
        /// DpChangedEventArgs&lt;TProp&gt;, so handlers need no cast from DependencyObject.
        /// </summary>
        protected static DependencyProperty Register<TProp>(Expression<Func<T, TProp>> expression,
                                                  Action<T, DpChangedEventArgs<TProp>> propertyChangedCallback)
        {
            if (expression == null)
            {
                throw new ArgumentNullException(nameof(expression));
            }
            // A callback is mandatory in this overload; to register without one, use the
            // expression-only overload.
            if (propertyChangedCallback == null)
            {
                throw new ArgumentNullException(nameof(propertyChangedCallback));
            }
            return DependencyPropertyHelper<T>.Register(expression, propertyChangedCallback);
        }

        protected static DependencyProperty Register<TProp>(Expression<Func<T, TProp>> expression,
                                                  TProp defaultValue)
        {
            if (expression == null)
            {
                throw new ArgumentNullException(nameof(expression));
            }
            // defaultValue is not checked, so null is accepted as the default for reference and
            // nullable property types.
            return DependencyPropertyHelper<T>.Register(expression, defaultValue);
        }

        protected static DependencyProperty Register<TProp>(Expression<Func<T, TProp>> expression,
                                                  TProp defaultValue,
                                                  Action<T, DpChangedEventArgs<TProp>> propertyChangedCallback)
        {
            if (expression == null)
            {
                throw new ArgumentNullException(nameof(expression));
            }
            if (propertyChangedCallback == null)
            {
                throw new ArgumentNullException(nameof(propertyChangedCallback));
            }
            // Expression, default and typed change callback all reach the helper; only the default
            // may be null.
            return DependencyPropertyHelper<T>.Register(expression, defaultValue, propertyChangedCallback);
        }

        protected static DependencyProperty Register<TProp>(Expression<Func<T, TProp>> expression,
                                                  TProp defaultValue,
                                                  CoerceValueCallback coerceValueCallback)
        {
            if (expression == null)
            {
                throw new ArgumentNullException(nameof(expression));
            }
            // Only the coerce callback is required; this overload offers no way to pass a change
            // callback.
            if (coerceValueCallback == null)
            {
                throw new ArgumentNullException(nameof(coerceValueCallback));
            }
            // The cast picks the helper overload taking a plain PropertyChangedCallback, since a
            // bare null would match more than one overload. No change callback is registered.
            return DependencyPropertyHelper<T>.Register(expression, defaultValue, (PropertyChangedCallback)null, coerceValueCallback);
        }

        protected static DependencyProperty Register<TProp>(Expression<Func<T, TProp>> expression,
                                                  TProp defaultValue,
                                                  Action<T, DpChangedEventArgs<TProp>> propertyChangedCallback,
                                                  CoerceValueCallback coerceValueCallback)
        {
            if (expression == null)
            {
                throw new ArgumentNullException(nameof(expression));
            }
            if (propertyChangedCallback == null)
            {
                throw new ArgumentNullException(nameof(propertyChangedCallback));
            }
            if (coerceValueCallback == null)
            {
                throw new ArgumentNullException(nameof(coerceValueCallback));
            }
            // Both callbacks must be non-null here, in addition to the expression.
            return DependencyPropertyHelper<T>.Register(expression, defaultValue, propertyChangedCallback, coerceValueCallback);
        }

        /// <summary>
        /// The metadata supplies both default value and callbacks, so this overload takes no
        /// separate default.
        /// </summary>
        protected static DependencyProperty Register<TProp>(Expression<Func<T, TProp>> expression,
                                                  HandleChangesPropertyMetadata metadata,
                                                  ValidateValueCallback validateValueCallback)
        {
            if (expression == null)
            {
                throw new ArgumentNullException(nameof(expression));
            }
            if (metadata == null)
            {
                throw new ArgumentNullException(nameof(metadata));
            }
            // Register has no overload that takes metadata alone; metadata is always paired with a
            // validate callback, which must be non-null.
            if (validateValueCallback == null)
            {
                throw new ArgumentNullException(nameof(validateValueCallback));
            }
            return DependencyPropertyHelper<T>.Register(expression, metadata, validateValueCallback);
        }

        /// <summary>
        /// The returned key is needed for writes; other code reads the property through the key's
        /// DependencyProperty.
        /// </summary>
        protected static DependencyPropertyKey RegisterReadOnly<TProp>(Expression<Func<T, TProp>> expression)
        {
            if (expression == null)
            {
                throw new ArgumentNullException(nameof(expression));
            }
            return DependencyPropertyHelper<T>.RegisterReadOnly(expression);
        }

        protected static DependencyPropertyKey RegisterReadOnly<TProp>(Expression<Func<T, TProp>> expression,
                                                         Action<T, DpChangedEventArgs<TProp>> propertyChangedCallback)
        {
            if (expression == null)
            {
                throw new ArgumentNullException(nameof(expression));
            }
            if (propertyChangedCallback == null)
            {
                throw new ArgumentNullException(nameof(propertyChangedCallback));
            }
            // The default value is default(TProp), which is null for reference types and zero or
            // false for value types.
            return DependencyPropertyHelper<T>.RegisterReadOnly(
                expression,
                default,
                propertyChangedCallback);
        }

        protected static DependencyPropertyKey RegisterReadOnly<TProp>(Expression<Func<T, TProp>> expression,
                                                         TProp defaultValue)
        {
            if (expression == null)
            {
                throw new ArgumentNullException(nameof(expression));
            }
            // The default is stored with no change callback attached.
            return DependencyPropertyHelper<T>.RegisterReadOnly(expression, defaultValue);
        }

        protected static DependencyPropertyKey RegisterReadOnly<TProp>(Expression<Func<T, TProp>> expression,
                                                         TProp defaultValue,
                                                         Action<T, DpChangedEventArgs<TProp>> propertyChangedCallback)
        {
            if (expression == null)
            {
                throw new ArgumentNullException(nameof(expression));
            }
            if (propertyChangedCallback == null)
            {
                throw new ArgumentNullException(nameof(propertyChangedCallback));
            }
            // The typed callback receives T, like the Register overloads, so only the expression,
            // default and callback are forwarded.
            return DependencyPropertyHelper<T>.RegisterReadOnly(expression, defaultValue, propertyChangedCallback);
        }

        /// <summary>
        /// Unlike the other overloads, this one takes the plain WPF PropertyChangedCallback instead
        /// of the typed Action over T.
        /// </summary>
        protected static DependencyPropertyKey RegisterReadOnly<TProp>(Expression<Func<T, TProp>> expression,
                                                         TProp defaultValue,
                                                         PropertyChangedCallback propertyChangedCallback,
                                                         CoerceValueCallback coerceValueCallback)
        {
            if (expression == null)
            {
                throw new ArgumentNullException(nameof(expression));
            }
            // Because this callback is the plain WPF delegate, the handler gets a DependencyObject
            // and must cast it to T itself.
            if (propertyChangedCallback == null)
            {
                throw new ArgumentNullException(nameof(propertyChangedCallback));
            }
            if (coerceValueCallback == null)
            {
                throw new ArgumentNullException(nameof(coerceValueCallback));
            }
            return DependencyPropertyHelper<T>.RegisterReadOnly(expression, defaultValue, propertyChangedCallback, coerceValueCallback);
        }

        protected static DependencyPropertyKey RegisterReadOnly<TProp>(Expression<Func<T, TProp>> expression,
                                                         HandleChangesPropertyMetadata metadata)
        {
            if (expression == null)
            {
                throw new ArgumentNullException(nameof(expression));
            }
            if (metadata == null)
            {
                throw new ArgumentNullException(nameof(metadata));
            }
            // The default value and any callbacks come from the metadata object, so no separate
            // default parameter exists here.
            return DependencyPropertyHelper<T>.RegisterReadOnly(expression, metadata);
        }

        protected static DependencyPropertyKey RegisterReadOnly<TProp>(Expression<Func<T, TProp>> expression,
                                                         HandleChangesPropertyMetadata metadata,
                                                         ValidateValueCallback validateValueCallback)
        {
            if (expression == null)
            {
                throw new ArgumentNullException(nameof(expression));
            }
            if (metadata == null)
            {
                throw new ArgumentNullException(nameof(metadata));
            }
            if (validateValueCallback == null)
            {
                throw new ArgumentNullException(nameof(validateValueCallback));
            }
            // The validate callback is forwarded alongside the metadata and, like the other
            // arguments, must be non-null.
            return DependencyPropertyHelper<T>.RegisterReadOnly(expression, metadata, validateValueCallback);
        }

        /// <summary>
        /// Routes bool through ToBoxedBool so the value is not boxed afresh at each assignment.
        /// </summary>
        protected void SetValue(DependencyProperty dp, bool value)
        {
            // Passing the bool unchanged would bind to this same method and recurse; the converted
            // value selects a different SetValue overload.
            SetValue(dp, value.ToBoxedBool());
        }

        /// <summary>
        /// Read-only properties can be set only through their key; the DependencyProperty alone
        /// does not allow writes.
        /// </summary>
        protected void SetValue(DependencyPropertyKey key, bool value)
        {
            // The same conversion applies to read-only properties written through their key.
            SetValue(key, value.ToBoxedBool());
        }

        /// <summary>
        /// Reads a dependency property as the type it was registered with.
        /// </summary>
        protected TValue GetValue<TValue>(DependencyProperty dp)
        {
            // The cast is an unbox for value types, so TValue must match the stored type exactly:
            // a property holding a boxed int read as GetValue<long> throws InvalidCastException,
            // and a null value read as a non-nullable value type throws NullReferenceException.
            return (TValue)GetValue(dp);
        }
    }
}
