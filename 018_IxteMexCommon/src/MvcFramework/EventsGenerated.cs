namespace IxteMex.Common.MVCFramework
{
	/// <summary>
	/// Static class intended for comfortable subscription and triggering events.
	/// </summary>
	public static partial class Events
	{
		/// <summary>
		/// <para>Raises when		int e	StringSearch custom button was clicked</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.StringSearchView StringSearchCustomButton_Click(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static event System.EventHandler<ModelEventArgs<object>> StringSearchCustomButtonClick
		{
			// Handlers are stored under StringSearchCustomButtonClickKey rather than in a field,
			// so subscribing and raising must both use this same key to meet.
			add { AddHandler(StringSearchCustomButtonClickKey, value); }
			// The cast to System.Delegate makes the compiler pick the RemoveHandler overload that
			// takes a Delegate. Removal must pass the same handler instance that was added, or
			// nothing is detached.
			remove { RemoveHandler(StringSearchCustomButtonClickKey, (System.Delegate)value); }
		}

		/// <summary>
		/// This preview event shares its key with the public event. A single raise on that key
		/// reaches the preview handlers through AddPreviewHandler and the public handlers through
		/// AddHandler. Being internal, it can only be subscribed from inside this assembly.
		/// </summary>
		internal static event System.EventHandler<ModelEventArgs<object>> PreviewStringSearchCustomButtonClick
		{
			// The preview list is kept apart from the public list even though both use one key, so
			// adding here never adds a public subscriber.
			add { AddPreviewHandler(StringSearchCustomButtonClickKey, value); }
			// Removal goes through RemovePreviewHandler, so a handler added as a preview cannot be
			// detached through the public remove accessor.
			remove { RemovePreviewHandler(StringSearchCustomButtonClickKey, value); }
		}

		/// <summary>
		/// <para>Raises when		int e	StringSearch ok button was clicked ()</para> <para>Raises when</para> <para>RoutedEventArgs e	StringSearch ok button was clicked ()</para> <para>Raises when</para> <para>StringSearch ok button was clicked ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.StringSearchView StringSearchOkButton_Click(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static void OnStringSearchOkButtonClick(object sender, object e)
		{
			// The raw value is wrapped in ModelEventArgs<object> so handlers of the public
			// EventHandler<ModelEventArgs<object>> signature receive it. nameof ties the reported
			// name to the event declaration, so renaming the event renames this string as well.
			RaiseEvent<object>(StringSearchOkButtonClickKey, nameof(StringSearchOkButtonClick), sender, new ModelEventArgs<object>(e));
		}

		/// <summary>
		/// <para>Raises when		int e	StringSearch ok button was clicked ()</para> <para>Raises when</para> <para>RoutedEventArgs e	StringSearch ok button was clicked ()</para> <para>Raises when</para> <para>StringSearch ok button was clicked ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.StringSearchView StringSearchOkButton_Click(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static void OnStringSearchOkButtonClick(object sender, System.Windows.RoutedEventArgs e)
		{
			// The routed arguments go to RaiseRoutedEvent rather than RaiseEvent. The type
			// argument is the model type the public event carries, not RoutedEventArgs.
			RaiseRoutedEvent<object>(StringSearchOkButtonClickKey, nameof(StringSearchOkButtonClick), sender, e);
		}

		/// <summary>
		/// <para>Raises when		int e	StringSearch ok button was clicked ()</para> <para>Raises when</para> <para>RoutedEventArgs e	StringSearch ok button was clicked ()</para> <para>Raises when</para> <para>StringSearch ok button was clicked ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.StringSearchView StringSearchOkButton_Click(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static void OnStringSearchOkButtonClick(object sender)
		{
			// With no arguments, the shared RoutedEventArgsEmpty instance is raised under
			// RoutedEventArgs. Handlers must not keep or mutate it, because every argument-less
			// raise reuses it.
			RaiseEvent<System.Windows.RoutedEventArgs>(StringSearchOkButtonClickKey, nameof(StringSearchOkButtonClick), sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// <para>Raises when		int e	StringSearch ok button was clicked ()</para> <para>Raises when</para> <para>RoutedEventArgs e	StringSearch ok button was clicked ()</para> <para>Raises when</para> <para>StringSearch ok button was clicked ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.StringSearchView StringSearchOkButton_Click(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static event System.EventHandler<ModelEventArgs<object>> StringSearchOkButtonClick
		{
			// Same key as OnStringSearchOkButtonClick uses, so all three raise overloads reach the
			// handlers added here.
			add { AddHandler(StringSearchOkButtonClickKey, value); }
			// The Delegate cast selects the RemoveHandler overload taking a Delegate. The handler
			// instance must match the one that was added.
			remove { RemoveHandler(StringSearchOkButtonClickKey, (System.Delegate)value); }
		}

		/// <summary>
		/// The preview stage for the OK button shares StringSearchOkButtonClickKey with the public
		/// event, so both stages are fed by the same raise.
		/// </summary>
		internal static event System.EventHandler<ModelEventArgs<object>> PreviewStringSearchOkButtonClick
		{
			add { AddPreviewHandler(StringSearchOkButtonClickKey, value); }
			remove { RemovePreviewHandler(StringSearchOkButtonClickKey, value); }
		}

		/// <summary>
		/// <para>Raises when		int e	StringSearch edit button was clicked ()</para> <para>Raises when</para> <para>RoutedEventArgs e	StringSearch edit button was clicked ()</para> <para>Raises when</para> <para>StringSearch edit button was clicked ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.StringSearchView StringSearchEditButton_Click(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static void OnStringSearchEditButtonClick(object sender, object e)
		{
			// Any object passed as e is wrapped in ModelEventArgs<object>. A null e is wrapped as
			// well and is not rejected here.
			RaiseEvent<object>(StringSearchEditButtonClickKey, nameof(StringSearchEditButtonClick), sender, new ModelEventArgs<object>(e));
		}

		/// <summary>
		/// <para>Raises when		int e	StringSearch edit button was clicked ()</para> <para>Raises when</para> <para>RoutedEventArgs e	StringSearch edit button was clicked ()</para> <para>Raises when</para> <para>StringSearch edit button was clicked ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.StringSearchView StringSearchEditButton_Click(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static void OnStringSearchEditButtonClick(object sender, System.Windows.RoutedEventArgs e)
		{
			// The routed-args overload forwards e unchanged to RaiseRoutedEvent with the object
			// model type.
			RaiseRoutedEvent<object>(StringSearchEditButtonClickKey, nameof(StringSearchEditButtonClick), sender, e);
		}

		/// <summary>
		/// <para>Raises when		int e	StringSearch edit button was clicked ()</para> <para>Raises when</para> <para>RoutedEventArgs e	StringSearch edit button was clicked ()</para> <para>Raises when</para> <para>StringSearch edit button was clicked ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.StringSearchView StringSearchEditButton_Click(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static void OnStringSearchEditButtonClick(object sender)
		{
			// The argument-less form raises the shared RoutedEventArgsEmpty, the same way the
			// other parameterless raisers in this class do.
			RaiseEvent<System.Windows.RoutedEventArgs>(StringSearchEditButtonClickKey, nameof(StringSearchEditButtonClick), sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// <para>Raises when		int e	StringSearch edit button was clicked ()</para> <para>Raises when</para> <para>RoutedEventArgs e	StringSearch edit button was clicked ()</para> <para>Raises when</para> <para>StringSearch edit button was clicked ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.StringSearchView StringSearchEditButton_Click(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static event System.EventHandler<ModelEventArgs<object>> StringSearchEditButtonClick
		{
			// Handlers for the edit button are keyed by StringSearchEditButtonClickKey. That key
			// must stay distinct from the other StringSearch keys so clicks don't cross over.
			add { AddHandler(StringSearchEditButtonClickKey, value); }
			remove { RemoveHandler(StringSearchEditButtonClickKey, (System.Delegate)value); }
		}

		/// <summary>
		/// The internal preview stage for the edit button uses the same key as the public event.
		/// </summary>
		internal static event System.EventHandler<ModelEventArgs<object>> PreviewStringSearchEditButtonClick
		{
			add { AddPreviewHandler(StringSearchEditButtonClickKey, value); }
			remove { RemovePreviewHandler(StringSearchEditButtonClickKey, value); }
		}

		/// <summary>
		/// <para>Raises when		int e	StringSearch skip button was clicked ()</para> <para>Raises when</para> <para>RoutedEventArgs e	StringSearch skip button was clicked ()</para> <para>Raises when</para> <para>StringSearch skip button was clicked ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.StringSearchView StringSearchSkipButton_Click(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static void OnStringSearchSkipButtonClick(object sender, object e)
		{
			// The skip value is wrapped in ModelEventArgs<object>, matching the public event's
			// handler type.
			RaiseEvent<object>(StringSearchSkipButtonClickKey, nameof(StringSearchSkipButtonClick), sender, new ModelEventArgs<object>(e));
		}

		/// <summary>
		/// <para>Raises when		int e	StringSearch skip button was clicked ()</para> <para>Raises when</para> <para>RoutedEventArgs e	StringSearch skip button was clicked ()</para> <para>Raises when</para> <para>StringSearch skip button was clicked ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.StringSearchView StringSearchSkipButton_Click(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static void OnStringSearchSkipButtonClick(object sender, System.Windows.RoutedEventArgs e)
		{
			// Routed arguments from the view handler are passed through RaiseRoutedEvent for the
			// skip key.
			RaiseRoutedEvent<object>(StringSearchSkipButtonClickKey, nameof(StringSearchSkipButtonClick), sender, e);
		}

		/// <summary>
		/// <para>Raises when		int e	StringSearch skip button was clicked ()</para> <para>Raises when</para> <para>RoutedEventArgs e	StringSearch skip button was clicked ()</para> <para>Raises when</para> <para>StringSearch skip button was clicked ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.StringSearchView StringSearchSkipButton_Click(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static void OnStringSearchSkipButtonClick(object sender)
		{
			// The shared RoutedEventArgsEmpty stands in when the caller has no arguments to pass.
			RaiseEvent<System.Windows.RoutedEventArgs>(StringSearchSkipButtonClickKey, nameof(StringSearchSkipButtonClick), sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// <para>Raises when		int e	StringSearch skip button was clicked ()</para> <para>Raises when</para> <para>RoutedEventArgs e	StringSearch skip button was clicked ()</para> <para>Raises when</para> <para>StringSearch skip button was clicked ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.StringSearchView StringSearchSkipButton_Click(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static event System.EventHandler<ModelEventArgs<object>> StringSearchSkipButtonClick
		{
			// Subscribers to the skip button are stored under StringSearchSkipButtonClickKey.
			add { AddHandler(StringSearchSkipButtonClickKey, value); }
			remove { RemoveHandler(StringSearchSkipButtonClickKey, (System.Delegate)value); }
		}

		/// <summary>
		/// The preview stage for skip shares the key and is reachable only from this assembly.
		/// </summary>
		internal static event System.EventHandler<ModelEventArgs<object>> PreviewStringSearchSkipButtonClick
		{
			add { AddPreviewHandler(StringSearchSkipButtonClickKey, value); }
			remove { RemovePreviewHandler(StringSearchSkipButtonClickKey, value); }
		}

		/// <summary>
		/// <para>Raises when	3	ICustomerMultiPropertyValueEditModel e	Value including in multi-property was selected ()</para> <para>Raises when</para> <para>RoutedEventArgs e	Value including in multi-property was selected ()</para> <para>Raises when</para> <para>Value including in multi-property was selected ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.CustomerControl MultiProperty_OnSelection(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static void OnMultiPropertyValueSelected(object sender, IxteMex.Common.MVCFramework.ModelInterfaces.MultiProps.ICustomerMultiPropertyValueEditModel e)
		{
			// The selected multi-property value is wrapped in ModelEventArgs of
			// ICustomerMultiPropertyValueEditModel, so handlers read the edit model from the args.
			RaiseEvent<IxteMex.Common.MVCFramework.ModelInterfaces.MultiProps.ICustomerMultiPropertyValueEditModel>(MultiPropertyValueSelectedKey, nameof(MultiPropertyValueSelected), sender, new ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.MultiProps.ICustomerMultiPropertyValueEditModel>(e));
		}

		/// <summary>
		/// <para>Raises when	3	ICustomerMultiPropertyValueEditModel e	Value including in multi-property was selected ()</para> <para>Raises when</para> <para>RoutedEventArgs e	Value including in multi-property was selected ()</para> <para>Raises when</para> <para>Value including in multi-property was selected ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.CustomerControl MultiProperty_OnSelection(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static void OnMultiPropertyValueSelected(object sender, System.Windows.RoutedEventArgs e)
		{
			// RaiseRoutedEvent is typed with the edit model interface, so routed raises target the
			// same handler signature as the model overload.
			RaiseRoutedEvent<IxteMex.Common.MVCFramework.ModelInterfaces.MultiProps.ICustomerMultiPropertyValueEditModel>(MultiPropertyValueSelectedKey, nameof(MultiPropertyValueSelected), sender, e);
		}

		/// <summary>
		/// <para>Raises when	3	ICustomerMultiPropertyValueEditModel e	Value including in multi-property was selected ()</para> <para>Raises when</para> <para>RoutedEventArgs e	Value including in multi-property was selected ()</para> <para>Raises when</para> <para>Value including in multi-property was selected ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.CustomerControl MultiProperty_OnSelection(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static void OnMultiPropertyValueSelected(object sender)
		{
			// Only the parameterless overload raises under RoutedEventArgs, using the shared empty
			// instance.
			RaiseEvent<System.Windows.RoutedEventArgs>(MultiPropertyValueSelectedKey, nameof(MultiPropertyValueSelected), sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// <para>Raises when	3	ICustomerMultiPropertyValueEditModel e	Value including in multi-property was selected ()</para> <para>Raises when</para> <para>RoutedEventArgs e	Value including in multi-property was selected ()</para> <para>Raises when</para> <para>Value including in multi-property was selected ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.CustomerControl MultiProperty_OnSelection(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.MultiProps.ICustomerMultiPropertyValueEditModel>> MultiPropertyValueSelected
		{
			// All MultiPropertyValueSelected overloads converge on MultiPropertyValueSelectedKey.
			add { AddHandler(MultiPropertyValueSelectedKey, value); }
			remove { RemoveHandler(MultiPropertyValueSelectedKey, (System.Delegate)value); }
		}

		/// <summary>
		/// The preview stage for value selection uses the same key and the same ModelEventArgs
		/// handler type as the public event.
		/// </summary>
		internal static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.MultiProps.ICustomerMultiPropertyValueEditModel>> PreviewMultiPropertyValueSelected
		{
			add { AddPreviewHandler(MultiPropertyValueSelectedKey, value); }
			remove { RemovePreviewHandler(MultiPropertyValueSelectedKey, value); }
		}

		/// <summary>
		/// <para>Raises when	3	ICustomerMultiPropertyValueEditModel e	Changing of the value including in multi-property have been asked ()</para> <para>Raises when</para> <para>RoutedEventArgs e	Changing of the value including in multi-property have been asked ()</para> <para>Raises when</para> <para>Changing of the value including in multi-property have been asked ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.CustomerControl MultiProperty_OnEdit(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static void OnMultiPropertyValueEdit(object sender, IxteMex.Common.MVCFramework.ModelInterfaces.MultiProps.ICustomerMultiPropertyValueEditModel e)
		{
			// Edit requests carry the edit model wrapped in ModelEventArgs. Selection and edit use
			// separate keys, so their subscribers never overlap.
			RaiseEvent<IxteMex.Common.MVCFramework.ModelInterfaces.MultiProps.ICustomerMultiPropertyValueEditModel>(MultiPropertyValueEditKey, nameof(MultiPropertyValueEdit), sender, new ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.MultiProps.ICustomerMultiPropertyValueEditModel>(e));
		}

		/// <summary>
		/// <para>Raises when	3	ICustomerMultiPropertyValueEditModel e	Changing of the value including in multi-property have been asked ()</para> <para>Raises when</para> <para>RoutedEventArgs e	Changing of the value including in multi-property have been asked ()</para> <para>Raises when</para> <para>Changing of the value including in multi-property have been asked ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.CustomerControl MultiProperty_OnEdit(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static void OnMultiPropertyValueEdit(object sender, System.Windows.RoutedEventArgs e)
		{
			// The routed form of the edit request is forwarded with the edit model as the type
			// argument.
			RaiseRoutedEvent<IxteMex.Common.MVCFramework.ModelInterfaces.MultiProps.ICustomerMultiPropertyValueEditModel>(MultiPropertyValueEditKey, nameof(MultiPropertyValueEdit), sender, e);
		}

		/// <summary>
		/// <para>Raises when	3	ICustomerMultiPropertyValueEditModel e	Changing of the value including in multi-property have been asked ()</para> <para>Raises when</para> <para>RoutedEventArgs e	Changing of the value including in multi-property have been asked ()</para> <para>Raises when</para> <para>Changing of the value including in multi-property have been asked ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.CustomerControl MultiProperty_OnEdit(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static void OnMultiPropertyValueEdit(object sender)
		{
			// The shared empty routed arguments are raised when no model or routed args are given.
			RaiseEvent<System.Windows.RoutedEventArgs>(MultiPropertyValueEditKey, nameof(MultiPropertyValueEdit), sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// <para>Raises when	3	ICustomerMultiPropertyValueEditModel e	Changing of the value including in multi-property have been asked ()</para> <para>Raises when</para> <para>RoutedEventArgs e	Changing of the value including in multi-property have been asked ()</para> <para>Raises when</para> <para>Changing of the value including in multi-property have been asked ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.CustomerControl MultiProperty_OnEdit(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.MultiProps.ICustomerMultiPropertyValueEditModel>> MultiPropertyValueEdit
		{
			// Handlers are stored under MultiPropertyValueEditKey.
			add { AddHandler(MultiPropertyValueEditKey, value); }
			remove { RemoveHandler(MultiPropertyValueEditKey, (System.Delegate)value); }
		}

		/// <summary>
		/// The preview handlers for edit share MultiPropertyValueEditKey with the public event.
		/// </summary>
		internal static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.MultiProps.ICustomerMultiPropertyValueEditModel>> PreviewMultiPropertyValueEdit
		{
			add { AddPreviewHandler(MultiPropertyValueEditKey, value); }
			remove { RemovePreviewHandler(MultiPropertyValueEditKey, value); }
		}

		/// <summary>
		/// <para>Raises when</para> <para>RoutedEventArgs e	Addition of a new value to multi-property have been asked ()</para> <para>Raises when</para> <para>Addition of a new value to multi-property have been asked ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.CustomerControl MultiProperty_OnAdd(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static void OnMultiPropertyValueAdd(object sender, System.Windows.RoutedEventArgs e)
		{
			// This event's handler type is EventHandler<RoutedEventArgs>, so e is raised directly
			// through RaiseEvent with no ModelEventArgs wrapper and no RaiseRoutedEvent step.
			RaiseEvent<System.Windows.RoutedEventArgs>(MultiPropertyValueAddKey, nameof(MultiPropertyValueAdd), sender, e);
		}

		/// <summary>
		/// <para>Raises when</para> <para>RoutedEventArgs e	Addition of a new value to multi-property have been asked ()</para> <para>Raises when</para> <para>Addition of a new value to multi-property have been asked ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.CustomerControl MultiProperty_OnAdd(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static void OnMultiPropertyValueAdd(object sender)
		{
			// Without arguments, the shared RoutedEventArgsEmpty is raised, which already matches
			// this event's RoutedEventArgs handler type.
			RaiseEvent<System.Windows.RoutedEventArgs>(MultiPropertyValueAddKey, nameof(MultiPropertyValueAdd), sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// <para>Raises when</para> <para>RoutedEventArgs e	Addition of a new value to multi-property have been asked ()</para> <para>Raises when</para> <para>Addition of a new value to multi-property have been asked ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.CustomerControl MultiProperty_OnAdd(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static event System.EventHandler<System.Windows.RoutedEventArgs> MultiPropertyValueAdd
		{
			// The add request has no model overload. Subscribers receive only the routed
			// arguments.
			add { AddHandler(MultiPropertyValueAddKey, value); }
			remove { RemoveHandler(MultiPropertyValueAddKey, (System.Delegate)value); }
		}

		/// <summary>
		/// The preview for the add request uses EventHandler&lt;RoutedEventArgs&gt;, the same type
		/// as the public event.
		/// </summary>
		internal static event System.EventHandler<System.Windows.RoutedEventArgs> PreviewMultiPropertyValueAdd
		{
			add { AddPreviewHandler(MultiPropertyValueAddKey, value); }
			remove { RemovePreviewHandler(MultiPropertyValueAddKey, value); }
		}

		/// <summary>
		/// <para>Raises when	3	IQuantityChangerItemModel e	Count of a particular product or modifier has been increased ()</para> <para>Raises when</para> <para>RoutedEventArgs e	Count of a particular product or modifier has been increased ()</para> <para>Raises when</para> <para>Count of a particular product or modifier has been increased ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.SalesPomProductsMenu QuantityChangerItemPlus_OnClick(Object, RoutedEventArgs)</para>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.SalesPomQuantityChangerItemModifier QuantityChangerItemPlus_OnClick(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static void OnQuantityChangerItemPlus(object sender, IxteMex.Common.MVCFramework.ModelInterfaces.QuantityChanger.IQuantityChangerItemModel e)
		{
			// Both products menu and modifier controls raise through here, so handlers must accept
			// either source as sender. The item model is wrapped in ModelEventArgs.
			RaiseEvent<IxteMex.Common.MVCFramework.ModelInterfaces.QuantityChanger.IQuantityChangerItemModel>(QuantityChangerItemPlusKey, nameof(QuantityChangerItemPlus), sender, new ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.QuantityChanger.IQuantityChangerItemModel>(e));
		}

		/// <summary>
		/// <para>Raises when	3	IQuantityChangerItemModel e	Count of a particular product or modifier has been increased ()</para> <para>Raises when</para> <para>RoutedEventArgs e	Count of a particular product or modifier has been increased ()</para> <para>Raises when</para> <para>Count of a particular product or modifier has been increased ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.SalesPomProductsMenu QuantityChangerItemPlus_OnClick(Object, RoutedEventArgs)</para>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.SalesPomQuantityChangerItemModifier QuantityChangerItemPlus_OnClick(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static void OnQuantityChangerItemPlus(object sender, System.Windows.RoutedEventArgs e)
		{
			// Routed arguments are sent through RaiseRoutedEvent typed with
			// IQuantityChangerItemModel, matching the public handler type.
			RaiseRoutedEvent<IxteMex.Common.MVCFramework.ModelInterfaces.QuantityChanger.IQuantityChangerItemModel>(QuantityChangerItemPlusKey, nameof(QuantityChangerItemPlus), sender, e);
		}

		/// <summary>
		/// <para>Raises when	3	IQuantityChangerItemModel e	Count of a particular product or modifier has been increased ()</para> <para>Raises when</para> <para>RoutedEventArgs e	Count of a particular product or modifier has been increased ()</para> <para>Raises when</para> <para>Count of a particular product or modifier has been increased ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.SalesPomProductsMenu QuantityChangerItemPlus_OnClick(Object, RoutedEventArgs)</para>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.SalesPomQuantityChangerItemModifier QuantityChangerItemPlus_OnClick(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static void OnQuantityChangerItemPlus(object sender)
		{
			// The shared empty routed args are raised when the caller supplies nothing.
			RaiseEvent<System.Windows.RoutedEventArgs>(QuantityChangerItemPlusKey, nameof(QuantityChangerItemPlus), sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// <para>Raises when	3	IQuantityChangerItemModel e	Count of a particular product or modifier has been increased ()</para> <para>Raises when</para> <para>RoutedEventArgs e	Count of a particular product or modifier has been increased ()</para> <para>Raises when</para> <para>Count of a particular product or modifier has been increased ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.SalesPomProductsMenu QuantityChangerItemPlus_OnClick(Object, RoutedEventArgs)</para>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.SalesPomQuantityChangerItemModifier QuantityChangerItemPlus_OnClick(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.QuantityChanger.IQuantityChangerItemModel>> QuantityChangerItemPlus
		{
			// Plus clicks from every source share QuantityChangerItemPlusKey.
			add { AddHandler(QuantityChangerItemPlusKey, value); }
			remove { RemoveHandler(QuantityChangerItemPlusKey, (System.Delegate)value); }
		}

		/// <summary>
		/// The preview for plus uses the same key, so preview handlers see every plus raise,
		/// whichever control sent it.
		/// </summary>
		internal static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.QuantityChanger.IQuantityChangerItemModel>> PreviewQuantityChangerItemPlus
		{
			add { AddPreviewHandler(QuantityChangerItemPlusKey, value); }
			remove { RemovePreviewHandler(QuantityChangerItemPlusKey, value); }
		}

		/// <summary>
		/// <para>Raises when	3	IQuantityChangerItemModel e	Count of a particular product or modifier has been decreased ()</para> <para>Raises when</para> <para>RoutedEventArgs e	Count of a particular product or modifier has been decreased ()</para> <para>Raises when</para> <para>Count of a particular product or modifier has been decreased ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.SalesPomProductsMenu QuantityChangerItemMinus_OnClick(Object, RoutedEventArgs)</para>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.SalesPomQuantityChangerItemModifier QuantityChangerItemMinus_OnClick(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static void OnQuantityChangerItemMinus(object sender, IxteMex.Common.MVCFramework.ModelInterfaces.QuantityChanger.IQuantityChangerItemModel e)
		{
			// Minus uses its own key, separate from plus, so a handler subscribed to one never
			// receives the other.
			RaiseEvent<IxteMex.Common.MVCFramework.ModelInterfaces.QuantityChanger.IQuantityChangerItemModel>(QuantityChangerItemMinusKey, nameof(QuantityChangerItemMinus), sender, new ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.QuantityChanger.IQuantityChangerItemModel>(e));
		}

		/// <summary>
		/// <para>Raises when	3	IQuantityChangerItemModel e	Count of a particular product or modifier has been decreased ()</para> <para>Raises when</para> <para>RoutedEventArgs e	Count of a particular product or modifier has been decreased ()</para> <para>Raises when</para> <para>Count of a particular product or modifier has been decreased ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.SalesPomProductsMenu QuantityChangerItemMinus_OnClick(Object, RoutedEventArgs)</para>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.SalesPomQuantityChangerItemModifier QuantityChangerItemMinus_OnClick(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static void OnQuantityChangerItemMinus(object sender, System.Windows.RoutedEventArgs e)
		{
			// The routed form of minus goes through RaiseRoutedEvent with the item model type.
			RaiseRoutedEvent<IxteMex.Common.MVCFramework.ModelInterfaces.QuantityChanger.IQuantityChangerItemModel>(QuantityChangerItemMinusKey, nameof(QuantityChangerItemMinus), sender, e);
		}

		/// <summary>
		/// <para>Raises when	3	IQuantityChangerItemModel e	Count of a particular product or modifier has been decreased ()</para> <para>Raises when</para> <para>RoutedEventArgs e	Count of a particular product or modifier has been decreased ()</para> <para>Raises when</para> <para>Count of a particular product or modifier has been decreased ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.SalesPomProductsMenu QuantityChangerItemMinus_OnClick(Object, RoutedEventArgs)</para>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.SalesPomQuantityChangerItemModifier QuantityChangerItemMinus_OnClick(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static void OnQuantityChangerItemMinus(object sender)
		{
			// The argument-less minus raises the shared RoutedEventArgsEmpty.
			RaiseEvent<System.Windows.RoutedEventArgs>(QuantityChangerItemMinusKey, nameof(QuantityChangerItemMinus), sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// <para>Raises when	3	IQuantityChangerItemModel e	Count of a particular product or modifier has been decreased ()</para> <para>Raises when</para> <para>RoutedEventArgs e	Count of a particular product or modifier has been decreased ()</para> <para>Raises when</para> <para>Count of a particular product or modifier has been decreased ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.SalesPomProductsMenu QuantityChangerItemMinus_OnClick(Object, RoutedEventArgs)</para>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.SalesPomQuantityChangerItemModifier QuantityChangerItemMinus_OnClick(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.QuantityChanger.IQuantityChangerItemModel>> QuantityChangerItemMinus
		{
			// Minus handlers are stored under QuantityChangerItemMinusKey.
			add { AddHandler(QuantityChangerItemMinusKey, value); }
			remove { RemoveHandler(QuantityChangerItemMinusKey, (System.Delegate)value); }
		}

		/// <summary>
		/// The preview for minus shares the key with the public event.
		/// </summary>
		internal static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.QuantityChanger.IQuantityChangerItemModel>> PreviewQuantityChangerItemMinus
		{
			add { AddPreviewHandler(QuantityChangerItemMinusKey, value); }
			remove { RemovePreviewHandler(QuantityChangerItemMinusKey, value); }
		}

		/// <summary>
		/// <para>Raises when	3	IQuantityChangerItemModel e	Count of a particular product or modifier is changed manually ()</para> <para>Raises when</para> <para>RoutedEventArgs e	Count of a particular product or modifier is changed manually ()</para> <para>Raises when</para> <para>Count of a particular product or modifier is changed manually ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.SalesPomQuantityChangerItem QuantityManualEdit_LostFocus(Object, RoutedEventArgs)</para>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.SalesPomQuantityChangerItemModifier QuantityManualEdit_LostFocus(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static void OnQuantityChangerItemQuantityChange(object sender, IxteMex.Common.MVCFramework.ModelInterfaces.QuantityChanger.IQuantityChangerItemModel e)
		{
			// Manual quantity edits are raised on lost focus by both item and modifier controls.
			// The item model is wrapped in ModelEventArgs.
			RaiseEvent<IxteMex.Common.MVCFramework.ModelInterfaces.QuantityChanger.IQuantityChangerItemModel>(QuantityChangerItemQuantityChangeKey, nameof(QuantityChangerItemQuantityChange), sender, new ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.QuantityChanger.IQuantityChangerItemModel>(e));
		}

		/// <summary>
		/// <para>Raises when	3	IQuantityChangerItemModel e	Count of a particular product or modifier is changed manually ()</para> <para>Raises when</para> <para>RoutedEventArgs e	Count of a particular product or modifier is changed manually ()</para> <para>Raises when</para> <para>Count of a particular product or modifier is changed manually ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.SalesPomQuantityChangerItem QuantityManualEdit_LostFocus(Object, RoutedEventArgs)</para>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.SalesPomQuantityChangerItemModifier QuantityManualEdit_LostFocus(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static void OnQuantityChangerItemQuantityChange(object sender, System.Windows.RoutedEventArgs e)
		{
			// Routed arguments from the lost-focus handlers pass through RaiseRoutedEvent for this
			// key.
			RaiseRoutedEvent<IxteMex.Common.MVCFramework.ModelInterfaces.QuantityChanger.IQuantityChangerItemModel>(QuantityChangerItemQuantityChangeKey, nameof(QuantityChangerItemQuantityChange), sender, e);
		}

		/// <summary>
		/// <para>Raises when	3	IQuantityChangerItemModel e	Count of a particular product or modifier is changed manually ()</para> <para>Raises when</para> <para>RoutedEventArgs e	Count of a particular product or modifier is changed manually ()</para> <para>Raises when</para> <para>Count of a particular product or modifier is changed manually ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.SalesPomQuantityChangerItem QuantityManualEdit_LostFocus(Object, RoutedEventArgs)</para>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.SalesPomQuantityChangerItemModifier QuantityManualEdit_LostFocus(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static void OnQuantityChangerItemQuantityChange(object sender)
		{
			// The shared empty routed args are used when no model is passed.
			RaiseEvent<System.Windows.RoutedEventArgs>(QuantityChangerItemQuantityChangeKey, nameof(QuantityChangerItemQuantityChange), sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// <para>Raises when	3	IQuantityChangerItemModel e	Count of a particular product or modifier is changed manually ()</para> <para>Raises when</para> <para>RoutedEventArgs e	Count of a particular product or modifier is changed manually ()</para> <para>Raises when</para> <para>Count of a particular product or modifier is changed manually ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.SalesPomQuantityChangerItem QuantityManualEdit_LostFocus(Object, RoutedEventArgs)</para>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.SalesPomQuantityChangerItemModifier QuantityManualEdit_LostFocus(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.QuantityChanger.IQuantityChangerItemModel>> QuantityChangerItemQuantityChange
		{
			// Manual quantity changes are stored under QuantityChangerItemQuantityChangeKey,
			// separate from the plus and minus keys.
			add { AddHandler(QuantityChangerItemQuantityChangeKey, value); }
			remove { RemoveHandler(QuantityChangerItemQuantityChangeKey, (System.Delegate)value); }
		}

		/// <summary>
		/// The preview for manual change uses the same key as the public event.
		/// </summary>
		internal static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.QuantityChanger.IQuantityChangerItemModel>> PreviewQuantityChangerItemQuantityChange
		{
			add { AddPreviewHandler(QuantityChangerItemQuantityChangeKey, value); }
			remove { RemovePreviewHandler(QuantityChangerItemQuantityChangeKey, value); }
		}

		/// <summary>
		/// <para>Raises when	3	IQuantityChangerModel e	Count of all products and modifier have been decreased ()</para> <para>Raises when</para> <para>RoutedEventArgs e	Count of all products and modifier have been decreased ()</para> <para>Raises when</para> <para>Count of all products and modifier have been decreased ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.SalesPomQuantityChanger QuantityChangerClear_OnClick(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static void OnQuantityChangerClear(object sender, IxteMex.Common.MVCFramework.ModelInterfaces.QuantityChanger.IQuantityChangerModel e)
		{
			// Clear carries the whole IQuantityChangerModel, not a single item model, so its
			// handler type differs from the item events.
			RaiseEvent<IxteMex.Common.MVCFramework.ModelInterfaces.QuantityChanger.IQuantityChangerModel>(QuantityChangerClearKey, nameof(QuantityChangerClear), sender, new ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.QuantityChanger.IQuantityChangerModel>(e));
		}

		/// <summary>
		/// <para>Raises when	3	IQuantityChangerModel e	Count of all products and modifier have been decreased ()</para> <para>Raises when</para> <para>RoutedEventArgs e	Count of all products and modifier have been decreased ()</para> <para>Raises when</para> <para>Count of all products and modifier have been decreased ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.SalesPomQuantityChanger QuantityChangerClear_OnClick(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static void OnQuantityChangerClear(object sender, System.Windows.RoutedEventArgs e)
		{
			// The routed form of clear is typed with IQuantityChangerModel.
			RaiseRoutedEvent<IxteMex.Common.MVCFramework.ModelInterfaces.QuantityChanger.IQuantityChangerModel>(QuantityChangerClearKey, nameof(QuantityChangerClear), sender, e);
		}

		/// <summary>
		/// <para>Raises when	3	IQuantityChangerModel e	Count of all products and modifier have been decreased ()</para> <para>Raises when</para> <para>RoutedEventArgs e	Count of all products and modifier have been decreased ()</para> <para>Raises when</para> <para>Count of all products and modifier have been decreased ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.SalesPomQuantityChanger QuantityChangerClear_OnClick(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static void OnQuantityChangerClear(object sender)
		{
			// The argument-less clear raises the shared RoutedEventArgsEmpty.
			RaiseEvent<System.Windows.RoutedEventArgs>(QuantityChangerClearKey, nameof(QuantityChangerClear), sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// <para>Raises when	3	IQuantityChangerModel e	Count of all products and modifier have been decreased ()</para> <para>Raises when</para> <para>RoutedEventArgs e	Count of all products and modifier have been decreased ()</para> <para>Raises when</para> <para>Count of all products and modifier have been decreased ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.SalesPomQuantityChanger QuantityChangerClear_OnClick(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.QuantityChanger.IQuantityChangerModel>> QuantityChangerClear
		{
			// Clear handlers are stored under QuantityChangerClearKey.
			add { AddHandler(QuantityChangerClearKey, value); }
			remove { RemoveHandler(QuantityChangerClearKey, (System.Delegate)value); }
		}

		/// <summary>
		/// The preview for clear shares QuantityChangerClearKey and the IQuantityChangerModel
		/// handler type.
		/// </summary>
		internal static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.QuantityChanger.IQuantityChangerModel>> PreviewQuantityChangerClear
		{
			add { AddPreviewHandler(QuantityChangerClearKey, value); }
			remove { RemovePreviewHandler(QuantityChangerClearKey, value); }
		}

		/// <summary>
		/// <para>Raises when</para> <para>RoutedEventArgs e	Discount deletion have been asked ()</para> <para>Raises when</para> <para>Discount deletion have been asked ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.AppliedDiscountViewControl DeleteDiscountClick(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static void OnDeleteDiscountClick(object sender, System.Windows.RoutedEventArgs e)
		{
			// Discount deletion has only a RoutedEventArgs handler type, so e is raised as is
			// through RaiseEvent.
			RaiseEvent<System.Windows.RoutedEventArgs>(DeleteDiscountClickKey, nameof(DeleteDiscountClick), sender, e);
		}

		/// <summary>
		/// <para>Raises when</para> <para>RoutedEventArgs e	Discount deletion have been asked ()</para> <para>Raises when</para> <para>Discount deletion have been asked ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.AppliedDiscountViewControl DeleteDiscountClick(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static void OnDeleteDiscountClick(object sender)
		{
			// The shared RoutedEventArgsEmpty is raised when no routed args are given.
			RaiseEvent<System.Windows.RoutedEventArgs>(DeleteDiscountClickKey, nameof(DeleteDiscountClick), sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// <para>Raises when</para> <para>RoutedEventArgs e	Discount deletion have been asked ()</para> <para>Raises when</para> <para>Discount deletion have been asked ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.AppliedDiscountViewControl DeleteDiscountClick(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static event System.EventHandler<System.Windows.RoutedEventArgs> DeleteDiscountClick
		{
			// Delete handlers receive RoutedEventArgs only, so they have no discount model in the
			// args.
			add { AddHandler(DeleteDiscountClickKey, value); }
			remove { RemoveHandler(DeleteDiscountClickKey, (System.Delegate)value); }
		}

		/// <summary>
		/// The preview for deletion shares DeleteDiscountClickKey with the public event.
		/// </summary>
		internal static event System.EventHandler<System.Windows.RoutedEventArgs> PreviewDeleteDiscountClick
		{
			add { AddPreviewHandler(DeleteDiscountClickKey, value); }
			remove { RemovePreviewHandler(DeleteDiscountClickKey, value); }
		}

		/// <summary>
		/// <para>Raises when	3	IDiscountItemModel e	Click on a button of available discount was performed ()</para> <para>Raises when</para> <para>RoutedEventArgs e	Click on a button of available discount was performed ()</para> <para>Raises when</para> <para>Click on a button of available discount was performed ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.DiscountsListViewControl DiscountClick(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static void OnAvailableDiscountItemClick(object sender, IxteMex.Common.MVCFramework.ModelInterfaces.Discount.IDiscountItemModel e)
		{
			// The clicked discount's IDiscountItemModel is wrapped in ModelEventArgs for the
			// handlers.
			RaiseEvent<IxteMex.Common.MVCFramework.ModelInterfaces.Discount.IDiscountItemModel>(AvailableDiscountItemClickKey, nameof(AvailableDiscountItemClick), sender, new ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Discount.IDiscountItemModel>(e));
		}

		/// <summary>
		/// <para>Raises when	3	IDiscountItemModel e	Click on a button of available discount was performed ()</para> <para>Raises when</para> <para>RoutedEventArgs e	Click on a button of available discount was performed ()</para> <para>Raises when</para> <para>Click on a button of available discount was performed ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.DiscountsListViewControl DiscountClick(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static void OnAvailableDiscountItemClick(object sender, System.Windows.RoutedEventArgs e)
		{
			// The routed form is typed with IDiscountItemModel so it matches the public handler
			// type.
			RaiseRoutedEvent<IxteMex.Common.MVCFramework.ModelInterfaces.Discount.IDiscountItemModel>(AvailableDiscountItemClickKey, nameof(AvailableDiscountItemClick), sender, e);
		}

		/// <summary>
		/// <para>Raises when	3	IDiscountItemModel e	Click on a button of available discount was performed ()</para> <para>Raises when</para> <para>RoutedEventArgs e	Click on a button of available discount was performed ()</para> <para>Raises when</para> <para>Click on a button of available discount was performed ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.DiscountsListViewControl DiscountClick(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static void OnAvailableDiscountItemClick(object sender)
		{
			// The parameterless overload raises the shared empty routed args.
			RaiseEvent<System.Windows.RoutedEventArgs>(AvailableDiscountItemClickKey, nameof(AvailableDiscountItemClick), sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// <para>Raises when	3	IDiscountItemModel e	Click on a button of available discount was performed ()</para> <para>Raises when</para> <para>RoutedEventArgs e	Click on a button of available discount was performed ()</para> <para>Raises when</para> <para>Click on a button of available discount was performed ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.DiscountsListViewControl DiscountClick(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Discount.IDiscountItemModel>> AvailableDiscountItemClick
		{
			// Available-discount clicks are stored under AvailableDiscountItemClickKey, separate
			// from DeleteDiscountClickKey.
			add { AddHandler(AvailableDiscountItemClickKey, value); }
			remove { RemoveHandler(AvailableDiscountItemClickKey, (System.Delegate)value); }
		}

		/// <summary>
		/// The preview for available-discount clicks uses the same key as the public event.
		/// </summary>
		internal static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Discount.IDiscountItemModel>> PreviewAvailableDiscountItemClick
		{
			add { AddPreviewHandler(AvailableDiscountItemClickKey, value); }
			remove { RemovePreviewHandler(AvailableDiscountItemClickKey, value); }
		}

		/// <summary>
		/// <para>Raises when	3	IPriceCategoryItemModel e	Click on a button of price category was performed ()</para> <para>Raises when</para> <para>RoutedEventArgs e	Click on a button of price category was performed ()</para> <para>Raises when</para> <para>Click on a button of price category was performed ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.PriceCategoryListViewControl PriceCategoryClick(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static void OnPriceCategoryClick(object sender, IxteMex.Common.MVCFramework.ModelInterfaces.Discount.IPriceCategoryItemModel e)
		{
			// The price category model is wrapped in ModelEventArgs of IPriceCategoryItemModel.
			RaiseEvent<IxteMex.Common.MVCFramework.ModelInterfaces.Discount.IPriceCategoryItemModel>(PriceCategoryClickKey, nameof(PriceCategoryClick), sender, new ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Discount.IPriceCategoryItemModel>(e));
		}

		/// <summary>
		/// <para>Raises when	3	IPriceCategoryItemModel e	Click on a button of price category was performed ()</para> <para>Raises when</para> <para>RoutedEventArgs e	Click on a button of price category was performed ()</para> <para>Raises when</para> <para>Click on a button of price category was performed ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.PriceCategoryListViewControl PriceCategoryClick(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static void OnPriceCategoryClick(object sender, System.Windows.RoutedEventArgs e)
		{
			// The routed form is typed with IPriceCategoryItemModel.
			RaiseRoutedEvent<IxteMex.Common.MVCFramework.ModelInterfaces.Discount.IPriceCategoryItemModel>(PriceCategoryClickKey, nameof(PriceCategoryClick), sender, e);
		}

		/// <summary>
		/// <para>Raises when	3	IPriceCategoryItemModel e	Click on a button of price category was performed ()</para> <para>Raises when</para> <para>RoutedEventArgs e	Click on a button of price category was performed ()</para> <para>Raises when</para> <para>Click on a button of price category was performed ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.PriceCategoryListViewControl PriceCategoryClick(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static void OnPriceCategoryClick(object sender)
		{
			// The shared empty routed args are raised when no arguments are supplied.
			RaiseEvent<System.Windows.RoutedEventArgs>(PriceCategoryClickKey, nameof(PriceCategoryClick), sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// <para>Raises when	3	IPriceCategoryItemModel e	Click on a button of price category was performed ()</para> <para>Raises when</para> <para>RoutedEventArgs e	Click on a button of price category was performed ()</para> <para>Raises when</para> <para>Click on a button of price category was performed ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.PriceCategoryListViewControl PriceCategoryClick(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Discount.IPriceCategoryItemModel>> PriceCategoryClick
		{
			// Price category handlers are stored under PriceCategoryClickKey.
			add { AddHandler(PriceCategoryClickKey, value); }
			remove { RemoveHandler(PriceCategoryClickKey, (System.Delegate)value); }
		}

		/// <summary>
		/// The preview for price category clicks shares the key with the public event.
		/// </summary>
		internal static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Discount.IPriceCategoryItemModel>> PreviewPriceCategoryClick
		{
			add { AddPreviewHandler(PriceCategoryClickKey, value); }
			remove { RemovePreviewHandler(PriceCategoryClickKey, value); }
		}

		/// <summary>
		/// <para>Raises when	3	IManualConditionItemModel e	Click on a button of manual condition was performed ()</para> <para>Raises when</para> <para>RoutedEventArgs e	Click on a button of manual condition was performed ()</para> <para>Raises when</para> <para>Click on a button of manual condition was performed ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.ManualConditionListViewControl ManualConditionClick(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static void OnManualConditionClick(object sender, IxteMex.Common.MVCFramework.ModelInterfaces.Discount.IManualConditionItemModel e)
		{
			// The manual condition model is wrapped in ModelEventArgs of
			// IManualConditionItemModel.
			RaiseEvent<IxteMex.Common.MVCFramework.ModelInterfaces.Discount.IManualConditionItemModel>(ManualConditionClickKey, nameof(ManualConditionClick), sender, new ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Discount.IManualConditionItemModel>(e));
		}

		/// <summary>
		/// <para>Raises when	3	IManualConditionItemModel e	Click on a button of manual condition was performed ()</para> <para>Raises when</para> <para>RoutedEventArgs e	Click on a button of manual condition was performed ()</para> <para>Raises when</para> <para>Click on a button of manual condition was performed ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.ManualConditionListViewControl ManualConditionClick(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static void OnManualConditionClick(object sender, System.Windows.RoutedEventArgs e)
		{
			// The routed form is typed with IManualConditionItemModel.
			RaiseRoutedEvent<IxteMex.Common.MVCFramework.ModelInterfaces.Discount.IManualConditionItemModel>(ManualConditionClickKey, nameof(ManualConditionClick), sender, e);
		}

		/// <summary>
		/// <para>Raises when	3	IManualConditionItemModel e	Click on a button of manual condition was performed ()</para> <para>Raises when</para> <para>RoutedEventArgs e	Click on a button of manual condition was performed ()</para> <para>Raises when</para> <para>Click on a button of manual condition was performed ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.ManualConditionListViewControl ManualConditionClick(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static void OnManualConditionClick(object sender)
		{
			// The parameterless overload raises the shared RoutedEventArgsEmpty.
			RaiseEvent<System.Windows.RoutedEventArgs>(ManualConditionClickKey, nameof(ManualConditionClick), sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// <para>Raises when	3	IManualConditionItemModel e	Click on a button of manual condition was performed ()</para> <para>Raises when</para> <para>RoutedEventArgs e	Click on a button of manual condition was performed ()</para> <para>Raises when</para> <para>Click on a button of manual condition was performed ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.ManualConditionListViewControl ManualConditionClick(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Discount.IManualConditionItemModel>> ManualConditionClick
		{
			// Manual condition handlers are stored under ManualConditionClickKey.
			add { AddHandler(ManualConditionClickKey, value); }
			remove { RemoveHandler(ManualConditionClickKey, (System.Delegate)value); }
		}

		/// <summary>
		/// The preview for manual conditions shares ManualConditionClickKey with the public event.
		/// </summary>
		internal static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Discount.IManualConditionItemModel>> PreviewManualConditionClick
		{
			add { AddPreviewHandler(ManualConditionClickKey, value); }
			remove { RemovePreviewHandler(ManualConditionClickKey, value); }
		}

		/// <summary>
		/// <para>Raises when</para> <para>RoutedEventArgs e	Click on OK button was performed in price list document pick form ()</para> <para>Raises when</para> <para>Click on OK button was performed in price list document pick form ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.ChooserView OkButton_Click(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static void OnPriceListDocumentChooserOk(object sender, System.Windows.RoutedEventArgs e)
		{
			// The chooser OK event's handler type is RoutedEventArgs, so e is raised directly
			// without a wrapper.
			RaiseEvent<System.Windows.RoutedEventArgs>(PriceListDocumentChooserOkKey, nameof(PriceListDocumentChooserOk), sender, e);
		}

		/// <summary>
		/// <para>Raises when</para> <para>RoutedEventArgs e	Click on OK button was performed in price list document pick form ()</para> <para>Raises when</para> <para>Click on OK button was performed in price list document pick form ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.ChooserView OkButton_Click(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static void OnPriceListDocumentChooserOk(object sender)
		{
			// The shared empty routed args are raised when the caller passes none.
			RaiseEvent<System.Windows.RoutedEventArgs>(PriceListDocumentChooserOkKey, nameof(PriceListDocumentChooserOk), sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// <para>Raises when</para> <para>RoutedEventArgs e	Click on OK button was performed in price list document pick form ()</para> <para>Raises when</para> <para>Click on OK button was performed in price list document pick form ()</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.ChooserView OkButton_Click(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static event System.EventHandler<System.Windows.RoutedEventArgs> PriceListDocumentChooserOk
		{
			// Chooser OK handlers receive only routed args, with no picked document in the event
			// data.
			add { AddHandler(PriceListDocumentChooserOkKey, value); }
			remove { RemoveHandler(PriceListDocumentChooserOkKey, (System.Delegate)value); }
		}

		/// <summary>
		/// The preview for chooser OK shares PriceListDocumentChooserOkKey with the public event.
		/// </summary>
		internal static event System.EventHandler<System.Windows.RoutedEventArgs> PreviewPriceListDocumentChooserOk
		{
			add { AddPreviewHandler(PriceListDocumentChooserOkKey, value); }
			remove { RemovePreviewHandler(PriceListDocumentChooserOkKey, value); }
		}

		/// <summary>
		/// <para>Raises when</para> <para>RoutedEventArgs e	The asssitant need to switch to the next step (click on button Next step).</para> <para>Raises when</para> <para>The asssitant need to switch to the next step (click on button Next step).</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.Settings.Wizard.WizardView NextStepButton_OnClick(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static void OnSettingsWizardNextStep(object sender, System.Windows.RoutedEventArgs e)
		{
			// Next step for the settings wizard carries RoutedEventArgs only and raises e
			// unchanged.
			RaiseEvent<System.Windows.RoutedEventArgs>(SettingsWizardNextStepKey, nameof(SettingsWizardNextStep), sender, e);
		}

		/// <summary>
		/// <para>Raises when</para> <para>RoutedEventArgs e	The asssitant need to switch to the next step (click on button Next step).</para> <para>Raises when</para> <para>The asssitant need to switch to the next step (click on button Next step).</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.Settings.Wizard.WizardView NextStepButton_OnClick(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static void OnSettingsWizardNextStep(object sender)
		{
			// The argument-less next step raises the shared RoutedEventArgsEmpty.
			RaiseEvent<System.Windows.RoutedEventArgs>(SettingsWizardNextStepKey, nameof(SettingsWizardNextStep), sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// <para>Raises when</para> <para>RoutedEventArgs e	The asssitant need to switch to the next step (click on button Next step).</para> <para>Raises when</para> <para>The asssitant need to switch to the next step (click on button Next step).</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.Settings.Wizard.WizardView NextStepButton_OnClick(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static event System.EventHandler<System.Windows.RoutedEventArgs> SettingsWizardNextStep
		{
			// Settings wizard next-step handlers use SettingsWizardNextStepKey, which is distinct
			// from the custom report wizard's next-step key.
			add { AddHandler(SettingsWizardNextStepKey, value); }
			remove { RemoveHandler(SettingsWizardNextStepKey, (System.Delegate)value); }
		}

		/// <summary>
		/// The preview for next step shares SettingsWizardNextStepKey with the public event.
		/// </summary>
		internal static event System.EventHandler<System.Windows.RoutedEventArgs> PreviewSettingsWizardNextStep
		{
			add { AddPreviewHandler(SettingsWizardNextStepKey, value); }
			remove { RemovePreviewHandler(SettingsWizardNextStepKey, value); }
		}

		/// <summary>
		/// <para>Raises when</para> <para>RoutedEventArgs e	The asssitant need to switch to the previous step (click on button Previous step).</para> <para>Raises when</para> <para>The asssitant need to switch to the previous step (click on button Previous step).</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.Settings.Wizard.WizardView PreviousStepButton_OnClick(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static void OnSettingsWizardPreviousStep(object sender, System.Windows.RoutedEventArgs e)
		{
			// Previous step raises e unchanged, on a key separate from next step.
			RaiseEvent<System.Windows.RoutedEventArgs>(SettingsWizardPreviousStepKey, nameof(SettingsWizardPreviousStep), sender, e);
		}

		/// <summary>
		/// <para>Raises when</para> <para>RoutedEventArgs e	The asssitant need to switch to the previous step (click on button Previous step).</para> <para>Raises when</para> <para>The asssitant need to switch to the previous step (click on button Previous step).</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.Settings.Wizard.WizardView PreviousStepButton_OnClick(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static void OnSettingsWizardPreviousStep(object sender)
		{
			// The shared empty routed args are raised when none are given.
			RaiseEvent<System.Windows.RoutedEventArgs>(SettingsWizardPreviousStepKey, nameof(SettingsWizardPreviousStep), sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// <para>Raises when</para> <para>RoutedEventArgs e	The asssitant need to switch to the previous step (click on button Previous step).</para> <para>Raises when</para> <para>The asssitant need to switch to the previous step (click on button Previous step).</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.Settings.Wizard.WizardView PreviousStepButton_OnClick(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static event System.EventHandler<System.Windows.RoutedEventArgs> SettingsWizardPreviousStep
		{
			// Previous-step handlers are stored under SettingsWizardPreviousStepKey.
			add { AddHandler(SettingsWizardPreviousStepKey, value); }
			remove { RemoveHandler(SettingsWizardPreviousStepKey, (System.Delegate)value); }
		}

		/// <summary>
		/// The preview for previous step shares SettingsWizardPreviousStepKey with the public
		/// event.
		/// </summary>
		internal static event System.EventHandler<System.Windows.RoutedEventArgs> PreviewSettingsWizardPreviousStep
		{
			add { AddPreviewHandler(SettingsWizardPreviousStepKey, value); }
			remove { RemovePreviewHandler(SettingsWizardPreviousStepKey, value); }
		}

		/// <summary>
		/// <para>Raises when	3	ICustomReportSettingsWizardModel e	The asssitant need to switch to the next step (click on button Next step).</para> <para>Raises when</para> <para>RoutedEventArgs e	The asssitant need to switch to the next step (click on button Next step).</para> <para>Raises when</para> <para>The asssitant need to switch to the next step (click on button Next step).</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.CustomReports.CustomReportWizardView NextStepButton_OnClick(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static void OnCustomReportSettingsWizardNextStep(object sender, IxteMex.Common.MVCFramework.ModelInterfaces.Settings.CustomReports.ICustomReportSettingsWizardModel e)
		{
			// The custom report wizard's next step carries ICustomReportSettingsWizardModel
			// wrapped in ModelEventArgs, unlike the settings wizard's routed-only event.
			RaiseEvent<IxteMex.Common.MVCFramework.ModelInterfaces.Settings.CustomReports.ICustomReportSettingsWizardModel>(CustomReportSettingsWizardNextStepKey, nameof(CustomReportSettingsWizardNextStep), sender, new ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Settings.CustomReports.ICustomReportSettingsWizardModel>(e));
		}

		/// <summary>
		/// <para>Raises when	3	ICustomReportSettingsWizardModel e	The asssitant need to switch to the next step (click on button Next step).</para> <para>Raises when</para> <para>RoutedEventArgs e	The asssitant need to switch to the next step (click on button Next step).</para> <para>Raises when</para> <para>The asssitant need to switch to the next step (click on button Next step).</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.CustomReports.CustomReportWizardView NextStepButton_OnClick(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static void OnCustomReportSettingsWizardNextStep(object sender, System.Windows.RoutedEventArgs e)
		{
			// The routed form is typed with ICustomReportSettingsWizardModel, matching the public
			// handler type.
			RaiseRoutedEvent<IxteMex.Common.MVCFramework.ModelInterfaces.Settings.CustomReports.ICustomReportSettingsWizardModel>(CustomReportSettingsWizardNextStepKey, nameof(CustomReportSettingsWizardNextStep), sender, e);
		}

		/// <summary>
		/// <para>Raises when	3	ICustomReportSettingsWizardModel e	The asssitant need to switch to the next step (click on button Next step).</para> <para>Raises when</para> <para>RoutedEventArgs e	The asssitant need to switch to the next step (click on button Next step).</para> <para>Raises when</para> <para>The asssitant need to switch to the next step (click on button Next step).</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.CustomReports.CustomReportWizardView NextStepButton_OnClick(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static void OnCustomReportSettingsWizardNextStep(object sender)
		{
			// The parameterless overload raises the shared RoutedEventArgsEmpty.
			RaiseEvent<System.Windows.RoutedEventArgs>(CustomReportSettingsWizardNextStepKey, nameof(CustomReportSettingsWizardNextStep), sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// <para>Raises when	3	ICustomReportSettingsWizardModel e	The asssitant need to switch to the next step (click on button Next step).</para> <para>Raises when</para> <para>RoutedEventArgs e	The asssitant need to switch to the next step (click on button Next step).</para> <para>Raises when</para> <para>The asssitant need to switch to the next step (click on button Next step).</para>
		/// </summary>
		/// <remarks>
		/// <para>Raised from:		IxteMex.Common.MVCFramework.Controls.CustomReports.CustomReportWizardView NextStepButton_OnClick(Object, RoutedEventArgs)</para>
		/// </remarks>
		public static event System.EventHandler<ModelEventArgs<IxteMex.Common.MVCFramework.ModelInterfaces.Settings.CustomReports.ICustomReportSettingsWizardModel>> CustomReportSettingsWizardNextStep
		{
			// Custom report next-step handlers are stored under
			// CustomReportSettingsWizardNextStepKey.
			add { AddHandler(CustomReportSettingsWizardNextStepKey, value); }
			remove { RemoveHandler(CustomReportSettingsWizardNextStepKey, (System.Delegate)value); }
		}
	}
}
