/*
 * Declares combo-building, message and report events on the static Events hub, each as a set of
 * raise methods plus subscription accessors tied to one key member. Public events route add and
 * remove to AddHandler and RemoveHandler, and all but the report-item click also get an internal
 * Preview twin that uses AddPreviewHandler and RemovePreviewHandler with the same key. Raising
 * goes through OnXxx overloads, which forward the key, the event's literal name and the sender to
 * RaiseEvent, RaiseEvent<T> or RaiseRoutedEvent<T>. Events that carry a model accept it directly
 * and wrap it in ModelEventArgs<T>, while plain events take a RoutedEventArgs or fall back to the
 * shared RoutedEventArgsEmpty.
 */
using System;
using System.Windows;

using Brarovo.Framework.Common.Collections;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Combos;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;

namespace IxteMex.Common.Ui.MvcFramework
{
	public static partial class Events
	{
		#region ComboSave event

		/// <summary>
		/// Public subscription point for ComboSave. Handlers are stored under ComboSaveKey through
		/// AddHandler and taken off through RemoveHandler, so no backing delegate field exists
		/// here. Keep the same key in both accessors so that add and remove address the same
		/// registration.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> ComboSave
		{
			add { AddHandler(ComboSaveKey, value); }
			remove { RemoveHandler(ComboSaveKey, value); }
		}
		/// <summary>
		/// Internal twin of ComboSave, reachable only inside this assembly, registered through
		/// AddPreviewHandler. It shares ComboSaveKey with the public event, so both kinds of
		/// subscriber belong to one event identity.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewComboSave
		{
			add { AddPreviewHandler(ComboSaveKey, value); }
			remove { RemovePreviewHandler(ComboSaveKey, value); }
		}

		#endregion

		#region ComboNextStep event

		/// <summary>
		/// Raises ComboNextStep with caller-supplied arguments and passes the sender through
		/// unchanged. Both raise overloads send the same key and the same literal name, and the two
		/// must stay identical if the event is renamed.
		/// </summary>
		public static void OnComboNextStep(object sender, RoutedEventArgs e)
		{
			RaiseEvent(ComboNextStepKey, "ComboNextStep", sender, e);
		}
		/// <summary>
		/// Overload for callers that have no arguments. It passes the shared RoutedEventArgsEmpty
		/// instead of building a new RoutedEventArgs for each raise.
		/// </summary>
		public static void OnComboNextStep(object sender)
		{
			RaiseEvent(ComboNextStepKey, "ComboNextStep", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Uses the same accessor pattern as ComboSave, keyed by ComboNextStepKey, with plain
		/// RoutedEventArgs as the handler data.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> ComboNextStep
		{
			add { AddHandler(ComboNextStepKey, value); }
			remove { RemoveHandler(ComboNextStepKey, value); }
		}
		/// <summary>
		/// Preview subscribers for ComboNextStep are registered under the same ComboNextStepKey as
		/// the public event.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewComboNextStep
		{
			add { AddPreviewHandler(ComboNextStepKey, value); }
			remove { RemovePreviewHandler(ComboNextStepKey, value); }
		}

		#endregion

		#region ComboSkipAllSteps event

		/// <summary>
		/// Raises ComboSkipAllSteps, forwarding the given RoutedEventArgs as is.
		/// </summary>
		public static void OnComboSkipAllSteps(object sender, RoutedEventArgs e)
		{
			RaiseEvent(ComboSkipAllStepsKey, "ComboSkipAllSteps", sender, e);
		}
		/// <summary>
		/// Uses RoutedEventArgsEmpty when the caller has nothing to pass.
		/// </summary>
		public static void OnComboSkipAllSteps(object sender)
		{
			RaiseEvent(ComboSkipAllStepsKey, "ComboSkipAllSteps", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Handlers receive plain RoutedEventArgs, because this event carries no model.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> ComboSkipAllSteps
		{
			add { AddHandler(ComboSkipAllStepsKey, value); }
			remove { RemoveHandler(ComboSkipAllStepsKey, value); }
		}
		/// <summary>
		/// Internal preview registration that shares ComboSkipAllStepsKey.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewComboSkipAllSteps
		{
			add { AddPreviewHandler(ComboSkipAllStepsKey, value); }
			remove { RemovePreviewHandler(ComboSkipAllStepsKey, value); }
		}

		#endregion

		#region ComboSkipStep event

		/// <summary>
		/// Raises ComboSkipStep with the key and literal name that both of its overloads share.
		/// </summary>
		public static void OnComboSkipStep(object sender, RoutedEventArgs e)
		{
			RaiseEvent(ComboSkipStepKey, "ComboSkipStep", sender, e);
		}
		/// <summary>
		/// Uses the shared empty arguments, so a call from a handler with only a sender available
		/// still works.
		/// </summary>
		public static void OnComboSkipStep(object sender)
		{
			RaiseEvent(ComboSkipStepKey, "ComboSkipStep", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Subscription is keyed by ComboSkipStepKey, which is separate from the skip-all key, so
		/// the two events keep their own handler sets.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> ComboSkipStep
		{
			add { AddHandler(ComboSkipStepKey, value); }
			remove { RemoveHandler(ComboSkipStepKey, value); }
		}
		/// <summary>
		/// Internal preview registration under the same ComboSkipStepKey.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewComboSkipStep
		{
			add { AddPreviewHandler(ComboSkipStepKey, value); }
			remove { RemovePreviewHandler(ComboSkipStepKey, value); }
		}

		#endregion

		#region ComboProductSelected event

		/// <summary>
		/// Model overload for ComboProductSelected. It wraps the product in a new
		/// ModelEventArgs&lt;IProductWithAdditionalCost&gt; and raises through the generic
		/// RaiseEvent&lt;T&gt;, so handlers get the product as the event data. The product is not
		/// checked for null before it is wrapped.
		/// </summary>
		public static void OnComboProductSelected(object sender, IProductWithAdditionalCost e)
		{
			RaiseEvent<IProductWithAdditionalCost>(ComboProductSelectedKey, "ComboProductSelected", sender, new ModelEventArgs<IProductWithAdditionalCost>(e));
		}
		/// <summary>
		/// Overload for callers that already hold RoutedEventArgs. It takes a different path,
		/// RaiseRoutedEvent&lt;T&gt;, with the product interface as the type argument, and it
		/// builds no wrapper.
		/// </summary>
		public static void OnComboProductSelected(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<IProductWithAdditionalCost>(ComboProductSelectedKey, "ComboProductSelected", sender, e);
		}
		/// <summary>
		/// Overload with no arguments. It uses the non-generic RaiseEvent with RoutedEventArgsEmpty
		/// and builds no product model.
		/// </summary>
		public static void OnComboProductSelected(object sender)
		{
			RaiseEvent(ComboProductSelectedKey, "ComboProductSelected", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Handlers are typed for ModelEventArgs&lt;IProductWithAdditionalCost&gt;, which matches
		/// the wrapper that the model overload builds.
		/// </summary>
		public static event EventHandler<ModelEventArgs<IProductWithAdditionalCost>> ComboProductSelected
		{
			add { AddHandler(ComboProductSelectedKey, value); }
			remove { RemoveHandler(ComboProductSelectedKey, value); }
		}
		/// <summary>
		/// Internal preview subscribers receive the same ModelEventArgs type under
		/// ComboProductSelectedKey.
		/// </summary>
		internal static event EventHandler<ModelEventArgs<IProductWithAdditionalCost>> PreviewComboProductSelected
		{
			add { AddPreviewHandler(ComboProductSelectedKey, value); }
			remove { RemovePreviewHandler(ComboProductSelectedKey, value); }
		}

		#endregion

		#region ComboProductMouseHold event

		/// <summary>
		/// Same three-way raise pattern as ComboProductSelected, for a mouse hold on a combo
		/// product. The product is wrapped in ModelEventArgs and sent through RaiseEvent&lt;T&gt;.
		/// </summary>
		public static void OnComboProductMouseHold(object sender, IProductWithAdditionalCost e)
		{
			RaiseEvent<IProductWithAdditionalCost>(ComboProductMouseHoldKey, "ComboProductMouseHold", sender, new ModelEventArgs<IProductWithAdditionalCost>(e));
		}
		/// <summary>
		/// Forwards existing RoutedEventArgs through RaiseRoutedEvent&lt;T&gt; typed to the product
		/// interface.
		/// </summary>
		public static void OnComboProductMouseHold(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<IProductWithAdditionalCost>(ComboProductMouseHoldKey, "ComboProductMouseHold", sender, e);
		}
		/// <summary>
		/// Raises with RoutedEventArgsEmpty and no product.
		/// </summary>
		public static void OnComboProductMouseHold(object sender)
		{
			RaiseEvent(ComboProductMouseHoldKey, "ComboProductMouseHold", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Keyed by ComboProductMouseHoldKey. Subscribers need handlers for
		/// ModelEventArgs&lt;IProductWithAdditionalCost&gt;.
		/// </summary>
		public static event EventHandler<ModelEventArgs<IProductWithAdditionalCost>> ComboProductMouseHold
		{
			add { AddHandler(ComboProductMouseHoldKey, value); }
			remove { RemoveHandler(ComboProductMouseHoldKey, value); }
		}
		/// <summary>
		/// Internal preview registration that shares the mouse-hold key.
		/// </summary>
		internal static event EventHandler<ModelEventArgs<IProductWithAdditionalCost>> PreviewComboProductMouseHold
		{
			add { AddPreviewHandler(ComboProductMouseHoldKey, value); }
			remove { RemovePreviewHandler(ComboProductMouseHoldKey, value); }
		}

		#endregion

		#region ComboProductTouchHold event

		/// <summary>
		/// Touch counterpart of the mouse-hold raise. It is its own event with its own key, so
		/// mouse-hold handlers are not invoked by it through this code.
		/// </summary>
		public static void OnComboProductTouchHold(object sender, IProductWithAdditionalCost e)
		{
			RaiseEvent<IProductWithAdditionalCost>(ComboProductTouchHoldKey, "ComboProductTouchHold", sender, new ModelEventArgs<IProductWithAdditionalCost>(e));
		}
		/// <summary>
		/// RoutedEventArgs path through RaiseRoutedEvent&lt;T&gt;, like the other model-carrying
		/// events.
		/// </summary>
		public static void OnComboProductTouchHold(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<IProductWithAdditionalCost>(ComboProductTouchHoldKey, "ComboProductTouchHold", sender, e);
		}
		/// <summary>
		/// Empty-arguments path with the non-generic RaiseEvent.
		/// </summary>
		public static void OnComboProductTouchHold(object sender)
		{
			RaiseEvent(ComboProductTouchHoldKey, "ComboProductTouchHold", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Subscription under ComboProductTouchHoldKey, with product model data.
		/// </summary>
		public static event EventHandler<ModelEventArgs<IProductWithAdditionalCost>> ComboProductTouchHold
		{
			add { AddHandler(ComboProductTouchHoldKey, value); }
			remove { RemoveHandler(ComboProductTouchHoldKey, value); }
		}
		/// <summary>
		/// Internal preview registration that shares ComboProductTouchHoldKey.
		/// </summary>
		internal static event EventHandler<ModelEventArgs<IProductWithAdditionalCost>> PreviewComboProductTouchHold
		{
			add { AddPreviewHandler(ComboProductTouchHoldKey, value); }
			remove { RemovePreviewHandler(ComboProductTouchHoldKey, value); }
		}

		#endregion

		#region ComboProductSizeSelected event

		/// <summary>
		/// Carries an IProductSizeModel instead of a product. The size is wrapped in
		/// ModelEventArgs&lt;IProductSizeModel&gt; and raised through RaiseEvent&lt;T&gt; with that
		/// type argument.
		/// </summary>
		public static void OnComboProductSizeSelected(object sender, IProductSizeModel e)
		{
			RaiseEvent<IProductSizeModel>(ComboProductSizeSelectedKey, "ComboProductSizeSelected", sender, new ModelEventArgs<IProductSizeModel>(e));
		}
		/// <summary>
		/// RoutedEventArgs path, typed to IProductSizeModel for RaiseRoutedEvent&lt;T&gt;.
		/// </summary>
		public static void OnComboProductSizeSelected(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<IProductSizeModel>(ComboProductSizeSelectedKey, "ComboProductSizeSelected", sender, e);
		}
		/// <summary>
		/// Raises with RoutedEventArgsEmpty and no size model.
		/// </summary>
		public static void OnComboProductSizeSelected(object sender)
		{
			RaiseEvent(ComboProductSizeSelectedKey, "ComboProductSizeSelected", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Handlers must accept ModelEventArgs&lt;IProductSizeModel&gt;, not the product wrapper
		/// used by the selection events.
		/// </summary>
		public static event EventHandler<ModelEventArgs<IProductSizeModel>> ComboProductSizeSelected
		{
			add { AddHandler(ComboProductSizeSelectedKey, value); }
			remove { RemoveHandler(ComboProductSizeSelectedKey, value); }
		}
		/// <summary>
		/// Internal preview registration under ComboProductSizeSelectedKey.
		/// </summary>
		internal static event EventHandler<ModelEventArgs<IProductSizeModel>> PreviewComboProductSizeSelected
		{
			add { AddPreviewHandler(ComboProductSizeSelectedKey, value); }
			remove { RemovePreviewHandler(ComboProductSizeSelectedKey, value); }
		}

		#endregion

		#region ComboProductChange event

		/// <summary>
		/// Plain event with no model. Both overloads go through the non-generic RaiseEvent.
		/// </summary>
		public static void OnComboProductChange(object sender, RoutedEventArgs e)
		{
			RaiseEvent(ComboProductChangeKey, "ComboProductChange", sender, e);
		}
		/// <summary>
		/// Uses RoutedEventArgsEmpty when no arguments are given.
		/// </summary>
		public static void OnComboProductChange(object sender)
		{
			RaiseEvent(ComboProductChangeKey, "ComboProductChange", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Subscription under ComboProductChangeKey, with RoutedEventArgs data.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> ComboProductChange
		{
			add { AddHandler(ComboProductChangeKey, value); }
			remove { RemoveHandler(ComboProductChangeKey, value); }
		}
		/// <summary>
		/// Internal preview registration that shares the change key.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewComboProductChange
		{
			add { AddPreviewHandler(ComboProductChangeKey, value); }
			remove { RemovePreviewHandler(ComboProductChangeKey, value); }
		}

		#endregion

		#region ComboProductChangeMouseHold event

		/// <summary>
		/// Mouse-hold variant of the product change. It carries no model, unlike the product
		/// mouse-hold event.
		/// </summary>
		public static void OnComboProductChangeMouseHold(object sender, RoutedEventArgs e)
		{
			RaiseEvent(ComboProductChangeMouseHoldKey, "ComboProductChangeMouseHold", sender, e);
		}
		/// <summary>
		/// Argument-less raise that uses the shared empty arguments.
		/// </summary>
		public static void OnComboProductChangeMouseHold(object sender)
		{
			RaiseEvent(ComboProductChangeMouseHoldKey, "ComboProductChangeMouseHold", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Keyed separately by ComboProductChangeMouseHoldKey.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> ComboProductChangeMouseHold
		{
			add { AddHandler(ComboProductChangeMouseHoldKey, value); }
			remove { RemoveHandler(ComboProductChangeMouseHoldKey, value); }
		}
		/// <summary>
		/// Internal preview registration that shares that key.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewComboProductChangeMouseHold
		{
			add { AddPreviewHandler(ComboProductChangeMouseHoldKey, value); }
			remove { RemovePreviewHandler(ComboProductChangeMouseHoldKey, value); }
		}

		#endregion

		#region ComboProductChangeTouchHold event

		/// <summary>
		/// Touch-hold variant of the product change, raised with the caller's arguments.
		/// </summary>
		public static void OnComboProductChangeTouchHold(object sender, RoutedEventArgs e)
		{
			RaiseEvent(ComboProductChangeTouchHoldKey, "ComboProductChangeTouchHold", sender, e);
		}
		/// <summary>
		/// Argument-less raise that uses RoutedEventArgsEmpty.
		/// </summary>
		public static void OnComboProductChangeTouchHold(object sender)
		{
			RaiseEvent(ComboProductChangeTouchHoldKey, "ComboProductChangeTouchHold", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Subscription under ComboProductChangeTouchHoldKey.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> ComboProductChangeTouchHold
		{
			add { AddHandler(ComboProductChangeTouchHoldKey, value); }
			remove { RemoveHandler(ComboProductChangeTouchHoldKey, value); }
		}
		/// <summary>
		/// Internal preview registration that shares the touch-hold change key.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewComboProductChangeTouchHold
		{
			add { AddPreviewHandler(ComboProductChangeTouchHoldKey, value); }
			remove { RemovePreviewHandler(ComboProductChangeTouchHoldKey, value); }
		}

		#endregion

		#region ComboItemModifierClick event

		/// <summary>
		/// Wraps the clicked IComboItemModifierModel in ModelEventArgs and raises through
		/// RaiseEvent&lt;T&gt;. The key and literal name match the accessors below.
		/// </summary>
		public static void OnComboItemModifierClick(object sender, IComboItemModifierModel e)
		{
			RaiseEvent<IComboItemModifierModel>(ComboItemModifierClickKey, "ComboItemModifierClick", sender, new ModelEventArgs<IComboItemModifierModel>(e));
		}
		/// <summary>
		/// RoutedEventArgs path, typed to IComboItemModifierModel.
		/// </summary>
		public static void OnComboItemModifierClick(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<IComboItemModifierModel>(ComboItemModifierClickKey, "ComboItemModifierClick", sender, e);
		}
		/// <summary>
		/// Raises with RoutedEventArgsEmpty and no modifier model.
		/// </summary>
		public static void OnComboItemModifierClick(object sender)
		{
			RaiseEvent(ComboItemModifierClickKey, "ComboItemModifierClick", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Handlers receive ModelEventArgs&lt;IComboItemModifierModel&gt;.
		/// </summary>
		public static event EventHandler<ModelEventArgs<IComboItemModifierModel>> ComboItemModifierClick
		{
			add { AddHandler(ComboItemModifierClickKey, value); }
			remove { RemoveHandler(ComboItemModifierClickKey, value); }
		}
		/// <summary>
		/// Internal preview registration under ComboItemModifierClickKey.
		/// </summary>
		internal static event EventHandler<ModelEventArgs<IComboItemModifierModel>> PreviewComboItemModifierClick
		{
			add { AddPreviewHandler(ComboItemModifierClickKey, value); }
			remove { RemovePreviewHandler(ComboItemModifierClickKey, value); }
		}

		#endregion

		#region ComboItemModifierMouseHold event

		/// <summary>
		/// Mouse-hold on a modifier, following the same wrap-and-raise steps as the modifier click
		/// but with its own key.
		/// </summary>
		public static void OnComboItemModifierMouseHold(object sender, IComboItemModifierModel e)
		{
			RaiseEvent<IComboItemModifierModel>(ComboItemModifierMouseHoldKey, "ComboItemModifierMouseHold", sender, new ModelEventArgs<IComboItemModifierModel>(e));
		}
		/// <summary>
		/// Forwards RoutedEventArgs through RaiseRoutedEvent&lt;T&gt;.
		/// </summary>
		public static void OnComboItemModifierMouseHold(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<IComboItemModifierModel>(ComboItemModifierMouseHoldKey, "ComboItemModifierMouseHold", sender, e);
		}
		/// <summary>
		/// Empty-arguments path.
		/// </summary>
		public static void OnComboItemModifierMouseHold(object sender)
		{
			RaiseEvent(ComboItemModifierMouseHoldKey, "ComboItemModifierMouseHold", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Subscription keyed by ComboItemModifierMouseHoldKey.
		/// </summary>
		public static event EventHandler<ModelEventArgs<IComboItemModifierModel>> ComboItemModifierMouseHold
		{
			add { AddHandler(ComboItemModifierMouseHoldKey, value); }
			remove { RemoveHandler(ComboItemModifierMouseHoldKey, value); }
		}
		/// <summary>
		/// Internal preview registration that shares that key.
		/// </summary>
		internal static event EventHandler<ModelEventArgs<IComboItemModifierModel>> PreviewComboItemModifierMouseHold
		{
			add { AddPreviewHandler(ComboItemModifierMouseHoldKey, value); }
			remove { RemovePreviewHandler(ComboItemModifierMouseHoldKey, value); }
		}

		#endregion

		#region ComboItemModifierTouchHold event

		/// <summary>
		/// Touch-hold on a modifier, wrapped in ModelEventArgs like the mouse variant.
		/// </summary>
		public static void OnComboItemModifierTouchHold(object sender, IComboItemModifierModel e)
		{
			RaiseEvent<IComboItemModifierModel>(ComboItemModifierTouchHoldKey, "ComboItemModifierTouchHold", sender, new ModelEventArgs<IComboItemModifierModel>(e));
		}
		/// <summary>
		/// RoutedEventArgs path, typed to the modifier model.
		/// </summary>
		public static void OnComboItemModifierTouchHold(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<IComboItemModifierModel>(ComboItemModifierTouchHoldKey, "ComboItemModifierTouchHold", sender, e);
		}
		/// <summary>
		/// Raises with RoutedEventArgsEmpty.
		/// </summary>
		public static void OnComboItemModifierTouchHold(object sender)
		{
			RaiseEvent(ComboItemModifierTouchHoldKey, "ComboItemModifierTouchHold", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Subscription under ComboItemModifierTouchHoldKey.
		/// </summary>
		public static event EventHandler<ModelEventArgs<IComboItemModifierModel>> ComboItemModifierTouchHold
		{
			add { AddHandler(ComboItemModifierTouchHoldKey, value); }
			remove { RemoveHandler(ComboItemModifierTouchHoldKey, value); }
		}
		/// <summary>
		/// Internal preview registration that shares the touch-hold modifier key.
		/// </summary>
		internal static event EventHandler<ModelEventArgs<IComboItemModifierModel>> PreviewComboItemModifierTouchHold
		{
			add { AddPreviewHandler(ComboItemModifierTouchHoldKey, value); }
			remove { RemovePreviewHandler(ComboItemModifierTouchHoldKey, value); }
		}

		#endregion

		#region ComboItemModifierRemoveOne event

		/// <summary>
		/// Raises ComboItemModifierRemoveOne with the given modifier wrapped in ModelEventArgs, so
		/// handlers know which modifier the raise refers to.
		/// </summary>
		public static void OnComboItemModifierRemoveOne(object sender, IComboItemModifierModel e)
		{
			RaiseEvent<IComboItemModifierModel>(ComboItemModifierRemoveOneKey, "ComboItemModifierRemoveOne", sender, new ModelEventArgs<IComboItemModifierModel>(e));
		}
		/// <summary>
		/// RoutedEventArgs path through RaiseRoutedEvent&lt;T&gt;.
		/// </summary>
		public static void OnComboItemModifierRemoveOne(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<IComboItemModifierModel>(ComboItemModifierRemoveOneKey, "ComboItemModifierRemoveOne", sender, e);
		}
		/// <summary>
		/// Raises with RoutedEventArgsEmpty and no modifier.
		/// </summary>
		public static void OnComboItemModifierRemoveOne(object sender)
		{
			RaiseEvent(ComboItemModifierRemoveOneKey, "ComboItemModifierRemoveOne", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Subscription under ComboItemModifierRemoveOneKey.
		/// </summary>
		public static event EventHandler<ModelEventArgs<IComboItemModifierModel>> ComboItemModifierRemoveOne
		{
			add { AddHandler(ComboItemModifierRemoveOneKey, value); }
			remove { RemoveHandler(ComboItemModifierRemoveOneKey, value); }
		}
		/// <summary>
		/// Internal preview registration under the same key.
		/// </summary>
		internal static event EventHandler<ModelEventArgs<IComboItemModifierModel>> PreviewComboItemModifierRemoveOne
		{
			add { AddPreviewHandler(ComboItemModifierRemoveOneKey, value); }
			remove { RemovePreviewHandler(ComboItemModifierRemoveOneKey, value); }
		}

		#endregion

		#region EditComboItem event

		/// <summary>
		/// Plain event raised with the caller's RoutedEventArgs.
		/// </summary>
		public static void OnEditComboItem(object sender, RoutedEventArgs e)
		{
			RaiseEvent(EditComboItemKey, "EditComboItem", sender, e);
		}
		/// <summary>
		/// Raises with the shared empty arguments.
		/// </summary>
		public static void OnEditComboItem(object sender)
		{
			RaiseEvent(EditComboItemKey, "EditComboItem", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Subscription under EditComboItemKey.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> EditComboItem
		{
			add { AddHandler(EditComboItemKey, value); }
			remove { RemoveHandler(EditComboItemKey, value); }
		}
		/// <summary>
		/// Internal preview registration that shares EditComboItemKey.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewEditComboItem
		{
			add { AddPreviewHandler(EditComboItemKey, value); }
			remove { RemovePreviewHandler(EditComboItemKey, value); }
		}

		#endregion

		#region MessagesClose event

		/// <summary>
		/// Raises MessagesClose, following the same two-overload pattern as the plain combo events.
		/// </summary>
		public static void OnMessagesClose(object sender, RoutedEventArgs e)
		{
			RaiseEvent(MessagesCloseKey, "MessagesClose", sender, e);
		}
		/// <summary>
		/// Uses RoutedEventArgsEmpty when the caller has no arguments.
		/// </summary>
		public static void OnMessagesClose(object sender)
		{
			RaiseEvent(MessagesCloseKey, "MessagesClose", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Subscription under MessagesCloseKey.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> MessagesClose
		{
			add { AddHandler(MessagesCloseKey, value); }
			remove { RemoveHandler(MessagesCloseKey, value); }
		}
		/// <summary>
		/// Internal preview registration that shares the messages key.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewMessagesClose
		{
			add { AddPreviewHandler(MessagesCloseKey, value); }
			remove { RemovePreviewHandler(MessagesCloseKey, value); }
		}

		#endregion


		#region ReportsBack event

		/// <summary>
		/// Raises ReportsBack with the caller's arguments and sender.
		/// </summary>
		public static void OnReportsBack(object sender, RoutedEventArgs e)
		{
			RaiseEvent(ReportsBackKey, "ReportsBack", sender, e);
		}
		/// <summary>
		/// Argument-less raise that uses RoutedEventArgsEmpty.
		/// </summary>
		public static void OnReportsBack(object sender)
		{
			RaiseEvent(ReportsBackKey, "ReportsBack", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Subscription under ReportsBackKey.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> ReportsBack
		{
			add { AddHandler(ReportsBackKey, value); }
			remove { RemoveHandler(ReportsBackKey, value); }
		}
		/// <summary>
		/// Internal preview registration that shares ReportsBackKey.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewReportsBack
		{
			add { AddPreviewHandler(ReportsBackKey, value); }
			remove { RemovePreviewHandler(ReportsBackKey, value); }
		}

		#endregion

		#region ReportsInitParameters event

		/// <summary>
		/// Raises ReportsInitParameters. It carries no model, so any parameters must travel in the
		/// RoutedEventArgs the caller supplies.
		/// </summary>
		public static void OnReportsInitParameters(object sender, RoutedEventArgs e)
		{
			RaiseEvent(ReportsInitParametersKey, "ReportsInitParameters", sender, e);
		}
		/// <summary>
		/// Raises with the shared empty arguments.
		/// </summary>
		public static void OnReportsInitParameters(object sender)
		{
			RaiseEvent(ReportsInitParametersKey, "ReportsInitParameters", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Subscription under ReportsInitParametersKey.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> ReportsInitParameters
		{
			add { AddHandler(ReportsInitParametersKey, value); }
			remove { RemoveHandler(ReportsInitParametersKey, value); }
		}
		/// <summary>
		/// Internal preview registration that shares that key.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewReportsInitParameters
		{
			add { AddPreviewHandler(ReportsInitParametersKey, value); }
			remove { RemovePreviewHandler(ReportsInitParametersKey, value); }
		}

		#endregion

		#region ReportsRefresh event

		/// <summary>
		/// Raises ReportsRefresh with the caller's arguments.
		/// </summary>
		public static void OnReportsRefresh(object sender, RoutedEventArgs e)
		{
			RaiseEvent(ReportsRefreshKey, "ReportsRefresh", sender, e);
		}
		/// <summary>
		/// Argument-less raise that uses RoutedEventArgsEmpty.
		/// </summary>
		public static void OnReportsRefresh(object sender)
		{
			RaiseEvent(ReportsRefreshKey, "ReportsRefresh", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Subscription under ReportsRefreshKey.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> ReportsRefresh
		{
			add { AddHandler(ReportsRefreshKey, value); }
			remove { RemoveHandler(ReportsRefreshKey, value); }
		}
		/// <summary>
		/// Internal preview registration that shares the refresh key.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewReportsRefresh
		{
			add { AddPreviewHandler(ReportsRefreshKey, value); }
			remove { RemovePreviewHandler(ReportsRefreshKey, value); }
		}

		#endregion

		#region ReportsPrint event

		/// <summary>
		/// Raises ReportsPrint with the caller's arguments.
		/// </summary>
		public static void OnReportsPrint(object sender, RoutedEventArgs e)
		{
			RaiseEvent(ReportsPrintKey, "ReportsPrint", sender, e);
		}
		/// <summary>
		/// Raises with the shared empty arguments.
		/// </summary>
		public static void OnReportsPrint(object sender)
		{
			RaiseEvent(ReportsPrintKey, "ReportsPrint", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Subscription under ReportsPrintKey.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> ReportsPrint
		{
			add { AddHandler(ReportsPrintKey, value); }
			remove { RemoveHandler(ReportsPrintKey, value); }
		}
		/// <summary>
		/// Internal preview registration that shares ReportsPrintKey.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewReportsPrint
		{
			add { AddPreviewHandler(ReportsPrintKey, value); }
			remove { RemovePreviewHandler(ReportsPrintKey, value); }
		}

		#endregion

		#region ReportsItemClick event

		/// <summary>
		/// Wraps the clicked IReportsItemReportModel in ModelEventArgs and raises through
		/// RaiseEvent&lt;T&gt;, the same way the combo model events do.
		/// </summary>
		public static void OnReportsItemClick(object sender, IReportsItemReportModel e)
		{
			RaiseEvent<IReportsItemReportModel>(ReportsItemClickKey, "ReportsItemClick", sender, new ModelEventArgs<IReportsItemReportModel>(e));
		}
		/// <summary>
		/// RoutedEventArgs path, typed to IReportsItemReportModel for RaiseRoutedEvent&lt;T&gt;.
		/// </summary>
		public static void OnReportsItemClick(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<IReportsItemReportModel>(ReportsItemClickKey, "ReportsItemClick", sender, e);
		}
		/// <summary>
		/// Raises with RoutedEventArgsEmpty and no report model.
		/// </summary>
		public static void OnReportsItemClick(object sender)
		{
			RaiseEvent(ReportsItemClickKey, "ReportsItemClick", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Public subscription under ReportsItemClickKey. Handlers receive
		/// ModelEventArgs&lt;IReportsItemReportModel&gt;, and no preview accessor is declared for
		/// this event.
		/// </summary>
		public static event EventHandler<ModelEventArgs<IReportsItemReportModel>> ReportsItemClick
		{
			add { AddHandler(ReportsItemClickKey, value); }
			remove { RemoveHandler(ReportsItemClickKey, value); }
		}

		#endregion
	}
}
