using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Animation;

namespace IxteMex.Common.MarkupExtensions
{
	/// <summary>
	/// Используется для синхронизации DataContext различных объектов, к которым нет доступа из xaml
	/// </summary>
	/// <example>
	/// 	<code>
	/// 		&lt;ContextMenu>
	///				&lt;roqc:DataContextHook x:Key="hook"/>
	///				&lt;MenuItem Header="hook" ItemsSource="{Binding Path=Source.ItemAdapters.Items}" 
	/// 					DataContext="{Binding Path=., Source={roqc:DataContextHook HookFor={StaticResource hook}}}"/>
	/// 		&lt;/ContextMenu>
	/// 	</code>
	/// You don't have to declare static resource via xaml, just create DataContextHook in code.
	/// However static resource will survive if the markup with ContextMenu will be removed from visual tree.
	/// The context menu as well as its datacontext won't.
	/// Another declaration way is to use binding
	/// <code>
	/// &lt;ListBox x:Name="_list">
	/// 	&lt;ListBox.ContextMenu>
	/// 		&lt;roqc:DataContextHook x:Key="hook" DataContext="{Binding Path=Item.DataContext, Source={x:Reference _list}}"/>
	/// 		&lt;MenuItem Header="hook" ItemsSource="{Binding Path=Items}" 
	/// 				  DataContext="{Binding Path=., Source={roqc:DataContextHook HookFor={StaticResource hook}}}"/>
	/// 	&lt;/ListBox.ContextMenu>
	/// &lt;/ListBox> 
	/// </code>
	/// </example>
	/// <remarks>
	///  Do not use if datacontext is based on collection that requires 'current item' concept (e.g collection view).
	///  This is because modification of one DataContext (current item) will modify all (generally multiple) targets sharing the collection being viewed 
	///  (e.g. CollectionViewSource).
	///  Behavior can be controlled by <see cref="DataContextHook.IsSynchronizedWithCurrentItem"/> property.
	/// </remarks>
	public class DataContextHook : Animatable
	{
		/// <summary>  
		/// Identifies the <see cref="DataContext"/> dependency property. 
		/// </summary>  
		public static readonly DependencyProperty DataContextProperty =
			FrameworkElement.DataContextProperty.AddOwner(typeof(DataContextHook),
				new PropertyMetadata(null, OnDataContextChanged, OnDataContextCoerce));

		/// <summary>  
		/// Identifies the <see cref="HookFor"/> dependency property. 
		/// </summary>  
		/// <seealso cref="HookFor"/>
		public static readonly DependencyProperty HookForProperty =
			DependencyProperty.Register("HookFor", typeof(DataContextHook), typeof(DataContextHook),
				new PropertyMetadata(null, OnHookForChanged));

		/// <summary>
		/// Initializes a new instance of the <see cref="DataContextHook"/> class.
		/// </summary>
		public DataContextHook()
		{
			// With no source or path, this binding follows the inherited DataContext of wherever
			// the hook sits, such as a resource inside a ContextMenu.
			BindingOperations.SetBinding(this, DataContextProperty, new Binding { Mode = BindingMode.OneWay });
			IsSynchronizedWithCurrentItem = true;
		}

		/// <summary>
		/// If true then <see cref="DataContext"/> will be synchronized with <see cref="HookFor"/> current item.
		/// </summary>
		public bool IsSynchronizedWithCurrentItem
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the object this instance is hooked for.
		/// </summary>
		/// <value>The object this instance is hooked for.</value>
		public DataContextHook HookFor
		{
			get { return (DataContextHook)GetValue(HookForProperty); }
			set { SetValue(HookForProperty, value); }
		}

		/// <summary>  
		/// Gets or sets the data context.  
		/// </summary>  
		/// <seealso cref="FrameworkElement.DataContext"/>  
		public object DataContext
		{
			get { return GetValue(DataContextProperty); }
			set { SetValue(DataContextProperty, value); }
		}

		/// <summary>
		/// Moving HookFor from one hook to another first clears the old target's value, then pushes
		/// this hook's current DataContext into the new target, so only one target follows this
		/// hook.
		/// </summary>
		private static void OnHookForChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var currentHook = d as DataContextHook;
			if (currentHook == null)
			{
				return;
			}

			var oldHook = e.OldValue as DataContextHook;
			var newHook = e.NewValue as DataContextHook;

			if (oldHook == newHook)
			{
				return;
			}

			if (oldHook != null)
			{
				// break link: set value from markup
				oldHook.ClearValue(DataContextProperty);
			}

			if (newHook != null)
			{
				// establish link: immediately sets current DataContext
				newHook.SetValue(DataContextProperty, currentHook.DataContext);
			}
		}

		private static void OnDataContextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var hookDataContext = d as DataContextHook;
			if (hookDataContext == null)
			{
				return;
			}

			// Each change here is forwarded to the hooked target, which in turn forwards to its
			// own HookFor; a chain of hooks passes the value along.
			if (hookDataContext.HookFor != null)
			{
				// sync target with sharing context
				hookDataContext.HookFor.DataContext = e.NewValue;
			}
		}

		/// <summary>
		/// When synchronization is on and the value has a default collection view, the hook carries
		/// the view's current item instead of the collection. Because that view is shared, moving
		/// the current item affects every consumer of it.
		/// </summary>
		private static object OnDataContextCoerce(DependencyObject d, object value)
		{
			var currentHook = d as DataContextHook;
			if (currentHook == null)
			{
				return value;
			}

			if (currentHook.IsSynchronizedWithCurrentItem)
			{
				var view = CollectionViewSource.GetDefaultView(value);
				if (view != null)
				{
					return view.CurrentItem;
				}
			}

			return value;
		}

		/// <summary>
		/// When implemented in a derived class, creates a new instance of the <see cref="T:System.Windows.Freezable"/> derived class.
		/// </summary>
		/// <returns>
		/// The new instance.
		/// </returns>
		protected override Freezable CreateInstanceCore()
		{
			// Freezable needs this to clone the hook. The clone rebinds DataContext and switches
			// IsSynchronizedWithCurrentItem back to true.
			return new DataContextHook();
		}
	}
}
