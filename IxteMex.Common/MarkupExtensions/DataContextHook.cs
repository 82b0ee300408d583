/*
 * Relays a data context between Freezable objects used in XAML. Each instance binds its own
 * DataContext and, through coercion, can reduce a collection to its current item. It then pushes
 * the result to the hook named by HookFor. Assigning HookFor seeds the new target with the present
 * value and clears the previous target, and OnDataContextChanged forwards every later change, so
 * hooks linked through HookFor form a chain that one value flows down.
 */
namespace IxteMex.Common.MarkupExtensions
{
	using System.Windows;
	using System.Windows.Data;
	using System.Windows.Media.Animation;

    /// <summary>
    /// DataContextHook extension class.
    /// </summary>
    public class DataContextHook : Animatable
    {
        #region Constructors

        public DataContextHook()
        {
            // A binding with no Path passes the resolved source object itself, and OneWay keeps
            // changes flowing only into this hook.
            BindingOperations.SetBinding(
                this,
                DataContextProperty,
                new Binding { Mode = BindingMode.OneWay });

            IsSynchronizedWithCurrentItem = true;
        }
        #endregion
        #region DependencyProperties

        /// <summary>
        /// Reuses the framework's DataContext property identity with new metadata: a changed
        /// callback that forwards values, and a coerce callback that can swap a collection for its
        /// current item.
        /// </summary>
        public static readonly DependencyProperty DataContextProperty =
            FrameworkElement.DataContextProperty.AddOwner(
                typeof(DataContextHook),
                new PropertyMetadata(null, OnDataContextChanged, OnDataContextCoerce));

        public static readonly DependencyProperty HookForProperty =
            DependencyProperty.Register(
                "HookFor",
                typeof(DataContextHook),
                typeof(DataContextHook),
                new PropertyMetadata(null, OnHookForChanged));

        private static void OnHookForChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var newHook = d as DataContextHook;
            
            if (newHook == null)
                return;
            
            var oldHookFor = e.OldValue as DataContextHook;
            var newHookFor = e.NewValue as DataContextHook;
            
            if (oldHookFor == newHookFor)
                return;
            
            if (oldHookFor != null)
                oldHookFor.ClearValue(DataContextProperty);

            if (newHookFor != null)
                newHookFor.SetValue(DataContextProperty, newHook.DataContext);
        }

        private static void OnDataContextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var dataContextHook = d as DataContextHook;
            
			if (dataContextHook == null)
				return;

			if (dataContextHook.HookFor != null)
				dataContextHook.HookFor.DataContext = e.NewValue;
		}

        private static object OnDataContextCoerce(DependencyObject d, object value)
        {
            var dataContextHook = d as DataContextHook;
            
            if (dataContextHook == null)
                return value;

            // IsSynchronizedWithCurrentItem is a plain property, so toggling it does not
            // re-coerce; it takes effect on the next DataContext change.
            if (dataContextHook.IsSynchronizedWithCurrentItem)
            {
                var view = CollectionViewSource.GetDefaultView(value);
                
                if (view != null)
                    return view.CurrentItem;
            }

            return value;
        }

		protected override Freezable CreateInstanceCore()
		{
			return new DataContextHook();
		}

		#endregion

		#region Public properties

		public bool IsSynchronizedWithCurrentItem
		{
			get;
			set;
		}

		public DataContextHook HookFor
        {
            get { return (DataContextHook)GetValue(HookForProperty); }
            set { SetValue(HookForProperty, value); }
        }

        public object DataContext
        {
            get { return GetValue(DataContextProperty); }
            set { SetValue(DataContextProperty, value); }
        }

        #endregion
    }
}
