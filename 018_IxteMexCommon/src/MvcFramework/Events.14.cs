/*
 * Declares a set of application-wide static events on the partial Events class and the methods
 * that raise them. Each event is tied to a ...Key member. Its On... methods call RaiseEvent, or
 * RaiseRoutedEvent<T> for typed events, passing the key, a literal event name and the sender. Its
 * public add and remove accessors hand subscribers to AddHandler and RemoveHandler under that same
 * key. An internal Preview... event registers through AddPreviewHandler and RemovePreviewHandler,
 * again under that key. Events with a model payload have a third raise overload that wraps the
 * payload in ModelEventArgs<T>; this code keeps no state of its own and only forwards to the
 * class's keys and helpers.
 */
#region

using System;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.MVCFramework.ModelInterfaces.Buttons;
using IxteMex.Common.MVCFramework.ModelInterfaces.Sections;

#endregion

namespace IxteMex.Common.MVCFramework
{
	public static partial class Events
	{
		#region Public events

		#region PrevSubstitutionStep

		/// <summary>
		/// For PrevSubstitutionStep only an internal preview subscription appears here, and the
		/// internal modifier keeps code in other assemblies from attaching to it.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewPrevSubstitutionStep
		{
			add
			{
				// `Events.PreviewPrevSubstitutionStep += h` runs this accessor with value set to
				// h, which is filed under PrevSubstitutionStepKey through the preview helper
				// rather than AddHandler.
				AddPreviewHandler(PrevSubstitutionStepKey, value);
			}
			remove
			{
				// Mirrors the add accessor so that subscribing and unsubscribing address the same
				// key through the same preview helper pair.
				RemovePreviewHandler(PrevSubstitutionStepKey, value);
			}
		}

		#endregion

		#region NextSubstitutionStep

		/// <summary>
		/// Passes the caller's RoutedEventArgs instance to RaiseEvent unchanged, together with
		/// NextSubstitutionStepKey and the literal event name.
		/// </summary>
		public static void OnNextSubstitutionStep(object sender, RoutedEventArgs e)
		{
			RaiseEvent(NextSubstitutionStepKey, "NextSubstitutionStep", sender, e);
		}

		/// <summary>
		/// Overload for callers with no arguments of their own: `OnNextSubstitutionStep(this)`
		/// makes the same RaiseEvent call as `OnNextSubstitutionStep(this, RoutedEventArgsEmpty)`.
		/// </summary>
		public static void OnNextSubstitutionStep(object sender)
		{
			RaiseEvent(NextSubstitutionStepKey, "NextSubstitutionStep", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Public subscription point that any assembly can use; handlers are registered under
		/// NextSubstitutionStepKey, the key both On... overloads above raise with.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> NextSubstitutionStep
		{
			add
			{
				AddHandler(NextSubstitutionStepKey, value);
			}
			remove
			{
				RemoveHandler(NextSubstitutionStepKey, value);
			}
		}

		/// <summary>
		/// Internal counterpart on the same key. It differs from the public event only in its
		/// access and in calling the preview helper pair instead of AddHandler and RemoveHandler.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewNextSubstitutionStep
		{
			add
			{
				AddPreviewHandler(NextSubstitutionStepKey, value);
			}
			remove
			{
				RemovePreviewHandler(NextSubstitutionStepKey, value);
			}
		}

		#endregion

		#region ConfirmSubstitution

		/// <summary>
		/// The event name is passed as a string literal rather than through nameof, so renaming the
		/// event does not change "ConfirmSubstitution"; the literal has to be edited by hand to
		/// keep them matching.
		/// </summary>
		public static void OnConfirmSubstitution(object sender, RoutedEventArgs e)
		{
			RaiseEvent(ConfirmSubstitutionKey, "ConfirmSubstitution", sender, e);
		}

		/// <summary>
		/// Same call as the overload above, with RoutedEventArgsEmpty standing in for
		/// caller-supplied arguments.
		/// </summary>
		public static void OnConfirmSubstitution(object sender)
		{
			RaiseEvent(ConfirmSubstitutionKey, "ConfirmSubstitution", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Subscribers attach with +=, which calls add with the delegate; AddHandler receives it
		/// typed EventHandler&lt;RoutedEventArgs&gt; under ConfirmSubstitutionKey.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> ConfirmSubstitution
		{
			add
			{
				AddHandler(ConfirmSubstitutionKey, value);
			}
			remove
			{
				RemoveHandler(ConfirmSubstitutionKey, value);
			}
		}

		/// <summary>
		/// Same key as the public ConfirmSubstitution event, reached only from inside this
		/// assembly.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewConfirmSubstitution
		{
			add
			{
				AddPreviewHandler(ConfirmSubstitutionKey, value);
			}
			remove
			{
				RemovePreviewHandler(ConfirmSubstitutionKey, value);
			}
		}

		#endregion

		#region SubstitutionCommentChanged

		/// <summary>
		/// The args type is plain RoutedEventArgs, which has no member for comment text. Anything a
		/// handler needs beyond it has to come from sender or from a subclass instance passed as e.
		/// </summary>
		public static void OnSubstitutionCommentChanged(object sender, RoutedEventArgs e)
		{
			RaiseEvent(SubstitutionCommentChangedKey, "SubstitutionCommentChanged", sender, e);
		}

		public static void OnSubstitutionCommentChanged(object sender)
		{
			RaiseEvent(SubstitutionCommentChangedKey, "SubstitutionCommentChanged", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Handlers registered here are the ones addressed by SubstitutionCommentChangedKey, the
		/// key used by both raise overloads above.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> SubstitutionCommentChanged
		{
			add
			{
				AddHandler(SubstitutionCommentChangedKey, value);
			}
			remove
			{
				RemoveHandler(SubstitutionCommentChangedKey, value);
			}
		}

		internal static event EventHandler<RoutedEventArgs> PreviewSubstitutionCommentChanged
		{
			add
			{
				AddPreviewHandler(SubstitutionCommentChangedKey, value);
			}
			remove
			{
				RemovePreviewHandler(SubstitutionCommentChangedKey, value);
			}
		}

		#endregion

		#region AddPrepayClick

		/// <summary>
		/// Forwards e as given; the key and literal name are the only parts that differ from the
		/// other untyped events in this class.
		/// </summary>
		public static void OnAddPrepayClick(object sender, RoutedEventArgs e)
		{
			RaiseEvent(AddPrepayClickKey, "AddPrepayClick", sender, e);
		}

		/// <summary>
		/// Lets a click handler raise with just its sender, for example `OnAddPrepayClick(button)`,
		/// which supplies RoutedEventArgsEmpty as e.
		/// </summary>
		public static void OnAddPrepayClick(object sender)
		{
			RaiseEvent(AddPrepayClickKey, "AddPrepayClick", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// The handler type is EventHandler&lt;RoutedEventArgs&gt;, so a subscriber's second
		/// parameter must accept RoutedEventArgs or a base type of it.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> AddPrepayClick
		{
			add
			{
				AddHandler(AddPrepayClickKey, value);
			}
			remove
			{
				RemoveHandler(AddPrepayClickKey, value);
			}
		}

		/// <summary>
		/// Preview subscription for AddPrepayClickKey; its removal below must use the same key for
		/// add and remove to address the same entry.
		/// </summary>
		internal static event EventHandler<RoutedEventArgs> PreviewAddPrepayClick
		{
			add
			{
				AddPreviewHandler(AddPrepayClickKey, value);
			}
			remove
			{
				RemovePreviewHandler(AddPrepayClickKey, value);
			}
		}

		#endregion

		#region SetExactPrepayClick

		/// <summary>
		/// Same untyped pattern as AddPrepayClick, under its own key, so subscribers of one button
		/// never share a key with the other.
		/// </summary>
		public static void OnSetExactPrepayClick(object sender, RoutedEventArgs e)
		{
			RaiseEvent(SetExactPrepayClickKey, "SetExactPrepayClick", sender, e);
		}

		public static void OnSetExactPrepayClick(object sender)
		{
			RaiseEvent(SetExactPrepayClickKey, "SetExactPrepayClick", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Public subscription for SetExactPrepayClickKey.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> SetExactPrepayClick
		{
			add
			{
				AddHandler(SetExactPrepayClickKey, value);
			}
			remove
			{
				RemoveHandler(SetExactPrepayClickKey, value);
			}
		}

		internal static event EventHandler<RoutedEventArgs> PreviewSetExactPrepayClick
		{
			add
			{
				AddPreviewHandler(SetExactPrepayClickKey, value);
			}
			remove
			{
				RemovePreviewHandler(SetExactPrepayClickKey, value);
			}
		}

		#endregion

		#region PreliminaryPaymentsPayClick

		/// <summary>
		/// Raises with the caller's arguments under PreliminaryPaymentsPayClickKey.
		/// </summary>
		public static void OnPreliminaryPaymentsPayClick(object sender, RoutedEventArgs e)
		{
			RaiseEvent(PreliminaryPaymentsPayClickKey, "PreliminaryPaymentsPayClick", sender, e);
		}

		public static void OnPreliminaryPaymentsPayClick(object sender)
		{
			RaiseEvent(PreliminaryPaymentsPayClickKey, "PreliminaryPaymentsPayClick", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Public subscription whose key matches the raise overloads directly above.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> PreliminaryPaymentsPayClick
		{
			add
			{
				AddHandler(PreliminaryPaymentsPayClickKey, value);
			}
			remove
			{
				RemoveHandler(PreliminaryPaymentsPayClickKey, value);
			}
		}

		internal static event EventHandler<RoutedEventArgs> PreviewPreliminaryPaymentsPayClick
		{
			add
			{
				AddPreviewHandler(PreliminaryPaymentsPayClickKey, value);
			}
			remove
			{
				RemovePreviewHandler(PreliminaryPaymentsPayClickKey, value);
			}
		}

		#endregion

		#region ProcessItemClick

		/// <summary>
		/// Untyped event: the item being processed is not in the arguments, so a handler has to
		/// identify it from sender or from e.
		/// </summary>
		public static void OnProcessItemClick(object sender, RoutedEventArgs e)
		{
			RaiseEvent(ProcessItemClickKey, "ProcessItemClick", sender, e);
		}

		public static void OnProcessItemClick(object sender)
		{
			RaiseEvent(ProcessItemClickKey, "ProcessItemClick", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<RoutedEventArgs> ProcessItemClick
		{
			add
			{
				AddHandler(ProcessItemClickKey, value);
			}
			remove
			{
				RemoveHandler(ProcessItemClickKey, value);
			}
		}

		internal static event EventHandler<RoutedEventArgs> PreviewProcessItemClick
		{
			add
			{
				AddPreviewHandler(ProcessItemClickKey, value);
			}
			remove
			{
				RemovePreviewHandler(ProcessItemClickKey, value);
			}
		}

		#endregion

		#region PreliminaryItemEditClick

		/// <summary>
		/// As with ProcessItemClick, no item model is wrapped into the arguments; only sender and e
		/// reach RaiseEvent.
		/// </summary>
		public static void OnPreliminaryItemEditClick(object sender, RoutedEventArgs e)
		{
			RaiseEvent(PreliminaryItemEditClickKey, "PreliminaryItemEditClick", sender, e);
		}

		public static void OnPreliminaryItemEditClick(object sender)
		{
			RaiseEvent(PreliminaryItemEditClickKey, "PreliminaryItemEditClick", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<RoutedEventArgs> PreliminaryItemEditClick
		{
			add
			{
				AddHandler(PreliminaryItemEditClickKey, value);
			}
			remove
			{
				RemoveHandler(PreliminaryItemEditClickKey, value);
			}
		}

		internal static event EventHandler<RoutedEventArgs> PreviewPreliminaryItemEditClick
		{
			add
			{
				AddPreviewHandler(PreliminaryItemEditClickKey, value);
			}
			remove
			{
				RemovePreviewHandler(PreliminaryItemEditClickKey, value);
			}
		}

		#endregion

		#region ClosePrepayPopup

		/// <summary>
		/// Raised under ClosePrepayPopupKey with the caller's arguments.
		/// </summary>
		public static void OnClosePrepayPopup(object sender, RoutedEventArgs e)
		{
			RaiseEvent(ClosePrepayPopupKey, "ClosePrepayPopup", sender, e);
		}

		public static void OnClosePrepayPopup(object sender)
		{
			RaiseEvent(ClosePrepayPopupKey, "ClosePrepayPopup", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Public subscription for ClosePrepayPopupKey; the internal preview event below shares the
		/// key.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> ClosePrepayPopup
		{
			add
			{
				AddHandler(ClosePrepayPopupKey, value);
			}
			remove
			{
				RemoveHandler(ClosePrepayPopupKey, value);
			}
		}

		internal static event EventHandler<RoutedEventArgs> PreviewClosePrepayPopup
		{
			add
			{
				AddPreviewHandler(ClosePrepayPopupKey, value);
			}
			remove
			{
				RemovePreviewHandler(ClosePrepayPopupKey, value);
			}
		}

		#endregion

		#region DeletePrepayClick

		/// <summary>
		/// Raises under DeletePrepayClickKey; the arguments do not say which prepay is deleted, so
		/// that has to come from sender or e.
		/// </summary>
		public static void OnDeletePrepayClick(object sender, RoutedEventArgs e)
		{
			RaiseEvent(DeletePrepayClickKey, "DeletePrepayClick", sender, e);
		}

		public static void OnDeletePrepayClick(object sender)
		{
			RaiseEvent(DeletePrepayClickKey, "DeletePrepayClick", sender, RoutedEventArgsEmpty);
		}

		public static event EventHandler<RoutedEventArgs> DeletePrepayClick
		{
			add
			{
				AddHandler(DeletePrepayClickKey, value);
			}
			remove
			{
				RemoveHandler(DeletePrepayClickKey, value);
			}
		}

		internal static event EventHandler<RoutedEventArgs> PreviewDeletePrepayClick
		{
			add
			{
				AddPreviewHandler(DeletePrepayClickKey, value);
			}
			remove
			{
				RemovePreviewHandler(DeletePrepayClickKey, value);
			}
		}

		#endregion

		#region OrganizationDetailsEditForPrepayClick

		/// <summary>
		/// Longest name in this group; the literal still matches the event name character for
		/// character.
		/// </summary>
		public static void OnOrganizationDetailsEditForPrepayClick(object sender, RoutedEventArgs e)
		{
			RaiseEvent(OrganizationDetailsEditForPrepayClickKey, "OrganizationDetailsEditForPrepayClick", sender, e);
		}

		/// <summary>
		/// Split across several lines only for length; it makes the same call as the other
		/// parameterless overloads.
		/// </summary>
		public static void OnOrganizationDetailsEditForPrepayClick(object sender)
		{
			RaiseEvent(
				OrganizationDetailsEditForPrepayClickKey,
				"OrganizationDetailsEditForPrepayClick",
				sender,
				RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Public subscription for OrganizationDetailsEditForPrepayClickKey.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> OrganizationDetailsEditForPrepayClick
		{
			add
			{
				AddHandler(OrganizationDetailsEditForPrepayClickKey, value);
			}
			remove
			{
				RemoveHandler(OrganizationDetailsEditForPrepayClickKey, value);
			}
		}

		internal static event EventHandler<RoutedEventArgs> PreviewOrganizationDetailsEditForPrepayClick
		{
			add
			{
				AddPreviewHandler(OrganizationDetailsEditForPrepayClickKey, value);
			}
			remove
			{
				RemovePreviewHandler(OrganizationDetailsEditForPrepayClickKey, value);
			}
		}

		#endregion

		#region PrepayPaymentTypeSelected

		/// <summary>
		/// Payload overload: wraps the PaymentTypeAndCurrency in a new
		/// ModelEventArgs&lt;PaymentTypeAndCurrency&gt; and raises through plain RaiseEvent. The
		/// wrapper type is the one declared on the event's handlers below.
		/// </summary>
		public static void OnPrepayPaymentTypeSelected(object sender, PaymentTypeAndCurrency e)
		{
			RaiseEvent(PrepayPaymentTypeSelectedKey, "PrepayPaymentTypeSelected", sender, new ModelEventArgs<PaymentTypeAndCurrency>(e));
		}

		/// <summary>
		/// When the caller already holds RoutedEventArgs, RaiseRoutedEvent is used with the same
		/// type argument the handlers expect, instead of building a ModelEventArgs here.
		/// </summary>
		public static void OnPrepayPaymentTypeSelected(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<PaymentTypeAndCurrency>(PrepayPaymentTypeSelectedKey, "PrepayPaymentTypeSelected", sender, e);
		}

		/// <summary>
		/// Without a payload this raises through RaiseEvent with RoutedEventArgsEmpty, not a
		/// ModelEventArgs, as the untyped events do.
		/// </summary>
		public static void OnPrepayPaymentTypeSelected(object sender)
		{
			RaiseEvent(PrepayPaymentTypeSelectedKey, "PrepayPaymentTypeSelected", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Handlers receive ModelEventArgs&lt;PaymentTypeAndCurrency&gt;, the wrapper built by the
		/// payload overload above.
		/// </summary>
		public static event EventHandler<ModelEventArgs<PaymentTypeAndCurrency>> PrepayPaymentTypeSelected
		{
			add
			{
				AddHandler(PrepayPaymentTypeSelectedKey, value);
			}
			remove
			{
				RemoveHandler(PrepayPaymentTypeSelectedKey, value);
			}
		}

		/// <summary>
		/// The internal preview event uses the same typed handler signature as the public one.
		/// </summary>
		internal static event EventHandler<ModelEventArgs<PaymentTypeAndCurrency>> PreviewPrepayPaymentTypeSelected
		{
			add
			{
				AddPreviewHandler(PrepayPaymentTypeSelectedKey, value);
			}
			remove
			{
				RemovePreviewHandler(PrepayPaymentTypeSelectedKey, value);
			}
		}

		#endregion

		#region SetPrepayPaymentTypeInView

		/// <summary>
		/// Same three-overload shape as PrepayPaymentTypeSelected, under
		/// SetPrepayPaymentTypeInViewKey; the payload is wrapped in a new ModelEventArgs on every
		/// call.
		/// </summary>
		public static void OnSetPrepayPaymentTypeInView(object sender, PaymentTypeAndCurrency e)
		{
			RaiseEvent(SetPrepayPaymentTypeInViewKey, "SetPrepayPaymentTypeInView", sender, new ModelEventArgs<PaymentTypeAndCurrency>(e));
		}

		/// <summary>
		/// Routes existing RoutedEventArgs through RaiseRoutedEvent&lt;PaymentTypeAndCurrency&gt;
		/// rather than RaiseEvent.
		/// </summary>
		public static void OnSetPrepayPaymentTypeInView(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<PaymentTypeAndCurrency>(SetPrepayPaymentTypeInViewKey, "SetPrepayPaymentTypeInView", sender, e);
		}

		/// <summary>
		/// Parameterless overload; no payload is wrapped.
		/// </summary>
		public static void OnSetPrepayPaymentTypeInView(object sender)
		{
			RaiseEvent(SetPrepayPaymentTypeInViewKey, "SetPrepayPaymentTypeInView", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Typed subscription; its key is separate from PrepayPaymentTypeSelectedKey, so handlers
		/// of one event are not registered under the other's key.
		/// </summary>
		public static event EventHandler<ModelEventArgs<PaymentTypeAndCurrency>> SetPrepayPaymentTypeInView
		{
			add
			{
				AddHandler(SetPrepayPaymentTypeInViewKey, value);
			}
			remove
			{
				RemoveHandler(SetPrepayPaymentTypeInViewKey, value);
			}
		}

		internal static event EventHandler<ModelEventArgs<PaymentTypeAndCurrency>> PreviewSetPrepayPaymentTypeInView
		{
			add
			{
				AddPreviewHandler(SetPrepayPaymentTypeInViewKey, value);
			}
			remove
			{
				RemovePreviewHandler(SetPrepayPaymentTypeInViewKey, value);
			}
		}

		#endregion

		#region UpdatePrepayViewPaymentTypes

		/// <summary>
		/// Carries no payment-type payload; unlike the two events above, its handlers are plain
		/// EventHandler&lt;RoutedEventArgs&gt;.
		/// </summary>
		public static void OnUpdatePrepayViewPaymentTypes(object sender, RoutedEventArgs e)
		{
			RaiseEvent(UpdatePrepayViewPaymentTypesKey, "UpdatePrepayViewPaymentTypes", sender, e);
		}

		public static void OnUpdatePrepayViewPaymentTypes(object sender)
		{
			RaiseEvent(UpdatePrepayViewPaymentTypesKey, "UpdatePrepayViewPaymentTypes", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Public subscription for UpdatePrepayViewPaymentTypesKey.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> UpdatePrepayViewPaymentTypes
		{
			add
			{
				AddHandler(UpdatePrepayViewPaymentTypesKey, value);
			}
			remove
			{
				RemoveHandler(UpdatePrepayViewPaymentTypesKey, value);
			}
		}

		internal static event EventHandler<RoutedEventArgs> PreviewUpdatePrepayViewPaymentTypes
		{
			add
			{
				AddPreviewHandler(UpdatePrepayViewPaymentTypesKey, value);
			}
			remove
			{
				RemovePreviewHandler(UpdatePrepayViewPaymentTypesKey, value);
			}
		}

		#endregion

		#region ChangeAccountingDateForReserves

		/// <summary>
		/// Wraps the reserves section model in ModelEventArgs&lt;IReservesSectionSchemaModel&gt;. A
		/// literal null converts to both this interface and RoutedEventArgs with neither more
		/// specific, so a bare null here does not compile without a cast.
		/// </summary>
		public static void OnChangeAccountingDateForReserves(object sender, IReservesSectionSchemaModel e)
		{
			RaiseEvent(ChangeAccountingDateForReservesKey, "ChangeAccountingDateForReserves", sender, new ModelEventArgs<IReservesSectionSchemaModel>(e));
		}

		/// <summary>
		/// Typed routed variant: RaiseRoutedEvent receives IReservesSectionSchemaModel as its type
		/// argument, matching the handler signature below.
		/// </summary>
		public static void OnChangeAccountingDateForReserves(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<IReservesSectionSchemaModel>(ChangeAccountingDateForReservesKey, "ChangeAccountingDateForReserves", sender, e);
		}

		/// <summary>
		/// Raises with RoutedEventArgsEmpty and no section model.
		/// </summary>
		public static void OnChangeAccountingDateForReserves(object sender)
		{
			RaiseEvent(ChangeAccountingDateForReservesKey, "ChangeAccountingDateForReserves", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Handlers get the section model inside ModelEventArgs&lt;IReservesSectionSchemaModel&gt;.
		/// </summary>
		public static event EventHandler<ModelEventArgs<IReservesSectionSchemaModel>> ChangeAccountingDateForReserves
		{
			add
			{
				AddHandler(ChangeAccountingDateForReservesKey, value);
			}
			remove
			{
				RemoveHandler(ChangeAccountingDateForReservesKey, value);
			}
		}

		/// <summary>
		/// Internal preview event with the same typed handler signature as the public one, on the
		/// same key.
		/// </summary>
		internal static event EventHandler<ModelEventArgs<IReservesSectionSchemaModel>> PreviewChangeAccountingDateForReserves
		{
			add
			{
				AddPreviewHandler(ChangeAccountingDateForReservesKey, value);
			}
			remove
			{
				RemovePreviewHandler(ChangeAccountingDateForReservesKey, value);
			}
		}

		#endregion

		#region ShowReservesForPreviousDay

		/// <summary>
		/// Untyped event; the day to move from is not passed in the arguments.
		/// </summary>
		public static void OnShowReservesForPreviousDay(object sender, RoutedEventArgs e)
		{
			RaiseEvent(ShowReservesForPreviousDayKey, "ShowReservesForPreviousDay", sender, e);
		}

		public static void OnShowReservesForPreviousDay(object sender)
		{
			RaiseEvent(ShowReservesForPreviousDayKey, "ShowReservesForPreviousDay", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Public subscription for ShowReservesForPreviousDayKey.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> ShowReservesForPreviousDay
		{
			add
			{
				AddHandler(ShowReservesForPreviousDayKey, value);
			}
			remove
			{
				RemoveHandler(ShowReservesForPreviousDayKey, value);
			}
		}

		internal static event EventHandler<RoutedEventArgs> PreviewShowReservesForPreviousDay
		{
			add
			{
				AddPreviewHandler(ShowReservesForPreviousDayKey, value);
			}
			remove
			{
				RemovePreviewHandler(ShowReservesForPreviousDayKey, value);
			}
		}

		#endregion

		#region ShowReservesForNextDay

		/// <summary>
		/// Same shape as ShowReservesForPreviousDay; the two differ only in key and literal name.
		/// </summary>
		public static void OnShowReservesForNextDay(object sender, RoutedEventArgs e)
		{
			RaiseEvent(ShowReservesForNextDayKey, "ShowReservesForNextDay", sender, e);
		}

		public static void OnShowReservesForNextDay(object sender)
		{
			RaiseEvent(ShowReservesForNextDayKey, "ShowReservesForNextDay", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Public subscription for ShowReservesForNextDayKey; it is independent of the previous-day
		/// event.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> ShowReservesForNextDay
		{
			add
			{
				AddHandler(ShowReservesForNextDayKey, value);
			}
			remove
			{
				RemoveHandler(ShowReservesForNextDayKey, value);
			}
		}

		internal static event EventHandler<RoutedEventArgs> PreviewShowReservesForNextDay
		{
			add
			{
				AddPreviewHandler(ShowReservesForNextDayKey, value);
			}
			remove
			{
				RemovePreviewHandler(ShowReservesForNextDayKey, value);
			}
		}

		#endregion

		#region PopupButtonItemClick

		/// <summary>
		/// Wraps the clicked IButtonItemModel in ModelEventArgs&lt;IButtonItemModel&gt;. As with
		/// the other interface payloads, a bare null is ambiguous against the RoutedEventArgs
		/// overload and needs a cast.
		/// </summary>
		public static void OnPopupButtonItemClick(object sender, IButtonItemModel e)
		{
			RaiseEvent(PopupButtonItemClickKey, "PopupButtonItemClick", sender, new ModelEventArgs<IButtonItemModel>(e));
		}

		/// <summary>
		/// Routed variant typed with IButtonItemModel, the same type argument the handlers below
		/// use.
		/// </summary>
		public static void OnPopupButtonItemClick(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<IButtonItemModel>(PopupButtonItemClickKey, "PopupButtonItemClick", sender, e);
		}

		public static void OnPopupButtonItemClick(object sender)
		{
			RaiseEvent(PopupButtonItemClickKey, "PopupButtonItemClick", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Handlers receive the clicked item model inside the ModelEventArgs wrapper.
		/// </summary>
		public static event EventHandler<ModelEventArgs<IButtonItemModel>> PopupButtonItemClick
		{
			add
			{
				AddHandler(PopupButtonItemClickKey, value);
			}
			remove
			{
				RemoveHandler(PopupButtonItemClickKey, value);
			}
		}

		internal static event EventHandler<ModelEventArgs<IButtonItemModel>> PreviewPopupButtonItemClick
		{
			add
			{
				AddPreviewHandler(PopupButtonItemClickKey, value);
			}
			remove
			{
				RemovePreviewHandler(PopupButtonItemClickKey, value);
			}
		}

		#endregion

		#region MultipleChooserSelectAllButtonClick

		/// <summary>
		/// Untyped event; the chooser it belongs to is identified only through sender or e.
		/// </summary>
		public static void OnMultipleChooserSelectAllButtonClick(object sender, RoutedEventArgs e)
		{
			RaiseEvent(MultipleChooserSelectAllButtonClickKey, "MultipleChooserSelectAllButtonClick", sender, e);
		}

		public static void OnMultipleChooserSelectAllButtonClick(object sender)
		{
			RaiseEvent(MultipleChooserSelectAllButtonClickKey, "MultipleChooserSelectAllButtonClick", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Public subscription for MultipleChooserSelectAllButtonClickKey.
		/// </summary>
		public static event EventHandler<RoutedEventArgs> MultipleChooserSelectAllButtonClick
		{
			add
			{
				AddHandler(MultipleChooserSelectAllButtonClickKey, value);
			}
			remove
			{
				RemoveHandler(MultipleChooserSelectAllButtonClickKey, value);
			}
		}

		internal static event EventHandler<RoutedEventArgs> PreviewMultipleChooserSelectAllButtonClick
		{
			add
			{
				AddPreviewHandler(MultipleChooserSelectAllButtonClickKey, value);
			}
			remove
			{
				RemovePreviewHandler(MultipleChooserSelectAllButtonClickKey, value);
			}
		}

		#endregion

		#region StringSearchItemSelected

		/// <summary>
		/// The payload is typed object, so any value is accepted: `OnStringSearchItemSelected(this,
		/// "abc")` wraps the string, and a value type such as 5 is boxed first. Arguments that are
		/// RoutedEventArgs never reach this overload, because the RoutedEventArgs overload is more
		/// specific.
		/// </summary>
		public static void OnStringSearchItemSelected(object sender, object e)
		{
			RaiseEvent(StringSearchItemSelectedKey, "StringSearchItemSelected", sender, new ModelEventArgs<object>(e));
		}

		/// <summary>
		/// Overload resolution prefers this overload over the object one for a RoutedEventArgs or a
		/// literal null. For example, `OnStringSearchItemSelected(this, null)` ends up in
		/// RaiseRoutedEvent&lt;object&gt;, not in a ModelEventArgs wrapper.
		/// </summary>
		public static void OnStringSearchItemSelected(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<object>(StringSearchItemSelectedKey, "StringSearchItemSelected", sender, e);
		}

		/// <summary>
		/// Parameterless overload; it raises with RoutedEventArgsEmpty and wraps nothing.
		/// </summary>
		public static void OnStringSearchItemSelected(object sender)
		{
			RaiseEvent(StringSearchItemSelectedKey, "StringSearchItemSelected", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Handlers receive ModelEventArgs&lt;object&gt; and must cast the wrapped value to
		/// whatever the raiser passed.
		/// </summary>
		public static event EventHandler<ModelEventArgs<object>> StringSearchItemSelected
		{
			add
			{
				AddHandler(StringSearchItemSelectedKey, value);
			}
			remove
			{
				RemoveHandler(StringSearchItemSelectedKey, value);
			}
		}

		/// <summary>
		/// Internal preview event, typed like the public one and on the same key.
		/// </summary>
		internal static event EventHandler<ModelEventArgs<object>> PreviewStringSearchItemSelected
		{
			add
			{
				AddPreviewHandler(StringSearchItemSelectedKey, value);
			}
			remove
			{
				RemovePreviewHandler(StringSearchItemSelectedKey, value);
			}
		}

		#endregion

		#region StringSearchItemMouseHold

		/// <summary>
		/// Same object-payload shape as StringSearchItemSelected. Mouse holds have a key separate
		/// from touch holds, so subscribers can handle the two separately.
		/// </summary>
		public static void OnStringSearchItemMouseHold(object sender, object e)
		{
			RaiseEvent(StringSearchItemMouseHoldKey, "StringSearchItemMouseHold", sender, new ModelEventArgs<object>(e));
		}

		/// <summary>
		/// RoutedEventArgs and a literal null resolve here, not to the object overload above.
		/// </summary>
		public static void OnStringSearchItemMouseHold(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<object>(StringSearchItemMouseHoldKey, "StringSearchItemMouseHold", sender, e);
		}

		public static void OnStringSearchItemMouseHold(object sender)
		{
			RaiseEvent(StringSearchItemMouseHoldKey, "StringSearchItemMouseHold", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Handlers must cast the wrapped object themselves.
		/// </summary>
		public static event EventHandler<ModelEventArgs<object>> StringSearchItemMouseHold
		{
			add
			{
				AddHandler(StringSearchItemMouseHoldKey, value);
			}
			remove
			{
				RemoveHandler(StringSearchItemMouseHoldKey, value);
			}
		}

		internal static event EventHandler<ModelEventArgs<object>> PreviewStringSearchItemMouseHold
		{
			add
			{
				AddPreviewHandler(StringSearchItemMouseHoldKey, value);
			}
			remove
			{
				RemovePreviewHandler(StringSearchItemMouseHoldKey, value);
			}
		}

		#endregion

		#region StringSearchItemTouchHold

		/// <summary>
		/// Touch-hold counterpart to StringSearchItemMouseHold, raised under
		/// StringSearchItemTouchHoldKey with the same three overloads.
		/// </summary>
		public static void OnStringSearchItemTouchHold(object sender, object e)
		{
			RaiseEvent(StringSearchItemTouchHoldKey, "StringSearchItemTouchHold", sender, new ModelEventArgs<object>(e));
		}

		/// <summary>
		/// Routed variant typed object, like the other string-search events.
		/// </summary>
		public static void OnStringSearchItemTouchHold(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<object>(StringSearchItemTouchHoldKey, "StringSearchItemTouchHold", sender, e);
		}

		public static void OnStringSearchItemTouchHold(object sender)
		{
			RaiseEvent(StringSearchItemTouchHoldKey, "StringSearchItemTouchHold", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Public subscription for StringSearchItemTouchHoldKey.
		/// </summary>
		public static event EventHandler<ModelEventArgs<object>> StringSearchItemTouchHold
		{
			add
			{
				AddHandler(StringSearchItemTouchHoldKey, value);
			}
			remove
			{
				RemoveHandler(StringSearchItemTouchHoldKey, value);
			}
		}

		internal static event EventHandler<ModelEventArgs<object>> PreviewStringSearchItemTouchHold
		{
			add
			{
				AddPreviewHandler(StringSearchItemTouchHoldKey, value);
			}
			remove
			{
				RemovePreviewHandler(StringSearchItemTouchHoldKey, value);
			}
		}

		#endregion

		#region StringSearchClearSearchString

		/// <summary>
		/// Takes an object payload even though the name describes clearing; whatever the caller
		/// passes, including a string, is wrapped as is.
		/// </summary>
		public static void OnStringSearchClearSearchString(object sender, object e)
		{
			RaiseEvent(StringSearchClearSearchStringKey, "StringSearchClearSearchString", sender, new ModelEventArgs<object>(e));
		}

		public static void OnStringSearchClearSearchString(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<object>(StringSearchClearSearchStringKey, "StringSearchClearSearchString", sender, e);
		}

		public static void OnStringSearchClearSearchString(object sender)
		{
			RaiseEvent(StringSearchClearSearchStringKey, "StringSearchClearSearchString", sender, RoutedEventArgsEmpty);
		}

		/// <summary>
		/// Typed ModelEventArgs&lt;object&gt; subscription for the clear request.
		/// </summary>
		public static event EventHandler<ModelEventArgs<object>> StringSearchClearSearchString
		{
			add
			{
				AddHandler(StringSearchClearSearchStringKey, value);
			}
			remove
			{
				RemoveHandler(StringSearchClearSearchStringKey, value);
			}
		}

		internal static event EventHandler<ModelEventArgs<object>> PreviewStringSearchClearSearchString
		{
			add
			{
				AddPreviewHandler(StringSearchClearSearchStringKey, value);
			}
			remove
			{
				RemovePreviewHandler(StringSearchClearSearchStringKey, value);
			}
		}

		#endregion

		#region StringSearchCustomButtonClick

		/// <summary>
		/// Wraps the object payload in ModelEventArgs&lt;object&gt; and raises under
		/// StringSearchCustomButtonClickKey.
		/// </summary>
		public static void OnStringSearchCustomButtonClick(object sender, object e)
		{
			RaiseEvent(StringSearchCustomButtonClickKey, "StringSearchCustomButtonClick", sender, new ModelEventArgs<object>(e));
		}

		/// <summary>
		/// A RoutedEventArgs argument or a literal null resolves to this overload and goes through
		/// RaiseRoutedEvent&lt;object&gt;.
		/// </summary>
		public static void OnStringSearchCustomButtonClick(object sender, RoutedEventArgs e)
		{
			RaiseRoutedEvent<object>(StringSearchCustomButtonClickKey, "StringSearchCustomButtonClick", sender, e);
		}

		/// <summary>
		/// Raises under StringSearchCustomButtonClickKey with RoutedEventArgsEmpty and no payload.
		/// </summary>
		public static void OnStringSearchCustomButtonClick(object sender)
		{
			RaiseEvent(StringSearchCustomButtonClickKey, "StringSearchCustomButtonClick", sender, RoutedEventArgsEmpty);
		}

		#endregion

		#endregion
	}
}
