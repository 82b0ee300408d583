/*
 * Publishes application-wide notifications as static events on the shared Events class, such as
 * payment-mode choices, loading cancel, cash-server start, reader-device editing and cash-drawer
 * actions. Each notification is identified by a key field, and the raising methods and the
 * add/remove accessors all use that key. A sender calls an On… overload, which forwards the key,
 * the event name as a string, the sender and an argument object to RaiseEvent or RaiseRoutedEvent.
 * Subscribers attach through the public event or its internal Preview twin, which register via
 * AddHandler or AddPreviewHandler under the same key. Events that carry a model wrap it in
 * ModelEventArgs<T>, and the sender-only overloads pass RoutedEventArgsEmpty instead of
 * caller-built args.
 */
using System;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
namespace IxteMex.Common.Ui.MvcFramework
{
	/// <summary>
	/// Routed events additional to XAML.
	/// </summary>
    public static partial class Events
    {
		/// <summary>
		/// Sender-only raiser: it has no arguments of its own, so it passes RoutedEventArgsEmpty.
		/// The string name matches the event, as it does in every raiser here, so keep the two in
		/// step when renaming or copying a block.
		/// </summary>
		public static void OnEditCustomerReferrerDelete (object sender)
		{
			RaiseEvent<RoutedEventArgs> (
				EditCustomerReferrerDeleteKey, "EditCustomerReferrerDelete",
				sender,
                RoutedEventArgsEmpty);
		}
		/// <summary>
		/// Custom accessors send subscription to AddHandler and RemoveHandler under
		/// EditCustomerReferrerDeleteKey instead of a compiler-generated backing field. That key
		/// must be the one the raiser uses, or raising and subscribing would refer to different
		/// entries.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> EditCustomerReferrerDelete
		{
			add 
			{
				AddHandler<RoutedEventArgs> (EditCustomerReferrerDeleteKey, (EventHandler<RoutedEventArgs>) value);
			}
			remove 
			{
				RemoveHandler (EditCustomerReferrerDeleteKey, (EventHandler<RoutedEventArgs>)value);
			}
		}
        /// <summary>
        /// Internal preview subscription for the same notification, visible only inside this
        /// assembly. It registers under the same key as the public event but goes through
        /// AddPreviewHandler, so its handlers are kept apart from the public ones.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewEditCustomerReferrerDelete
        {
			add
			{
				AddPreviewHandler<RoutedEventArgs>(EditCustomerReferrerDeleteKey, value);
			}
			remove
			{
				RemovePreviewHandler(EditCustomerReferrerDeleteKey, value);
			}
        }

		/// <summary>
		/// Its signature is (object, RoutedEventArgs), the shape of a WPF RoutedEventHandler, so it
		/// can be wired directly as a XAML handler such as a button Click. The caller's args are
		/// forwarded unchanged.
		/// </summary>
		public static void OnMultiCashRegistersPaymentModeSelection_ShouldSplit (object sender, RoutedEventArgs e)
		{
			RaiseEvent<RoutedEventArgs> (
				MultiCashRegistersPaymentModeSelection_ShouldSplitKey, "MultiCashRegistersPaymentModeSelection_ShouldSplit",
				sender,
				e);
		}
		/// <summary>
		/// For raising from code rather than from a routed event: the sender is forwarded and
		/// RoutedEventArgsEmpty stands in for the args.
		/// </summary>
		public static void OnMultiCashRegistersPaymentModeSelection_ShouldSplit (object sender)
		{
			RaiseEvent<RoutedEventArgs> (
				MultiCashRegistersPaymentModeSelection_ShouldSplitKey, "MultiCashRegistersPaymentModeSelection_ShouldSplit",
				sender,
                RoutedEventArgsEmpty);
		}
		/// <summary>
		/// Subscribers use EventHandler&lt;RoutedEventArgs&gt;, which matches the RoutedEventArgs
		/// type argument both raisers above pass to RaiseEvent.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> MultiCashRegistersPaymentModeSelection_ShouldSplit
		{
			add 
			{
				AddHandler<RoutedEventArgs> (MultiCashRegistersPaymentModeSelection_ShouldSplitKey, (EventHandler<RoutedEventArgs>) value);
			}
			remove 
			{
				RemoveHandler (MultiCashRegistersPaymentModeSelection_ShouldSplitKey, (EventHandler<RoutedEventArgs>)value);
			}
		}
        /// <summary>
        /// Preview registration under the same ShouldSplit key. Only the helper differs,
        /// AddPreviewHandler instead of AddHandler.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewMultiCashRegistersPaymentModeSelection_ShouldSplit
        {
			add
			{
				AddPreviewHandler<RoutedEventArgs>(MultiCashRegistersPaymentModeSelection_ShouldSplitKey, value);
			}
			remove
			{
				RemovePreviewHandler(MultiCashRegistersPaymentModeSelection_ShouldSplitKey, value);
			}
        }

		/// <summary>
		/// XAML-compatible raiser for the DontSplit choice. Its key and name are distinct from
		/// ShouldSplit, so handlers of one choice are not registered under the other's key.
		/// </summary>
		public static void OnMultiCashRegistersPaymentModeSelection_DontSplit (object sender, RoutedEventArgs e)
		{
			RaiseEvent<RoutedEventArgs> (
				MultiCashRegistersPaymentModeSelection_DontSplitKey, "MultiCashRegistersPaymentModeSelection_DontSplit",
				sender,
				e);
		}
		/// <summary>
		/// Code-side raiser for DontSplit, passing RoutedEventArgsEmpty.
		/// </summary>
		public static void OnMultiCashRegistersPaymentModeSelection_DontSplit (object sender)
		{
			RaiseEvent<RoutedEventArgs> (
				MultiCashRegistersPaymentModeSelection_DontSplitKey, "MultiCashRegistersPaymentModeSelection_DontSplit",
				sender,
                RoutedEventArgsEmpty);
		}
		/// <summary>
		/// Public DontSplit subscription, keyed by
		/// MultiCashRegistersPaymentModeSelection_DontSplitKey in both add and remove so that a
		/// handler is removed under the key it was added with.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> MultiCashRegistersPaymentModeSelection_DontSplit
		{
			add 
			{
				AddHandler<RoutedEventArgs> (MultiCashRegistersPaymentModeSelection_DontSplitKey, (EventHandler<RoutedEventArgs>) value);
			}
			remove 
			{
				RemoveHandler (MultiCashRegistersPaymentModeSelection_DontSplitKey, (EventHandler<RoutedEventArgs>)value);
			}
		}
        /// <summary>
        /// Internal preview twin of DontSplit, registered under the same key.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewMultiCashRegistersPaymentModeSelection_DontSplit
        {
			add
			{
				AddPreviewHandler<RoutedEventArgs>(MultiCashRegistersPaymentModeSelection_DontSplitKey, value);
			}
			remove
			{
				RemovePreviewHandler(MultiCashRegistersPaymentModeSelection_DontSplitKey, value);
			}
        }

		/// <summary>
		/// Raiser for the Cancel outcome of the same payment-mode selection. It forwards the
		/// caller's RoutedEventArgs as given.
		/// </summary>
		public static void OnMultiCashRegistersPaymentModeSelection_Cancel (object sender, RoutedEventArgs e)
		{
			RaiseEvent<RoutedEventArgs> (
				MultiCashRegistersPaymentModeSelection_CancelKey, "MultiCashRegistersPaymentModeSelection_Cancel",
				sender,
				e);
		}
		/// <summary>
		/// Sender-only Cancel raiser with the empty args.
		/// </summary>
		public static void OnMultiCashRegistersPaymentModeSelection_Cancel (object sender)
		{
			RaiseEvent<RoutedEventArgs> (
				MultiCashRegistersPaymentModeSelection_CancelKey, "MultiCashRegistersPaymentModeSelection_Cancel",
				sender,
                RoutedEventArgsEmpty);
		}
		/// <summary>
		/// Public Cancel subscription. As with the other selection outcomes, add and remove both go
		/// through the Cancel key.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> MultiCashRegistersPaymentModeSelection_Cancel
		{
			add 
			{
				AddHandler<RoutedEventArgs> (MultiCashRegistersPaymentModeSelection_CancelKey, (EventHandler<RoutedEventArgs>) value);
			}
			remove 
			{
				RemoveHandler (MultiCashRegistersPaymentModeSelection_CancelKey, (EventHandler<RoutedEventArgs>)value);
			}
		}
        /// <summary>
        /// Internal preview subscription for Cancel.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewMultiCashRegistersPaymentModeSelection_Cancel
        {
			add
			{
				AddPreviewHandler<RoutedEventArgs>(MultiCashRegistersPaymentModeSelection_CancelKey, value);
			}
			remove
			{
				RemovePreviewHandler(MultiCashRegistersPaymentModeSelection_CancelKey, value);
			}
        }

		/// <summary>
		/// Raiser that can be bound directly to a UI click, since it takes (sender,
		/// RoutedEventArgs).
		/// </summary>
		public static void OnPreliminaryPaymentClick (object sender, RoutedEventArgs e)
		{
			RaiseEvent<RoutedEventArgs> (
				PreliminaryPaymentClickKey, "PreliminaryPaymentClick",
				sender,
				e);
		}
		/// <summary>
		/// Sender-only PreliminaryPaymentClick raiser for calls from code.
		/// </summary>
		public static void OnPreliminaryPaymentClick (object sender)
		{
			RaiseEvent<RoutedEventArgs> (
				PreliminaryPaymentClickKey, "PreliminaryPaymentClick",
				sender,
                RoutedEventArgsEmpty);
		}
		/// <summary>
		/// Public PreliminaryPaymentClick subscription, keyed by PreliminaryPaymentClickKey.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> PreliminaryPaymentClick
		{
			add 
			{
				AddHandler<RoutedEventArgs> (PreliminaryPaymentClickKey, (EventHandler<RoutedEventArgs>) value);
			}
			remove 
			{
				RemoveHandler (PreliminaryPaymentClickKey, (EventHandler<RoutedEventArgs>)value);
			}
		}
        /// <summary>
        /// Internal preview subscription for PreliminaryPaymentClick.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewPreliminaryPaymentClick
        {
			add
			{
				AddPreviewHandler<RoutedEventArgs>(PreliminaryPaymentClickKey, value);
			}
			remove
			{
				RemovePreviewHandler(PreliminaryPaymentClickKey, value);
			}
        }

		/// <summary>
		/// Model-carrying raiser: the register is wrapped in a new
		/// ModelEventArgs&lt;ICashRegister&gt; on each call. The type argument to RaiseEvent is the
		/// model type ICashRegister, not the args type, which differs from the RoutedEventArgs-only
		/// raisers above.
		/// </summary>
		public static void OnShowEmergencyPreliminaryPayment (object sender, ICashRegister e)
		{
			RaiseEvent<ICashRegister> (
				ShowEmergencyPreliminaryPaymentKey, "ShowEmergencyPreliminaryPayment",
				sender,
				new ModelEventArgs<ICashRegister>(e));
		}
		/// <summary>
		/// XAML-compatible raiser for a model-typed event. It passes the caller's RoutedEventArgs
		/// to RaiseRoutedEvent, a different helper from RaiseEvent, and gives ICashRegister as the
		/// type argument even though no register is supplied here.
		/// </summary>
		public static void OnShowEmergencyPreliminaryPayment (object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<ICashRegister> (
				ShowEmergencyPreliminaryPaymentKey, "ShowEmergencyPreliminaryPayment",
				sender, 
				e);
		}
		/// <summary>
		/// Sender-only raiser. It takes the same path as the plain events,
		/// RaiseEvent&lt;RoutedEventArgs&gt; with RoutedEventArgsEmpty, rather than
		/// RaiseRoutedEvent or a ModelEventArgs wrapper.
		/// </summary>
		public static void OnShowEmergencyPreliminaryPayment (object sender)
		{
			RaiseEvent<RoutedEventArgs> (
				ShowEmergencyPreliminaryPaymentKey, "ShowEmergencyPreliminaryPayment",
				sender,
                RoutedEventArgsEmpty);
		}
		/// <summary>
		/// Subscribers are typed EventHandler&lt;ModelEventArgs&lt;ICashRegister&gt;&gt;, so they
		/// get the register through the wrapper built by the model overload. The add accessor's
		/// type argument is the args type ModelEventArgs&lt;ICashRegister&gt;, not the bare model
		/// type.
		/// </summary>
		public static event EventHandler<ModelEventArgs<ICashRegister>> ShowEmergencyPreliminaryPayment
		{
			add 
			{
				AddHandler<ModelEventArgs<ICashRegister>> (ShowEmergencyPreliminaryPaymentKey, (EventHandler<ModelEventArgs<ICashRegister>>) value);
			}
			remove 
			{
				RemoveHandler (ShowEmergencyPreliminaryPaymentKey, (EventHandler<ModelEventArgs<ICashRegister>>)value);
			}
		}
        /// <summary>
        /// Internal preview subscription with the same ModelEventArgs&lt;ICashRegister&gt; handler
        /// type, registered under ShowEmergencyPreliminaryPaymentKey.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<ICashRegister>> PreviewShowEmergencyPreliminaryPayment
        {
			add
			{
				AddPreviewHandler<ModelEventArgs<ICashRegister>>(ShowEmergencyPreliminaryPaymentKey, value);
			}
			remove
			{
				RemovePreviewHandler(ShowEmergencyPreliminaryPaymentKey, value);
			}
        }

		/// <summary>
		/// Raiser for cancelling application loading, suitable as a direct XAML handler. The args
		/// are forwarded unchanged.
		/// </summary>
		public static void OnApplicationLoadingCancel (object sender, RoutedEventArgs e)
		{
			RaiseEvent<RoutedEventArgs> (
				ApplicationLoadingCancelKey, "ApplicationLoadingCancel",
				sender,
				e);
		}
		/// <summary>
		/// Sender-only ApplicationLoadingCancel raiser using RoutedEventArgsEmpty.
		/// </summary>
		public static void OnApplicationLoadingCancel (object sender)
		{
			RaiseEvent<RoutedEventArgs> (
				ApplicationLoadingCancelKey, "ApplicationLoadingCancel",
				sender,
                RoutedEventArgsEmpty);
		}
		/// <summary>
		/// Public ApplicationLoadingCancel subscription routed through the key-based handler
		/// helpers.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> ApplicationLoadingCancel
		{
			add 
			{
				AddHandler<RoutedEventArgs> (ApplicationLoadingCancelKey, (EventHandler<RoutedEventArgs>) value);
			}
			remove 
			{
				RemoveHandler (ApplicationLoadingCancelKey, (EventHandler<RoutedEventArgs>)value);
			}
		}
        /// <summary>
        /// Internal preview twin of ApplicationLoadingCancel.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewApplicationLoadingCancel
        {
			add
			{
				AddPreviewHandler<RoutedEventArgs>(ApplicationLoadingCancelKey, value);
			}
			remove
			{
				RemovePreviewHandler(ApplicationLoadingCancelKey, value);
			}
        }

		/// <summary>
		/// Raiser for the CashServerStarted notification. The caller's routed args are passed
		/// through as given.
		/// </summary>
		public static void OnCashServerStarted (object sender, RoutedEventArgs e)
		{
			RaiseEvent<RoutedEventArgs> (
				CashServerStartedKey, "CashServerStarted",
				sender,
				e);
		}
		/// <summary>
		/// Sender-only CashServerStarted raiser, for code that has no routed args at hand.
		/// </summary>
		public static void OnCashServerStarted (object sender)
		{
			RaiseEvent<RoutedEventArgs> (
				CashServerStartedKey, "CashServerStarted",
				sender,
                RoutedEventArgsEmpty);
		}
		/// <summary>
		/// Public CashServerStarted subscription. Handlers receive plain RoutedEventArgs, so no
		/// model travels with this notification.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> CashServerStarted
		{
			add 
			{
				AddHandler<RoutedEventArgs> (CashServerStartedKey, (EventHandler<RoutedEventArgs>) value);
			}
			remove 
			{
				RemoveHandler (CashServerStartedKey, (EventHandler<RoutedEventArgs>)value);
			}
		}
        /// <summary>
        /// Internal preview subscription for CashServerStarted under the same key.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewCashServerStarted
        {
			add
			{
				AddPreviewHandler<RoutedEventArgs>(CashServerStartedKey, value);
			}
			remove
			{
				RemovePreviewHandler(CashServerStartedKey, value);
			}
        }

        /// <summary>
        /// Raiser for adding a reader device automatically, paired with the manual variant below
        /// through a separate key and name.
        /// </summary>
        public static void OnReaderDeviceAddAutomatically(object sender, RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(
                ReaderDeviceAddAutomaticallyKey, "ReaderDeviceAddAutomatically",
                sender,
                e);
        }
        /// <summary>
        /// Sender-only raiser for the automatic add, using RoutedEventArgsEmpty.
        /// </summary>
        public static void OnReaderDeviceAddAutomatically(object sender)
        {
            RaiseEvent<RoutedEventArgs>(
                ReaderDeviceAddAutomaticallyKey, "ReaderDeviceAddAutomatically",
                sender,
                RoutedEventArgsEmpty);
        }
        /// <summary>
        /// Public subscription for the automatic add, keyed by ReaderDeviceAddAutomaticallyKey in
        /// both accessors.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ReaderDeviceAddAutomatically
        {
            add
            {
                AddHandler<RoutedEventArgs>(ReaderDeviceAddAutomaticallyKey, (EventHandler<RoutedEventArgs>)value);
            }
            remove
            {
                RemoveHandler(ReaderDeviceAddAutomaticallyKey, (EventHandler<RoutedEventArgs>)value);
            }
        }
        /// <summary>
        /// Internal preview twin of the automatic add.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewReaderDeviceAddAutomatically
        {
            add
            {
                AddPreviewHandler<RoutedEventArgs>(ReaderDeviceAddAutomaticallyKey, value);
            }
            remove
            {
                RemovePreviewHandler(ReaderDeviceAddAutomaticallyKey, value);
            }
        }

        /// <summary>
        /// Raiser for adding a reader device manually. It has the same shape as the automatic
        /// variant but its own key, so subscribers can tell the two apart.
        /// </summary>
        public static void OnReaderDeviceAddManually(object sender, RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(
                ReaderDeviceAddManuallyKey, "ReaderDeviceAddManually",
                sender,
                e);
        }
        /// <summary>
        /// Sender-only raiser for the manual add.
        /// </summary>
        public static void OnReaderDeviceAddManually(object sender)
        {
            RaiseEvent<RoutedEventArgs>(
                ReaderDeviceAddManuallyKey, "ReaderDeviceAddManually",
                sender,
                RoutedEventArgsEmpty);
        }
        /// <summary>
        /// Public subscription for the manual add.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ReaderDeviceAddManually
        {
            add
            {
                AddHandler<RoutedEventArgs>(ReaderDeviceAddManuallyKey, (EventHandler<RoutedEventArgs>)value);
            }
            remove
            {
                RemoveHandler(ReaderDeviceAddManuallyKey, (EventHandler<RoutedEventArgs>)value);
            }
        }
        /// <summary>
        /// Internal preview twin of the manual add.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewReaderDeviceAddManually
        {
            add
            {
                AddPreviewHandler<RoutedEventArgs>(ReaderDeviceAddManuallyKey, value);
            }
            remove
            {
                RemovePreviewHandler(ReaderDeviceAddManuallyKey, value);
            }
        }

        /// <summary>
        /// Wraps the reader-device info model in a new
        /// ModelEventArgs&lt;IReaderDeviceInfoModel&gt;, so edit subscribers receive the device
        /// being edited. The RaiseEvent type argument is the model interface.
        /// </summary>
        public static void OnReaderDeviceEdit(object sender, IReaderDeviceInfoModel e)
        {
            RaiseEvent<IReaderDeviceInfoModel>(
                ReaderDeviceEditKey, "ReaderDeviceEdit",
                sender,
                new ModelEventArgs<IReaderDeviceInfoModel>(e));
        }
        /// <summary>
        /// XAML-compatible edit raiser. It goes through RaiseRoutedEvent with the model type while
        /// forwarding only the caller's routed args.
        /// </summary>
        public static void OnReaderDeviceEdit(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IReaderDeviceInfoModel>(
                ReaderDeviceEditKey, "ReaderDeviceEdit",
                sender,
                e);
        }
        /// <summary>
        /// Sender-only edit raiser. It uses the plain RaiseEvent&lt;RoutedEventArgs&gt; path with
        /// empty args, not the ModelEventArgs wrapper.
        /// </summary>
        public static void OnReaderDeviceEdit(object sender)
        {
            RaiseEvent<RoutedEventArgs>(
                ReaderDeviceEditKey, "ReaderDeviceEdit",
                sender,
                RoutedEventArgsEmpty);
        }
        /// <summary>
        /// Edit subscribers are typed on ModelEventArgs&lt;IReaderDeviceInfoModel&gt;. This is the
        /// info model, whereas the save and remove events further down use IReaderDeviceEditModel.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IReaderDeviceInfoModel>> ReaderDeviceEdit
        {
            add
            {
                AddHandler<ModelEventArgs<IReaderDeviceInfoModel>>(ReaderDeviceEditKey, (EventHandler<ModelEventArgs<IReaderDeviceInfoModel>>)value);
            }
            remove
            {
                RemoveHandler(ReaderDeviceEditKey, (EventHandler<ModelEventArgs<IReaderDeviceInfoModel>>)value);
            }
        }
        /// <summary>
        /// Internal preview subscription for ReaderDeviceEdit with the same model-typed handler.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IReaderDeviceInfoModel>> PreviewReaderDeviceEdit
        {
            add
            {
                AddPreviewHandler<ModelEventArgs<IReaderDeviceInfoModel>>(ReaderDeviceEditKey, value);
            }
            remove
            {
                RemovePreviewHandler(ReaderDeviceEditKey, value);
            }
        }

        /// <summary>
        /// Raiser for the save button of the reader-device form, carrying only routed args. The
        /// model-carrying ReaderDeviceSave event below is a separate key.
        /// </summary>
        public static void OnReaderDeviceSaveClick(object sender, RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(
                ReaderDeviceSaveClickKey, "ReaderDeviceSaveClick",
                sender,
                e);
        }
        /// <summary>
        /// Sender-only raiser for the save click.
        /// </summary>
        public static void OnReaderDeviceSaveClick(object sender)
        {
            RaiseEvent<RoutedEventArgs>(
                ReaderDeviceSaveClickKey, "ReaderDeviceSaveClick",
                sender,
                RoutedEventArgsEmpty);
        }
        /// <summary>
        /// Public subscription for the save click. Handlers get RoutedEventArgs, not the edit
        /// model.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ReaderDeviceSaveClick
        {
            add
            {
                AddHandler<RoutedEventArgs>(ReaderDeviceSaveClickKey, (EventHandler<RoutedEventArgs>)value);
            }
            remove
            {
                RemoveHandler(ReaderDeviceSaveClickKey, (EventHandler<RoutedEventArgs>)value);
            }
        }
        /// <summary>
        /// Internal preview twin of the save click.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewReaderDeviceSaveClick
        {
            add
            {
                AddPreviewHandler<RoutedEventArgs>(ReaderDeviceSaveClickKey, value);
            }
            remove
            {
                RemovePreviewHandler(ReaderDeviceSaveClickKey, value);
            }
        }

        /// <summary>
        /// Raiser for the remove button. Like the save click, it carries no model and is keyed
        /// apart from ReaderDeviceRemove.
        /// </summary>
        public static void OnReaderDeviceRemoveClick(object sender, RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(
                ReaderDeviceRemoveClickKey, "ReaderDeviceRemoveClick",
                sender,
                e);
        }
        /// <summary>
        /// Sender-only raiser for the remove click.
        /// </summary>
        public static void OnReaderDeviceRemoveClick(object sender)
        {
            RaiseEvent<RoutedEventArgs>(
                ReaderDeviceRemoveClickKey, "ReaderDeviceRemoveClick",
                sender,
                RoutedEventArgsEmpty);
        }
        /// <summary>
        /// Public subscription for the remove click.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ReaderDeviceRemoveClick
        {
            add
            {
                AddHandler<RoutedEventArgs>(ReaderDeviceRemoveClickKey, (EventHandler<RoutedEventArgs>)value);
            }
            remove
            {
                RemoveHandler(ReaderDeviceRemoveClickKey, (EventHandler<RoutedEventArgs>)value);
            }
        }
        /// <summary>
        /// Internal preview twin of the remove click.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewReaderDeviceRemoveClick
        {
            add
            {
                AddPreviewHandler<RoutedEventArgs>(ReaderDeviceRemoveClickKey, value);
            }
            remove
            {
                RemovePreviewHandler(ReaderDeviceRemoveClickKey, value);
            }
        }

        /// <summary>
        /// Model-carrying save: the edit model is wrapped in a new
        /// ModelEventArgs&lt;IReaderDeviceEditModel&gt; so subscribers receive the values being
        /// saved.
        /// </summary>
        public static void OnReaderDeviceSave(object sender, IReaderDeviceEditModel e)
        {
            RaiseEvent<IReaderDeviceEditModel>(
                ReaderDeviceSaveKey, "ReaderDeviceSave",
                sender,
                new ModelEventArgs<IReaderDeviceEditModel>(e));
        }
        /// <summary>
        /// Routed-args overload of the save. It goes through RaiseRoutedEvent with
        /// IReaderDeviceEditModel as the type argument.
        /// </summary>
        public static void OnReaderDeviceSave(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IReaderDeviceEditModel>(
                ReaderDeviceSaveKey, "ReaderDeviceSave",
                sender,
                e);
        }
        /// <summary>
        /// Sender-only save raiser on the plain RaiseEvent&lt;RoutedEventArgs&gt; path with
        /// RoutedEventArgsEmpty.
        /// </summary>
        public static void OnReaderDeviceSave(object sender)
        {
            RaiseEvent<RoutedEventArgs>(
                ReaderDeviceSaveKey, "ReaderDeviceSave",
                sender,
                RoutedEventArgsEmpty);
        }
        /// <summary>
        /// Save subscribers are typed
        /// EventHandler&lt;ModelEventArgs&lt;IReaderDeviceEditModel&gt;&gt;, and add and remove use
        /// the same cast and key.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IReaderDeviceEditModel>> ReaderDeviceSave
        {
            add
            {
                AddHandler<ModelEventArgs<IReaderDeviceEditModel>>(ReaderDeviceSaveKey, (EventHandler<ModelEventArgs<IReaderDeviceEditModel>>)value);
            }
            remove
            {
                RemoveHandler(ReaderDeviceSaveKey, (EventHandler<ModelEventArgs<IReaderDeviceEditModel>>)value);
            }
        }
        /// <summary>
        /// Internal preview subscription for the model-carrying save.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IReaderDeviceEditModel>> PreviewReaderDeviceSave
        {
            add
            {
                AddPreviewHandler<ModelEventArgs<IReaderDeviceEditModel>>(ReaderDeviceSaveKey, value);
            }
            remove
            {
                RemovePreviewHandler(ReaderDeviceSaveKey, value);
            }
        }

        /// <summary>
        /// Model-carrying remove: it wraps the same IReaderDeviceEditModel type as save, but under
        /// ReaderDeviceRemoveKey.
        /// </summary>
        public static void OnReaderDeviceRemove(object sender, IReaderDeviceEditModel e)
        {
            RaiseEvent<IReaderDeviceEditModel>(
                ReaderDeviceRemoveKey, "ReaderDeviceRemove",
                sender,
                new ModelEventArgs<IReaderDeviceEditModel>(e));
        }
        /// <summary>
        /// Routed-args overload of the remove, using RaiseRoutedEvent with the edit-model type.
        /// </summary>
        public static void OnReaderDeviceRemove(object sender, RoutedEventArgs e)
        {
            RaiseRoutedEvent<IReaderDeviceEditModel>(
                ReaderDeviceRemoveKey, "ReaderDeviceRemove",
                sender,
                e);
        }
        /// <summary>
        /// Sender-only remove raiser with empty routed args.
        /// </summary>
        public static void OnReaderDeviceRemove(object sender)
        {
            RaiseEvent<RoutedEventArgs>(
                ReaderDeviceRemoveKey, "ReaderDeviceRemove",
                sender,
                RoutedEventArgsEmpty);
        }
        /// <summary>
        /// Public subscription for the model-carrying remove.
        /// </summary>
        public static event EventHandler<ModelEventArgs<IReaderDeviceEditModel>> ReaderDeviceRemove
        {
            add
            {
                AddHandler<ModelEventArgs<IReaderDeviceEditModel>>(ReaderDeviceRemoveKey, (EventHandler<ModelEventArgs<IReaderDeviceEditModel>>)value);
            }
            remove
            {
                RemoveHandler(ReaderDeviceRemoveKey, (EventHandler<ModelEventArgs<IReaderDeviceEditModel>>)value);
            }
        }
        /// <summary>
        /// Internal preview subscription for the model-carrying remove.
        /// </summary>
        internal static event EventHandler<ModelEventArgs<IReaderDeviceEditModel>> PreviewReaderDeviceRemove
        {
            add
            {
                AddPreviewHandler<ModelEventArgs<IReaderDeviceEditModel>>(ReaderDeviceRemoveKey, value);
            }
            remove
            {
                RemovePreviewHandler(ReaderDeviceRemoveKey, value);
            }
        }

        /// <summary>
        /// Raiser for choosing the POS reader type. It is one of five selection events below, each
        /// with its own key.
        /// </summary>
        public static void OnReaderDeviceSelectPosType(object sender, RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(
                ReaderDeviceSelectPosTypeKey, "ReaderDeviceSelectPosType",
                sender,
                e);
        }
        /// <summary>
        /// Sender-only raiser for the POS type selection.
        /// </summary>
        public static void OnReaderDeviceSelectPosType(object sender)
        {
            RaiseEvent<RoutedEventArgs>(
                ReaderDeviceSelectPosTypeKey, "ReaderDeviceSelectPosType",
                sender,
                RoutedEventArgsEmpty);
        }
        /// <summary>
        /// Public subscription for the POS type selection.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ReaderDeviceSelectPosType
        {
            add
            {
                AddHandler<RoutedEventArgs>(ReaderDeviceSelectPosTypeKey, (EventHandler<RoutedEventArgs>)value);
            }
            remove
            {
                RemoveHandler(ReaderDeviceSelectPosTypeKey, (EventHandler<RoutedEventArgs>)value);
            }
        }
        /// <summary>
        /// Internal preview twin of the POS type selection.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewReaderDeviceSelectPosType
        {
            add
            {
                AddPreviewHandler<RoutedEventArgs>(ReaderDeviceSelectPosTypeKey, value);
            }
            remove
            {
                RemovePreviewHandler(ReaderDeviceSelectPosTypeKey, value);
            }
        }

        /// <summary>
        /// Raiser for choosing the keyboard reader type, keyed apart from the POS type.
        /// </summary>
        public static void OnReaderDeviceSelectKeyboardType(object sender, RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(
                ReaderDeviceSelectKeyboardTypeKey, "ReaderDeviceSelectKeyboardType",
                sender,
                e);
        }
        /// <summary>
        /// Sender-only raiser for the keyboard type selection.
        /// </summary>
        public static void OnReaderDeviceSelectKeyboardType(object sender)
        {
            RaiseEvent<RoutedEventArgs>(
                ReaderDeviceSelectKeyboardTypeKey, "ReaderDeviceSelectKeyboardType",
                sender,
                RoutedEventArgsEmpty);
        }
        /// <summary>
        /// Public subscription for the keyboard type selection.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ReaderDeviceSelectKeyboardType
        {
            add
            {
                AddHandler<RoutedEventArgs>(ReaderDeviceSelectKeyboardTypeKey, (EventHandler<RoutedEventArgs>)value);
            }
            remove
            {
                RemoveHandler(ReaderDeviceSelectKeyboardTypeKey, (EventHandler<RoutedEventArgs>)value);
            }
        }
        /// <summary>
        /// Internal preview twin of the keyboard type selection.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewReaderDeviceSelectKeyboardType
        {
            add
            {
                AddPreviewHandler<RoutedEventArgs>(ReaderDeviceSelectKeyboardTypeKey, value);
            }
            remove
            {
                RemovePreviewHandler(ReaderDeviceSelectKeyboardTypeKey, value);
            }
        }

        /// <summary>
        /// Raiser for selecting the POS application device. The caller's routed args are forwarded.
        /// </summary>
        public static void OnReaderDeviceSelectPosApplicationDevice(object sender, RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(
                ReaderDeviceSelectPosApplicationDeviceKey, "ReaderDeviceSelectPosApplicationDevice",
                sender,
                e);
        }
        /// <summary>
        /// Sender-only raiser for the POS application device selection.
        /// </summary>
        public static void OnReaderDeviceSelectPosApplicationDevice(object sender)
        {
            RaiseEvent<RoutedEventArgs>(
                ReaderDeviceSelectPosApplicationDeviceKey, "ReaderDeviceSelectPosApplicationDevice",
                sender,
                RoutedEventArgsEmpty);
        }
        /// <summary>
        /// Public subscription for the POS application device selection.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ReaderDeviceSelectPosApplicationDevice
        {
            add
            {
                AddHandler<RoutedEventArgs>(ReaderDeviceSelectPosApplicationDeviceKey, (EventHandler<RoutedEventArgs>)value);
            }
            remove
            {
                RemoveHandler(ReaderDeviceSelectPosApplicationDeviceKey, (EventHandler<RoutedEventArgs>)value);
            }
        }
        /// <summary>
        /// Internal preview twin of the POS application device selection.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewReaderDeviceSelectPosApplicationDevice
        {
            add
            {
                AddPreviewHandler<RoutedEventArgs>(ReaderDeviceSelectPosApplicationDeviceKey, value);
            }
            remove
            {
                RemovePreviewHandler(ReaderDeviceSelectPosApplicationDeviceKey, value);
            }
        }

        /// <summary>
        /// Raiser for selecting the keyboard application device.
        /// </summary>
        public static void OnReaderDeviceSelectKeyboardApplicationDevice(object sender, RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(
                ReaderDeviceSelectKeyboardApplicationDeviceKey, "ReaderDeviceSelectKeyboardApplicationDevice",
                sender,
                e);
        }
        /// <summary>
        /// Sender-only raiser for the keyboard application device selection.
        /// </summary>
        public static void OnReaderDeviceSelectKeyboardApplicationDevice(object sender)
        {
            RaiseEvent<RoutedEventArgs>(
                ReaderDeviceSelectKeyboardApplicationDeviceKey, "ReaderDeviceSelectKeyboardApplicationDevice",
                sender,
                RoutedEventArgsEmpty);
        }
        /// <summary>
        /// Public subscription for the keyboard application device selection.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ReaderDeviceSelectKeyboardApplicationDevice
        {
            add
            {
                AddHandler<RoutedEventArgs>(ReaderDeviceSelectKeyboardApplicationDeviceKey, (EventHandler<RoutedEventArgs>)value);
            }
            remove
            {
                RemoveHandler(ReaderDeviceSelectKeyboardApplicationDeviceKey, (EventHandler<RoutedEventArgs>)value);
            }
        }
        /// <summary>
        /// Internal preview twin of the keyboard application device selection.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewReaderDeviceSelectKeyboardApplicationDevice
        {
            add
            {
                AddPreviewHandler<RoutedEventArgs>(ReaderDeviceSelectKeyboardApplicationDeviceKey, value);
            }
            remove
            {
                RemovePreviewHandler(ReaderDeviceSelectKeyboardApplicationDeviceKey, value);
            }
        }

        /// <summary>
        /// Raiser for the keyboard case-conversion choice, the last of the reader-device selection
        /// events.
        /// </summary>
        public static void OnReaderDeviceSelectKeyboardCaseConversion(object sender, RoutedEventArgs e)
        {
            RaiseEvent<RoutedEventArgs>(
                ReaderDeviceSelectKeyboardCaseConversionKey, "ReaderDeviceSelectKeyboardCaseConversion",
                sender,
                e);
        }
        /// <summary>
        /// Sender-only raiser for the case-conversion choice.
        /// </summary>
        public static void OnReaderDeviceSelectKeyboardCaseConversion(object sender)
        {
            RaiseEvent<RoutedEventArgs>(
                ReaderDeviceSelectKeyboardCaseConversionKey, "ReaderDeviceSelectKeyboardCaseConversion",
                sender,
                RoutedEventArgsEmpty);
        }
        /// <summary>
        /// Public subscription for the case-conversion choice.
        /// </summary>
        public static event EventHandler<RoutedEventArgs> ReaderDeviceSelectKeyboardCaseConversion
        {
            add
            {
                AddHandler<RoutedEventArgs>(ReaderDeviceSelectKeyboardCaseConversionKey, (EventHandler<RoutedEventArgs>)value);
            }
            remove
            {
                RemoveHandler(ReaderDeviceSelectKeyboardCaseConversionKey, (EventHandler<RoutedEventArgs>)value);
            }
        }
        /// <summary>
        /// Internal preview twin of the case-conversion choice.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewReaderDeviceSelectKeyboardCaseConversion
        {
            add
            {
                AddPreviewHandler<RoutedEventArgs>(ReaderDeviceSelectKeyboardCaseConversionKey, value);
            }
            remove
            {
                RemovePreviewHandler(ReaderDeviceSelectKeyboardCaseConversionKey, value);
            }
        }

		/// <summary>
		/// Raiser asking listeners to refresh the cash-drawer list. It carries no model, only
		/// routed args.
		/// </summary>
		public static void OnRefreshCashDrawersList(object sender, RoutedEventArgs e)
		{
			RaiseEvent<RoutedEventArgs> (
				RefreshCashDrawersListKey, "RefreshCashDrawersList",
				sender,
				e);
		}
		/// <summary>
		/// Sender-only refresh raiser using RoutedEventArgsEmpty.
		/// </summary>
		public static void OnRefreshCashDrawersList(object sender)
		{
			RaiseEvent<RoutedEventArgs> (
				RefreshCashDrawersListKey, "RefreshCashDrawersList",
				sender,
                RoutedEventArgsEmpty);
		}
		/// <summary>
		/// Public subscription for the cash-drawer list refresh.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> RefreshCashDrawersList
		{
			add 
			{
				AddHandler<RoutedEventArgs> (RefreshCashDrawersListKey, (EventHandler<RoutedEventArgs>) value);
			}
			remove 
			{
				RemoveHandler (RefreshCashDrawersListKey, (EventHandler<RoutedEventArgs>)value);
			}
		}
        /// <summary>
        /// Internal preview twin of the refresh.
        /// </summary>
        internal static event EventHandler<RoutedEventArgs> PreviewRefreshCashDrawersList
        {
			add
			{
				AddPreviewHandler<RoutedEventArgs>(RefreshCashDrawersListKey, value);
			}
			remove
			{
				RemovePreviewHandler(RefreshCashDrawersListKey, value);
			}
        }

		/// <summary>
		/// Binds a cash drawer to a user by wrapping the link model in a new
		/// ModelEventArgs&lt;ICashDrawerLinkModel&gt;, so subscribers receive the drawer-user
		/// pairing.
		/// </summary>
		public static void OnCashDrawerToUserBind (object sender, ICashDrawerLinkModel e)
		{
			RaiseEvent<ICashDrawerLinkModel> (
				CashDrawerToUserBindKey, "CashDrawerToUserBind",
				sender,
				new ModelEventArgs<ICashDrawerLinkModel>(e));
		}
		/// <summary>
		/// Routed-args overload of the bind, using RaiseRoutedEvent with the link-model type.
		/// </summary>
		public static void OnCashDrawerToUserBind (object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<ICashDrawerLinkModel> (
				CashDrawerToUserBindKey, "CashDrawerToUserBind",
				sender, 
				e);
		}
		/// <summary>
		/// Sender-only bind raiser on the plain RaiseEvent&lt;RoutedEventArgs&gt; path with empty
		/// args.
		/// </summary>
		public static void OnCashDrawerToUserBind (object sender)
		{
			RaiseEvent<RoutedEventArgs> (
				CashDrawerToUserBindKey, "CashDrawerToUserBind",
				sender,
                RoutedEventArgsEmpty);
		}
		/// <summary>
		/// Bind subscribers are typed on ModelEventArgs&lt;ICashDrawerLinkModel&gt;, and both
		/// accessors use CashDrawerToUserBindKey.
		/// </summary>
		public static event EventHandler<ModelEventArgs<ICashDrawerLinkModel>> CashDrawerToUserBind
		{
			add 
			{
				AddHandler<ModelEventArgs<ICashDrawerLinkModel>> (CashDrawerToUserBindKey, (EventHandler<ModelEventArgs<ICashDrawerLinkModel>>) value);
			}
			remove 
			{
				RemoveHandler (CashDrawerToUserBindKey, (EventHandler<ModelEventArgs<ICashDrawerLinkModel>>)value);
			}
		}
    }
}
