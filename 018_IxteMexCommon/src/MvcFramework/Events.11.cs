/*
 * Declares application-wide static events for compound order items, combo building, message
 * closing and reports. Each event is tied to one key that its raise methods, its public event and,
 * in most regions, an internal preview event all share. Callers raise through the On... methods,
 * which pass the key, the event's name as a string, the sender and an argument object to
 * RaiseEvent or RaiseRoutedEvent. Subscribers attach through the event accessors, which store
 * delegates under that same key with AddHandler or AddPreviewHandler. The three members of each
 * region connect only through the key value they share.
 */
namespace IxteMex.Common.MVCFramework
{
    using System;
    using System.Windows;

    using IxteMex.Common.MVCFramework.ModelInterfaces.CompoundOrderItems;
    using IxteMex.Common.MVCFramework.ModelInterfaces.Combos;
    using IxteMex.Common.MVCFramework.ModelInterfaces.Products;

    public static partial class Events
    {
        #region CompoundItemTouchHold

        /// <summary>
        /// This region has only the sender-only raiser. It passes RoutedEventArgsEmpty as the
        /// argument object rather than a wrapped ICompoundItemModifierModel, even though the event
        /// below is declared with ModelEventArgs&lt;ICompoundItemModifierModel&gt;.
        /// </summary>
        public static void OnCompoundItemTouchHold(object sender)
        {
            // The string literal repeats the event's own name. When renaming the event, keep it in
            // step with the key and the region, because it is the only textual identifier handed
            // to the raise helper.
            RaiseEvent(CompoundItemTouchHoldKey, "CompoundItemTouchHold", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Subscriptions are stored under CompoundItemTouchHoldKey, the same key the raiser passes.
        /// That shared key is the only link between this accessor pair and OnCompoundItemTouchHold,
        /// so changing it on one side alone would disconnect raisers from handlers.
        /// </summary>
        public static event EventHandler<ModelEventArgs<ICompoundItemModifierModel>> CompoundItemTouchHold
        {
            // The explicit type argument states the handler's argument type when storing the
            // delegate. The matching remove passes only the key and the delegate.
            add { AddHandler<ModelEventArgs<ICompoundItemModifierModel>>(CompoundItemTouchHoldKey, value); }
            remove { RemoveHandler(CompoundItemTouchHoldKey, value); }
        }

        /// <summary>
        /// Being internal, this preview event can only be subscribed by code in the same assembly.
        /// It shares the public event's key and is kept apart from it only by using the
        /// AddPreviewHandler and RemovePreviewHandler helpers.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<ICompoundItemModifierModel>> PreviewCompoundItemTouchHold
        {
            add { AddPreviewHandler<ModelEventArgs<ICompoundItemModifierModel>>(CompoundItemTouchHoldKey, value); }
            remove { RemovePreviewHandler(CompoundItemTouchHoldKey, value); }
        }

        #endregion



        #region CompoundItemComponentMouseHold

        /// <summary>
        /// Wraps the component edit model in a new
        /// ModelEventArgs&lt;ICompoundItemComponentEditModel&gt;, the argument type the event below
        /// declares, before raising under CompoundItemComponentMouseHoldKey.
        /// </summary>
        public static void OnCompoundItemComponentMouseHold(object sender, ICompoundItemComponentEditModel e)
        {
            RaiseEvent(CompoundItemComponentMouseHoldKey, "CompoundItemComponentMouseHold", sender, new ModelEventArgs<ICompoundItemComponentEditModel>(e));
        }

        /// <summary>
        /// The (object, RoutedEventArgs) signature matches the WPF RoutedEventHandler delegate, so
        /// this overload can be attached directly to a routed UI event. Instead of wrapping a
        /// model, it forwards the incoming args to RaiseRoutedEvent, with
        /// ICompoundItemComponentEditModel as the type argument to match the model type subscribers
        /// expect.
        /// </summary>
        public static void OnCompoundItemComponentMouseHold(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<ICompoundItemComponentEditModel>(CompoundItemComponentMouseHoldKey, "CompoundItemComponentMouseHold", sender, e);
        }

        /// <summary>
        /// Sender-only form: handlers receive RoutedEventArgsEmpty instead of a wrapped component
        /// model. Use the model overload when subscribers need to know which component was held.
        /// </summary>
        public static void OnCompoundItemComponentMouseHold(object sender)
        {
            RaiseEvent(CompoundItemComponentMouseHoldKey, "CompoundItemComponentMouseHold", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Subscribers get ModelEventArgs&lt;ICompoundItemComponentEditModel&gt;, the same wrapper
        /// the model overload above builds.
        /// </summary>
        public static event EventHandler<ModelEventArgs<ICompoundItemComponentEditModel>> CompoundItemComponentMouseHold
        {
            add { AddHandler<ModelEventArgs<ICompoundItemComponentEditModel>>(CompoundItemComponentMouseHoldKey, value); }
            remove { RemoveHandler(CompoundItemComponentMouseHoldKey, value); }
        }

        /// <summary>
        /// Shares CompoundItemComponentMouseHoldKey with the public event but registers through the
        /// preview helpers, and is reachable only inside this assembly.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<ICompoundItemComponentEditModel>> PreviewCompoundItemComponentMouseHold
        {
            add { AddPreviewHandler<ModelEventArgs<ICompoundItemComponentEditModel>>(CompoundItemComponentMouseHoldKey, value); }
            remove { RemovePreviewHandler(CompoundItemComponentMouseHoldKey, value); }
        }

        #endregion



        #region CompoundItemComponentTouchHold

        /// <summary>
        /// Same pattern as the mouse-hold region, but it uses CompoundItemComponentTouchHoldKey. A
        /// touch hold and a mouse hold on the same component therefore reach different subscriber
        /// lists, and code wanting both must subscribe to both events.
        /// </summary>
        public static void OnCompoundItemComponentTouchHold(object sender, ICompoundItemComponentEditModel e)
        {
            RaiseEvent(CompoundItemComponentTouchHoldKey, "CompoundItemComponentTouchHold", sender, new ModelEventArgs<ICompoundItemComponentEditModel>(e));
        }

        /// <summary>
        /// Forwards a routed UI event's args through RaiseRoutedEvent, typed for
        /// ICompoundItemComponentEditModel like the event declaration below.
        /// </summary>
        public static void OnCompoundItemComponentTouchHold(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<ICompoundItemComponentEditModel>(CompoundItemComponentTouchHoldKey, "CompoundItemComponentTouchHold", sender, e);
        }

        /// <summary>
        /// Passes RoutedEventArgsEmpty, so no component model travels with this raise.
        /// </summary>
        public static void OnCompoundItemComponentTouchHold(object sender)
        {
            RaiseEvent(CompoundItemComponentTouchHoldKey, "CompoundItemComponentTouchHold", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Keyed by CompoundItemComponentTouchHoldKey. Add and remove must keep using the same key
        /// as the three raisers above, or handlers would never be called.
        /// </summary>
        public static event EventHandler<ModelEventArgs<ICompoundItemComponentEditModel>> CompoundItemComponentTouchHold
        {
            add { AddHandler<ModelEventArgs<ICompoundItemComponentEditModel>>(CompoundItemComponentTouchHoldKey, value); }
            remove { RemoveHandler(CompoundItemComponentTouchHoldKey, value); }
        }

        /// <summary>
        /// Internal preview subscription for the touch-hold event. It is stored through
        /// AddPreviewHandler under the same key as the public event.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<ICompoundItemComponentEditModel>> PreviewCompoundItemComponentTouchHold
        {
            add { AddPreviewHandler<ModelEventArgs<ICompoundItemComponentEditModel>>(CompoundItemComponentTouchHoldKey, value); }
            remove { RemovePreviewHandler(CompoundItemComponentTouchHoldKey, value); }
        }

        #endregion



        #region ComboSave

        /// <summary>
        /// ComboSave's handlers take plain RoutedEventArgs, so the incoming args go straight to
        /// RaiseEvent. No model is wrapped and RaiseRoutedEvent is not involved. The signature also
        /// matches RoutedEventHandler, so the method can be hooked directly to a WPF routed event.
        /// </summary>
        public static void OnComboSave(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ComboSaveKey, "ComboSave", sender, e);
        }

        /// <summary>
        /// For callers without event args: raises ComboSave with RoutedEventArgsEmpty as the
        /// argument object.
        /// </summary>
        public static void OnComboSave(object sender)
        {
            RaiseEvent(ComboSaveKey, "ComboSave", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Declared with EventHandler&lt;RoutedEventArgs&gt;, matching what both raisers above
        /// pass. Handlers should read no model from the arguments.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ComboSave
        {
            add { AddHandler<RoutedEventArgs>(ComboSaveKey, value); }
            remove { RemoveHandler(ComboSaveKey, value); }
        }

        /// <summary>
        /// Internal preview counterpart registered under ComboSaveKey through the preview helpers.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewComboSave
        {
            add { AddPreviewHandler<RoutedEventArgs>(ComboSaveKey, value); }
            remove { RemovePreviewHandler(ComboSaveKey, value); }
        }

        #endregion



        #region ComboNextStep

        /// <summary>
        /// Like ComboSave, this event carries no model. The given RoutedEventArgs are handed
        /// unchanged to RaiseEvent under ComboNextStepKey.
        /// </summary>
        public static void OnComboNextStep(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ComboNextStepKey, "ComboNextStep", sender, e);
        }

        /// <summary>
        /// Raises ComboNextStep with RoutedEventArgsEmpty when the caller has no args to pass on.
        /// </summary>
        public static void OnComboNextStep(object sender)
        {
            RaiseEvent(ComboNextStepKey, "ComboNextStep", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers registered here and the raisers above meet only through ComboNextStepKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ComboNextStep
        {
            add { AddHandler<RoutedEventArgs>(ComboNextStepKey, value); }
            remove { RemoveHandler(ComboNextStepKey, value); }
        }

        /// <summary>
        /// Internal preview subscription under ComboNextStepKey.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewComboNextStep
        {
            add { AddPreviewHandler<RoutedEventArgs>(ComboNextStepKey, value); }
            remove { RemovePreviewHandler(ComboNextStepKey, value); }
        }

        #endregion



        #region ComboProductSelected

        /// <summary>
        /// Wraps the selected product, an IProductWithAdditionalCost, in a new ModelEventArgs
        /// before raising. This is the overload to use when subscribers need the product itself.
        /// </summary>
        public static void OnComboProductSelected(object sender, IProductWithAdditionalCost e)
        {
            RaiseEvent(ComboProductSelectedKey, "ComboProductSelected", sender, new ModelEventArgs<IProductWithAdditionalCost>(e));
        }

        /// <summary>
        /// Routed-handler-shaped overload. It passes the UI args to RaiseRoutedEvent with
        /// IProductWithAdditionalCost as the type argument, the same model type the event declares.
        /// </summary>
        public static void OnComboProductSelected(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IProductWithAdditionalCost>(ComboProductSelectedKey, "ComboProductSelected", sender, e);
        }

        /// <summary>
        /// Raises with RoutedEventArgsEmpty, so no product object is passed along.
        /// </summary>
        public static void OnComboProductSelected(object sender)
        {
            RaiseEvent(ComboProductSelectedKey, "ComboProductSelected", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Subscribers receive ModelEventArgs&lt;IProductWithAdditionalCost&gt;, matching the
        /// wrapper built by the model overload.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IProductWithAdditionalCost>> ComboProductSelected
        {
            add { AddHandler<ModelEventArgs<IProductWithAdditionalCost>>(ComboProductSelectedKey, value); }
            remove { RemoveHandler(ComboProductSelectedKey, value); }
        }

        /// <summary>
        /// Internal preview side of ComboProductSelected, sharing its key.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IProductWithAdditionalCost>> PreviewComboProductSelected
        {
            add { AddPreviewHandler<ModelEventArgs<IProductWithAdditionalCost>>(ComboProductSelectedKey, value); }
            remove { RemovePreviewHandler(ComboProductSelectedKey, value); }
        }

        #endregion



        #region ComboProductMouseHold

        /// <summary>
        /// Same product wrapping as ComboProductSelected, but raised under
        /// ComboProductMouseHoldKey. A hold on a product does not reach selection handlers.
        /// </summary>
        public static void OnComboProductMouseHold(object sender, IProductWithAdditionalCost e)
        {
            RaiseEvent(ComboProductMouseHoldKey, "ComboProductMouseHold", sender, new ModelEventArgs<IProductWithAdditionalCost>(e));
        }

        /// <summary>
        /// Forwards routed args through RaiseRoutedEvent, typed for IProductWithAdditionalCost.
        /// </summary>
        public static void OnComboProductMouseHold(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IProductWithAdditionalCost>(ComboProductMouseHoldKey, "ComboProductMouseHold", sender, e);
        }

        /// <summary>
        /// Sender-only raise with RoutedEventArgsEmpty.
        /// </summary>
        public static void OnComboProductMouseHold(object sender)
        {
            RaiseEvent(ComboProductMouseHoldKey, "ComboProductMouseHold", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Stored under ComboProductMouseHoldKey, which is kept distinct from the selection and
        /// touch-hold keys.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IProductWithAdditionalCost>> ComboProductMouseHold
        {
            add { AddHandler<ModelEventArgs<IProductWithAdditionalCost>>(ComboProductMouseHoldKey, value); }
            remove { RemoveHandler(ComboProductMouseHoldKey, value); }
        }

        /// <summary>
        /// Internal preview subscription for the product mouse hold.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IProductWithAdditionalCost>> PreviewComboProductMouseHold
        {
            add { AddPreviewHandler<ModelEventArgs<IProductWithAdditionalCost>>(ComboProductMouseHoldKey, value); }
            remove { RemovePreviewHandler(ComboProductMouseHoldKey, value); }
        }

        #endregion



        #region ComboProductTouchHold

        /// <summary>
        /// Touch counterpart of the product mouse hold. It wraps the product in ModelEventArgs and
        /// raises under its own ComboProductTouchHoldKey.
        /// </summary>
        public static void OnComboProductTouchHold(object sender, IProductWithAdditionalCost e)
        {
            RaiseEvent(ComboProductTouchHoldKey, "ComboProductTouchHold", sender, new ModelEventArgs<IProductWithAdditionalCost>(e));
        }

        /// <summary>
        /// Passes routed UI args to RaiseRoutedEvent with IProductWithAdditionalCost as the
        /// expected model type.
        /// </summary>
        public static void OnComboProductTouchHold(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IProductWithAdditionalCost>(ComboProductTouchHoldKey, "ComboProductTouchHold", sender, e);
        }

        /// <summary>
        /// Raises with RoutedEventArgsEmpty when no product is at hand.
        /// </summary>
        public static void OnComboProductTouchHold(object sender)
        {
            RaiseEvent(ComboProductTouchHoldKey, "ComboProductTouchHold", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Subscribers here get only touch holds. Mouse holds go to ComboProductMouseHold.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IProductWithAdditionalCost>> ComboProductTouchHold
        {
            add { AddHandler<ModelEventArgs<IProductWithAdditionalCost>>(ComboProductTouchHoldKey, value); }
            remove { RemoveHandler(ComboProductTouchHoldKey, value); }
        }

        /// <summary>
        /// Internal preview subscription under ComboProductTouchHoldKey.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IProductWithAdditionalCost>> PreviewComboProductTouchHold
        {
            add { AddPreviewHandler<ModelEventArgs<IProductWithAdditionalCost>>(ComboProductTouchHoldKey, value); }
            remove { RemovePreviewHandler(ComboProductTouchHoldKey, value); }
        }

        #endregion



        #region ComboProductSizeSelected


        /// <summary>
        /// The payload here is a size model, IProductSizeModel, not a product. Handlers of this
        /// event therefore get ModelEventArgs&lt;IProductSizeModel&gt; and need a different handler
        /// signature than the product events above.
        /// </summary>
        public static void OnComboProductSizeSelected(object sender, IProductSizeModel e)
        {
            RaiseEvent(ComboProductSizeSelectedKey, "ComboProductSizeSelected", sender, new ModelEventArgs<IProductSizeModel>(e));
        }

        /// <summary>
        /// Routed overload typed for IProductSizeModel, matching the declaration of
        /// ComboProductSizeSelected.
        /// </summary>
        public static void OnComboProductSizeSelected(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IProductSizeModel>(ComboProductSizeSelectedKey, "ComboProductSizeSelected", sender, e);
        }

        /// <summary>
        /// Sender-only raise carrying RoutedEventArgsEmpty rather than a size model.
        /// </summary>
        public static void OnComboProductSizeSelected(object sender)
        {
            RaiseEvent(ComboProductSizeSelectedKey, "ComboProductSizeSelected", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Keyed by ComboProductSizeSelectedKey. Add and remove must keep the same key as the
        /// raisers.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IProductSizeModel>> ComboProductSizeSelected
        {
            add { AddHandler<ModelEventArgs<IProductSizeModel>>(ComboProductSizeSelectedKey, value); }
            remove { RemoveHandler(ComboProductSizeSelectedKey, value); }
        }

        /// <summary>
        /// Internal preview registration for size selection.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IProductSizeModel>> PreviewComboProductSizeSelected
        {
            add { AddPreviewHandler<ModelEventArgs<IProductSizeModel>>(ComboProductSizeSelectedKey, value); }
            remove { RemovePreviewHandler(ComboProductSizeSelectedKey, value); }
        }

        #endregion



        #region ComboProductChange

        /// <summary>
        /// Unlike the product selection events, ComboProductChange carries no model. The
        /// RoutedEventArgs are passed unchanged to RaiseEvent.
        /// </summary>
        public static void OnComboProductChange(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ComboProductChangeKey, "ComboProductChange", sender, e);
        }

        /// <summary>
        /// Raises ComboProductChange with RoutedEventArgsEmpty.
        /// </summary>
        public static void OnComboProductChange(object sender)
        {
            RaiseEvent(ComboProductChangeKey, "ComboProductChange", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Plain RoutedEventArgs handlers, matching both raisers.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ComboProductChange
        {
            add { AddHandler<RoutedEventArgs>(ComboProductChangeKey, value); }
            remove { RemoveHandler(ComboProductChangeKey, value); }
        }

        /// <summary>
        /// Internal preview subscription under ComboProductChangeKey.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewComboProductChange
        {
            add { AddPreviewHandler<RoutedEventArgs>(ComboProductChangeKey, value); }
            remove { RemovePreviewHandler(ComboProductChangeKey, value); }
        }

        #endregion



        #region ComboProductChangeMouseHold

        /// <summary>
        /// Model-less hold event: the given args are handed directly to RaiseEvent under
        /// ComboProductChangeMouseHoldKey.
        /// </summary>
        public static void OnComboProductChangeMouseHold(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ComboProductChangeMouseHoldKey, "ComboProductChangeMouseHold", sender, e);
        }

        /// <summary>
        /// Sender-only raise with RoutedEventArgsEmpty.
        /// </summary>
        public static void OnComboProductChangeMouseHold(object sender)
        {
            RaiseEvent(ComboProductChangeMouseHoldKey, "ComboProductChangeMouseHold", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers take plain RoutedEventArgs and are stored under ComboProductChangeMouseHoldKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ComboProductChangeMouseHold
        {
            add { AddHandler<RoutedEventArgs>(ComboProductChangeMouseHoldKey, value); }
            remove { RemoveHandler(ComboProductChangeMouseHoldKey, value); }
        }

        /// <summary>
        /// Internal preview registration for the change mouse hold.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewComboProductChangeMouseHold
        {
            add { AddPreviewHandler<RoutedEventArgs>(ComboProductChangeMouseHoldKey, value); }
            remove { RemovePreviewHandler(ComboProductChangeMouseHoldKey, value); }
        }

        #endregion



        #region ComboProductChangeTouchHold

        /// <summary>
        /// Touch counterpart of ComboProductChangeMouseHold with its own key. Its args pass
        /// straight to RaiseEvent.
        /// </summary>
        public static void OnComboProductChangeTouchHold(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ComboProductChangeTouchHoldKey, "ComboProductChangeTouchHold", sender, e);
        }

        /// <summary>
        /// Raises with RoutedEventArgsEmpty.
        /// </summary>
        public static void OnComboProductChangeTouchHold(object sender)
        {
            RaiseEvent(ComboProductChangeTouchHoldKey, "ComboProductChangeTouchHold", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Only touch holds arrive here. Mouse holds use ComboProductChangeMouseHold.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ComboProductChangeTouchHold
        {
            add { AddHandler<RoutedEventArgs>(ComboProductChangeTouchHoldKey, value); }
            remove { RemoveHandler(ComboProductChangeTouchHoldKey, value); }
        }

        /// <summary>
        /// Internal preview subscription under ComboProductChangeTouchHoldKey.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewComboProductChangeTouchHold
        {
            add { AddPreviewHandler<RoutedEventArgs>(ComboProductChangeTouchHoldKey, value); }
            remove { RemovePreviewHandler(ComboProductChangeTouchHoldKey, value); }
        }

        #endregion



        #region ComboItemModifierClick

        /// <summary>
        /// Wraps the clicked IComboItemModifierModel in ModelEventArgs before raising. Note that
        /// the combo modifier events use a different model interface than the compound-item events
        /// at the top.
        /// </summary>
        public static void OnComboItemModifierClick(object sender, IComboItemModifierModel e)
        {
            RaiseEvent(ComboItemModifierClickKey, "ComboItemModifierClick", sender, new ModelEventArgs<IComboItemModifierModel>(e));
        }

        /// <summary>
        /// Routed-handler-shaped overload that forwards UI args to RaiseRoutedEvent, typed for
        /// IComboItemModifierModel.
        /// </summary>
        public static void OnComboItemModifierClick(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IComboItemModifierModel>(ComboItemModifierClickKey, "ComboItemModifierClick", sender, e);
        }

        /// <summary>
        /// Raises the click with RoutedEventArgsEmpty and no modifier model.
        /// </summary>
        public static void OnComboItemModifierClick(object sender)
        {
            RaiseEvent(ComboItemModifierClickKey, "ComboItemModifierClick", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Subscribers get ModelEventArgs&lt;IComboItemModifierModel&gt;.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IComboItemModifierModel>> ComboItemModifierClick
        {
            add { AddHandler<ModelEventArgs<IComboItemModifierModel>>(ComboItemModifierClickKey, value); }
            remove { RemoveHandler(ComboItemModifierClickKey, value); }
        }

        /// <summary>
        /// Internal preview subscription for modifier clicks.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IComboItemModifierModel>> PreviewComboItemModifierClick
        {
            add { AddPreviewHandler<ModelEventArgs<IComboItemModifierModel>>(ComboItemModifierClickKey, value); }
            remove { RemovePreviewHandler(ComboItemModifierClickKey, value); }
        }

        #endregion



        #region ComboItemModifierMouseHold

        /// <summary>
        /// Same modifier wrapping as the click event, but under ComboItemModifierMouseHoldKey, so
        /// clicks and holds reach separate handlers.
        /// </summary>
        public static void OnComboItemModifierMouseHold(object sender, IComboItemModifierModel e)
        {
            RaiseEvent(ComboItemModifierMouseHoldKey, "ComboItemModifierMouseHold", sender, new ModelEventArgs<IComboItemModifierModel>(e));
        }

        /// <summary>
        /// Forwards routed args through RaiseRoutedEvent with IComboItemModifierModel as the model
        /// type.
        /// </summary>
        public static void OnComboItemModifierMouseHold(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IComboItemModifierModel>(ComboItemModifierMouseHoldKey, "ComboItemModifierMouseHold", sender, e);
        }

        /// <summary>
        /// Sender-only raise with RoutedEventArgsEmpty.
        /// </summary>
        public static void OnComboItemModifierMouseHold(object sender)
        {
            RaiseEvent(ComboItemModifierMouseHoldKey, "ComboItemModifierMouseHold", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Stored under ComboItemModifierMouseHoldKey.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IComboItemModifierModel>> ComboItemModifierMouseHold
        {
            add { AddHandler<ModelEventArgs<IComboItemModifierModel>>(ComboItemModifierMouseHoldKey, value); }
            remove { RemoveHandler(ComboItemModifierMouseHoldKey, value); }
        }

        /// <summary>
        /// Internal preview registration for the modifier mouse hold.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IComboItemModifierModel>> PreviewComboItemModifierMouseHold
        {
            add { AddPreviewHandler<ModelEventArgs<IComboItemModifierModel>>(ComboItemModifierMouseHoldKey, value); }
            remove { RemovePreviewHandler(ComboItemModifierMouseHoldKey, value); }
        }

        #endregion



        #region ComboItemModifierTouchHold

        /// <summary>
        /// Touch-hold variant for combo modifiers, raised under its own key with the modifier
        /// wrapped in ModelEventArgs.
        /// </summary>
        public static void OnComboItemModifierTouchHold(object sender, IComboItemModifierModel e)
        {
            RaiseEvent(ComboItemModifierTouchHoldKey, "ComboItemModifierTouchHold", sender, new ModelEventArgs<IComboItemModifierModel>(e));
        }

        /// <summary>
        /// Routed overload typed for IComboItemModifierModel.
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
        /// Receives only touch holds on combo modifiers.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IComboItemModifierModel>> ComboItemModifierTouchHold
        {
            add { AddHandler<ModelEventArgs<IComboItemModifierModel>>(ComboItemModifierTouchHoldKey, value); }
            remove { RemoveHandler(ComboItemModifierTouchHoldKey, value); }
        }

        /// <summary>
        /// Internal preview subscription under ComboItemModifierTouchHoldKey.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IComboItemModifierModel>> PreviewComboItemModifierTouchHold
        {
            add { AddPreviewHandler<ModelEventArgs<IComboItemModifierModel>>(ComboItemModifierTouchHoldKey, value); }
            remove { RemovePreviewHandler(ComboItemModifierTouchHoldKey, value); }
        }

        #endregion



        #region ComboItemModifierRemoveOne

        /// <summary>
        /// Wraps the modifier to be reduced in ModelEventArgs, so handlers can tell which modifier
        /// the request refers to. The model overload is the only raiser that supplies it.
        /// </summary>
        public static void OnComboItemModifierRemoveOne(object sender, IComboItemModifierModel e)
        {
            RaiseEvent(ComboItemModifierRemoveOneKey, "ComboItemModifierRemoveOne", sender, new ModelEventArgs<IComboItemModifierModel>(e));
        }

        /// <summary>
        /// Forwards routed UI args through RaiseRoutedEvent, typed for IComboItemModifierModel.
        /// </summary>
        public static void OnComboItemModifierRemoveOne(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IComboItemModifierModel>(ComboItemModifierRemoveOneKey, "ComboItemModifierRemoveOne", sender, e);
        }

        /// <summary>
        /// Raises with RoutedEventArgsEmpty, so handlers receive no modifier model from this call.
        /// </summary>
        public static void OnComboItemModifierRemoveOne(object sender)
        {
            RaiseEvent(ComboItemModifierRemoveOneKey, "ComboItemModifierRemoveOne", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Subscribers get ModelEventArgs&lt;IComboItemModifierModel&gt;, stored under
        /// ComboItemModifierRemoveOneKey.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IComboItemModifierModel>> ComboItemModifierRemoveOne
        {
            add { AddHandler<ModelEventArgs<IComboItemModifierModel>>(ComboItemModifierRemoveOneKey, value); }
            remove { RemoveHandler(ComboItemModifierRemoveOneKey, value); }
        }

        /// <summary>
        /// Internal preview registration for the remove-one request.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IComboItemModifierModel>> PreviewComboItemModifierRemoveOne
        {
            add { AddPreviewHandler<ModelEventArgs<IComboItemModifierModel>>(ComboItemModifierRemoveOneKey, value); }
            remove { RemovePreviewHandler(ComboItemModifierRemoveOneKey, value); }
        }

        #endregion



        #region EditComboItem

        /// <summary>
        /// EditComboItem carries no model. The given RoutedEventArgs reach RaiseEvent unchanged.
        /// </summary>
        public static void OnEditComboItem(object sender, RoutedEventArgs e)
        {
            RaiseEvent(EditComboItemKey, "EditComboItem", sender, e);
        }

        /// <summary>
        /// Raises EditComboItem with RoutedEventArgsEmpty.
        /// </summary>
        public static void OnEditComboItem(object sender)
        {
            RaiseEvent(EditComboItemKey, "EditComboItem", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Plain RoutedEventArgs handlers keyed by EditComboItemKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> EditComboItem
        {
            add { AddHandler<RoutedEventArgs>(EditComboItemKey, value); }
            remove { RemoveHandler(EditComboItemKey, value); }
        }

        /// <summary>
        /// Internal preview subscription for EditComboItem.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewEditComboItem
        {
            add { AddPreviewHandler<RoutedEventArgs>(EditComboItemKey, value); }
            remove { RemovePreviewHandler(EditComboItemKey, value); }
        }

        #endregion



        #region MessagesClose

        /// <summary>
        /// Passes the given args straight to RaiseEvent under MessagesCloseKey. Its signature also
        /// fits RoutedEventHandler for direct hookup to a UI event.
        /// </summary>
        public static void OnMessagesClose(object sender, RoutedEventArgs e)
        {
            RaiseEvent(MessagesCloseKey, "MessagesClose", sender, e);
        }

        /// <summary>
        /// Raises MessagesClose with RoutedEventArgsEmpty.
        /// </summary>
        public static void OnMessagesClose(object sender)
        {
            RaiseEvent(MessagesCloseKey, "MessagesClose", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Handlers take plain RoutedEventArgs and share MessagesCloseKey with the raisers.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> MessagesClose
        {
            add { AddHandler<RoutedEventArgs>(MessagesCloseKey, value); }
            remove { RemoveHandler(MessagesCloseKey, value); }
        }

        /// <summary>
        /// Internal preview registration for MessagesClose.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewMessagesClose
        {
            add { AddPreviewHandler<RoutedEventArgs>(MessagesCloseKey, value); }
            remove { RemovePreviewHandler(MessagesCloseKey, value); }
        }

        #endregion



        #region ReportsBack

        /// <summary>
        /// Raises ReportsBack with the caller's RoutedEventArgs, without wrapping.
        /// </summary>
        public static void OnReportsBack(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ReportsBackKey, "ReportsBack", sender, e);
        }

        /// <summary>
        /// Sender-only form using RoutedEventArgsEmpty.
        /// </summary>
        public static void OnReportsBack(object sender)
        {
            RaiseEvent(ReportsBackKey, "ReportsBack", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// Stored under ReportsBackKey.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ReportsBack
        {
            add { AddHandler<RoutedEventArgs>(ReportsBackKey, value); }
            remove { RemoveHandler(ReportsBackKey, value); }
        }

        /// <summary>
        /// Internal preview subscription for ReportsBack.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewReportsBack
        {
            add { AddPreviewHandler<RoutedEventArgs>(ReportsBackKey, value); }
            remove { RemovePreviewHandler(ReportsBackKey, value); }
        }

        #endregion



        #region ReportsInitParameters

        /// <summary>
        /// Passes the given args directly to RaiseEvent under ReportsInitParametersKey.
        /// </summary>
        public static void OnReportsInitParameters(object sender, RoutedEventArgs e)
        {
            RaiseEvent(ReportsInitParametersKey, "ReportsInitParameters", sender, e);
        }

        /// <summary>
        /// Raises ReportsInitParameters with RoutedEventArgsEmpty.
        /// </summary>
        public static void OnReportsInitParameters(object sender)
        {
            RaiseEvent(ReportsInitParametersKey, "ReportsInitParameters", sender, RoutedEventArgsEmpty);
        }

        /// <summary>
        /// This is the one region here without an internal preview event, so
        /// ReportsInitParametersKey is registered only through AddHandler and RemoveHandler, and
        /// assembly code has no preview accessor for it.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ReportsInitParameters
        {
            add { AddHandler<RoutedEventArgs>(ReportsInitParametersKey, value); }
            remove { RemoveHandler(ReportsInitParametersKey, value); }
        }

        #endregion

    }
}
