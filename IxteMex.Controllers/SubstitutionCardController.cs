/*
 * Runs a four-step wizard that gives an employee a substitution card: pick the employee, read the
 * new card or key, enter a comment, then confirm with a user who holds CAN_SUBSTITUTE_CARD. UI
 * events from Events move currentSubstitutionStep up and down. WizardStepChanged opens the
 * card-reader, key-lock and confirm-card subscriptions only while their step is shown. Handlers
 * that change the model call UpdateNextStepAvailable, which recomputes whether Next is enabled
 * from the current step's rule. Moving past step 4 registers the card and leaves the screen, and
 * allUsers caches users so that a user's own card can be rejected.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.CardParsers;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Common.Localization;
using Brarovo.Data;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.MessageBox;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using Brarovo.Framework.Common.CardProcessor;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers
{
	internal sealed class SubstitutionCardController : Controller, ISubstitutionCardController
	{
		private readonly ISubstitutionCardModel model;
		private readonly IInputObservable inputEvents;
		/// <summary>
		/// Next on the last step raises currentSubstitutionStep to MaxStepNumber + 1 (5), which is
		/// the signal to register the card; no rule in UpdateNextStepAvailable matches 5.
		/// </summary>
		private const int MaxStepNumber = 4;
		private const int StepChooseUser = 1;
		private const int StepChooseCard = 2;
		private const int StepAddComment = 3;
		private const int StepConfirmSubstitution = 4;

		private IDisposable keyInsertedSubscription;
		private IDisposable cardRolledSubscription;
		private IDisposable confirmCardSubscription;
		/// <summary>
		/// Starts on StepChooseUser; the Prev and Next handlers move it one place at a time, and
		/// Reset puts it straight back to 1.
		/// </summary>
		private int currentSubstitutionStep = 1;

		/// <summary>
		/// Cache of non-deleted users, refilled on every batch change to IUser server entities and
		/// used by GetUserWithAuthCard to find whose own card a number is.
		/// </summary>
		private readonly EntityObservableSet<IUser> allUsers = new EntityObservableSet<IUser>();

		public SubstitutionCardController([NotNull] ISubstitutionCardModel model, [NotNull] IInputObservable inputEvents)
		{
			if (inputEvents == null) throw new ArgumentNullException("inputEvents");
			this.model = model;
			this.inputEvents = inputEvents;
			// The subscription keeps the cache in step with later user changes; the direct call
			// below fills it now.
			SubscribeOnBatchServerEntityChange<IUser>(UpdateAllUsers);
			UpdateAllUsers();

			Events.ChooseEmployeeToSubstitute += Events_ChooseEmployeeToSubstitute;
			Events.NextSubstitutionStep += Events_NextSubstitutionStep;
			Events.PrevSubstitutionStep += Events_PrevSubstitutionStep;
			Events.ConfirmSubstitution += Events_ConfirmSubstitution;
			Events.SubstitutionCommentChanged += Events_SubstitutionCommentChanged;

			// In the initial state on step 1, Next stays disabled until an employee is chosen.
			UpdateNextStepAvailable();
			UpdatePrevStepAvailable();
		}

		private void UpdateAllUsers()
		{
			allUsers.Set(Services.ServerEntities.GetAllNotDeleted<IUser>());
		}

		private void Events_SubstitutionCommentChanged(object sender, RoutedEventArgs e)
		{
			UpdateNextStepAvailable();
		}

		private void Events_ConfirmSubstitution(object sender, RoutedEventArgs e)
		{
			if (Services.CurrentUser.ActiveSession == null) return;
			// Fingerprint sessions get the roll-up dialog that can accept another allowed user,
			// and other sessions get the plain permission check; a null result ends the handler
			// without changes.
			var authData = Services.CurrentUser.ActiveSession.AuthType == AuthType.FingerPrint
				? MessageBox.ShowRollUpForPermissionCheckOrAllowedUser(Permission.CAN_SUBSTITUTE_CARD, null,
					CommonLocalResources.RequireRightConfirmation, string.Empty, Permission.CAN_SUBSTITUTE_CARD.GetLocalName())
				: MessageBox.ShowCheckPermission(Permission.CAN_SUBSTITUTE_CARD);
			if (authData == null) return;
			CheckAuthData(authData.User);
		}

		/// <summary>
		/// Проверить прав пользователя на подмену карт.
		/// </summary>
		private void CheckAuthData(IUser authUser)
		{
			if (authUser == null) return;
			// A user without the permission is ignored, and any earlier auth user stays in the
			// model.
			if (!authUser.Allowed(Permission.CAN_SUBSTITUTE_CARD)) return;
			model.SubstitutionAuthUser = authUser;
			UpdateNextStepAvailable();
		}

		private void Events_PrevSubstitutionStep(object sender, RoutedEventArgs e)
		{
			// From steps 2 to 5, Back only moves the wizard; from step 1, it leaves the screen
			// instead.
			if (currentSubstitutionStep > StepChooseUser)
			{
				currentSubstitutionStep--;
				WizardStepChanged(prevStep: currentSubstitutionStep + 1, curStep: currentSubstitutionStep);
				UpdatePrevStepAvailable();
				UpdateNextStepAvailable();
			}
			else if (currentSubstitutionStep == StepChooseUser)
			{
				ViewManager.NavigateBack();
			}
		}

		private void Events_NextSubstitutionStep(object sender, RoutedEventArgs e)
		{
			// From step 4 this raises the step to 5, and WizardStepChanged(4, 5) drops the
			// confirm-card subscription before the card is registered below.
			if (currentSubstitutionStep <= MaxStepNumber)
			{
				currentSubstitutionStep++;
				WizardStepChanged(prevStep: currentSubstitutionStep - 1, curStep: currentSubstitutionStep);
				UpdateNextStepAvailable();
				UpdatePrevStepAvailable();
			}

			if (currentSubstitutionStep == MaxStepNumber + 1)
			{
				// The employee is checked again at this point, since a card may have been assigned
				// since the choice; in that case nothing is added and no event is fired, but the
				// screen is still left below.
				if (Services.SubstitutionCards.UserHasSubstitutionCard(model.EmployeeToSubstitute))
				{
					MessageBox.ShowError(String.Format(CommonLocalResources.CardAlreadySubstituted, model.SubstitutionCard,
						model.EmployeeToSubstitute.Name));
				}
				else
				{
					Services.SubstitutionCards.AddSubstitutionCard(model.EmployeeToSubstitute, model.SubstitutionCard, model.SubstitutionComment);
					Services.FrontEvents.FireSubstitutionCardRegistered(model.SubstitutionAuthUser, model.EmployeeToSubstitute, model.SubstitutionCard, model.SubstitutionComment);
				}

				// Fingerprint sessions end by locking the UI; other sessions return to the
				// previous view.
				if (Services.CurrentUser.ActiveSession.AuthType == AuthType.FingerPrint)
				{
					ViewManager.LockUI();
				}
				else
				{
					ViewManager.NavigateBack();
				}
			}
		}

		private void Events_ChooseEmployeeToSubstitute(object sender, RoutedEventArgs e)
		{
			ShowEmployeeDialog();
		}

		private void ShowEmployeeDialog()
		{
			// The search offers only employees who already have a card of their own and whose main
			// role can work by a substituted card.
			var result = Controllers.GetUserOperation()
				.SearchUser(user => !user.Card.IsEmpty() && user.IsEmployee && user.MainRole.CanWorkBySubstitutedCard,
					CommonLocalResources.ChooseEmployeeForSubstitution);
			// A cancelled search or a false CheckSelectedWaiter keeps the previous employee; Next
			// is recomputed either way.
			if (result != null && CheckSelectedWaiter(result.User))
				model.EmployeeToSubstitute = result.User;

			UpdateNextStepAvailable();
		}

		/// <summary>
		/// Returns true when the employee may take a new card, and true at once if they have no
		/// substitution card. Otherwise the old card is removed only after the user agrees, and,
		/// with a personal session open, only after that session closes without error. Cancel or a
		/// failed close returns false and keeps the old card.
		/// </summary>
		private bool CheckSelectedWaiter(IUser selectedWaiter)
		{
			if (!Services.SubstitutionCards.UserHasSubstitutionCard(selectedWaiter))
				return true;

			bool result;
			if (Services.Users.HasPersonalSession(selectedWaiter))
			{
				result = MessageBox.ShowOkCancel(
					String.Format(SubstitutionCardLocalResources.ConfirmClosePersonalSessionAndRemoveSubstCard,
						selectedWaiter.Name));

				if (result)
				{
					string error = null;
					try
					{
						// ExecuteWithProgressBar returning false and a BrarovoException both stop
						// the process with an error, and the old card is left in place.
						result = result && ViewManager.ExecuteWithProgressBar(() => Services.Users.ClosePersonalSession(selectedWaiter, DateTime.Now, true),
							String.Format(SubstitutionCardLocalResources.ClosingPersonalSession, selectedWaiter.Name));
						if (!result)
							error = String.Format(CommonLocalResources.CannotClosePersonalSession, selectedWaiter.Name);
					}
					catch (Brarovo.Framework.Common.BrarovoException e)
					{
						Log.Error("Cannot close personal session.", e);
						result = false;
						error = String.Format(CommonLocalResources.CannotClosePersonalSession + "\n" + e.Message, selectedWaiter.Name);
					}

					// On failure the error is shown and false is returned before
					// RemoveSubstitutionCard is reached.
					if (!result)
					{
						MessageBox.ShowError(error);
						return result;
					}
				}
			}
			else
			{
				result = MessageBox.ShowOkCancel(String.Format(CommonLocalResources.ConfirmAssignNewSubstCard, selectedWaiter.Name),
					CommonUILocalResources.Attention);
			}

			if (result)
				Services.SubstitutionCards.RemoveSubstitutionCard(selectedWaiter);

			return result;
		}

		/// <summary>
		/// Next rules per step: step 1 needs an employee. Step 2 needs a card number that is not
		/// any user's own card. Step 3 needs a comment with a non-space character, so "  " fails.
		/// Step 4 needs an auth user holding CAN_SUBSTITUTE_CARD. Any other step, such as 5, leaves
		/// it false.
		/// </summary>
		private void UpdateNextStepAvailable()
		{
			var availableForStep = false;
			switch (currentSubstitutionStep)
			{
				case StepChooseUser:
					availableForStep = model.EmployeeToSubstitute != null;
					break;
				case StepChooseCard:
					availableForStep = !String.IsNullOrEmpty(model.SubstitutionCard) &&
					                   GetUserWithAuthCard(model.SubstitutionCard) == null;
					break;
				case StepAddComment:
					availableForStep = !String.IsNullOrWhiteSpace(model.SubstitutionComment);
					break;
				case StepConfirmSubstitution:
					availableForStep = model.SubstitutionAuthUser != null &&
					                   model.SubstitutionAuthUser.Allowed(Permission.CAN_SUBSTITUTE_CARD);
					break;
			}

			model.IsNextStepAvailable = availableForStep;
		}

		private IUser GetUserWithAuthCard(string cardNum)
		{
			if (String.IsNullOrEmpty(cardNum))
				return null;

			// Ordinal, case-sensitive match against each cached user's NonSubstitutedCard, so "A1"
			// does not match "a1"; the first match wins.
			return allUsers.FirstOrDefault(u => u.NonSubstitutedCard != null &&
			                                    String.Equals(u.NonSubstitutedCard, cardNum, StringComparison.Ordinal));
		}

		private void UpdatePrevStepAvailable()
		{
			// The step never goes below 1, so this is true on every step; Back on step 1 leaves
			// the screen rather than being disabled.
			model.IsPreviousStepAvailable = currentSubstitutionStep > 0;
		}

		private void WizardStepChanged(int prevStep, int curStep)
		{
			// Steps change by one, so the card subscriptions open on entering step 2 and close on
			// leaving it for 1 or 3; the confirm-card subscription follows step 4 the same way.
			if (curStep == StepChooseCard)
			{
				cardRolledSubscription = inputEvents.SubscribeToCardRolled(OnCardRolledEvent, "substitution", 100);

				if (Services.KeyLockProcessor.IsActive)
				{
					// Regular and free key inserts both reach OnKeyInsertedEvent as candidate card
					// numbers, and only while the key-lock device is active.
					keyInsertedSubscription = Observable.Merge(Services.KeyLockProcessor.KeyInserted,
							Services.KeyLockProcessor.FreeKeyInserted)
						.Subscribe(OnKeyInsertedEvent);
				}
			}
			else if (prevStep == StepChooseCard)
			{
				cardRolledSubscription.Dispose();
				keyInsertedSubscription?.Dispose();
			}

			if (curStep == StepConfirmSubstitution)
			{
				confirmCardSubscription = inputEvents.SubscribeToCardRolled(OnConfirmCardEvent, "auth", 100);
			}
			else if (prevStep == StepConfirmSubstitution)
			{
				confirmCardSubscription.Dispose();
			}
		}

		private void OnConfirmCardEvent(object sender, CardRolledEventArgs arg)
		{
			// On step 4 only auth cards are expected, and any other card info throws instead of
			// being skipped.
			if (arg == null || !(arg.CardInfo is AuthCard))
				throw new ArgumentException("ICardInfo isn't valid");

			CheckAuthData(((AuthCard)arg.CardInfo).User);
		}

		private void OnCardRolledEvent(object sender, CardRolledEventArgs arg)
		{
			if (arg == null || !(arg.CardInfo is SubstitutionCard))
				throw new ArgumentException("ICardInfo isn't valid");

			var substitutionCard = (SubstitutionCard)arg.CardInfo;
			// An empty number is ignored. A number already used as someone's substitution card, or
			// one that is a user's own card, shows an error. In each of these cases the card
			// chosen earlier stays in the model.
			if (String.IsNullOrEmpty(substitutionCard.Card))
				return;

			var phantom = Services.SubstitutionCards.GetUserBySubstitutionCard(substitutionCard.Card);
			if (phantom != null)
			{
				MessageBox.ShowError(String.Format(CommonLocalResources.CardAlreadySubstituted, substitutionCard.Card, phantom.Name));
				return;
			}
			var normalUser = GetUserWithAuthCard(substitutionCard.Card);
			if (normalUser != null)
			{
				MessageBox.ShowError(String.Format(CommonLocalResources.CardIsLocal, normalUser.Name));
				return;
			}

			model.SubstitutionCard = substitutionCard.Card;
			UpdateNextStepAvailable();
			UpdatePrevStepAvailable();
		}

		private void OnKeyInsertedEvent(KeyStatusUpdatedEventArgs arg)
		{
			if (arg == null) throw new ArgumentNullException("arg");

			// Unlike a rolled card, a key clears the chosen card and disables Next before any
			// check, so a failed or rejected key leaves no card selected.
			model.SubstitutionCard = null;
			model.IsNextStepAvailable = false;

			// A key-lock failure shows an error and stops; the duplicate-key cases below only
			// warn.
			if (arg.UserAuthorizationFailReason == UserAuthorizationFailReason.KeyLockFailed)
			{
				MessageBox.ShowError(OrderScreenLocalResources.ErrorKeyLockDevice);
				return;
			}

			var substitutionCard = arg.KeyNumber;
			if (String.IsNullOrEmpty(substitutionCard))
				return;

			var phantom = Services.SubstitutionCards.GetUserBySubstitutionCard(substitutionCard);
			if (phantom != null)
			{
				MessageBox.ShowWarning(String.Format(CommonLocalResources.KeyAlreadySubstituted, substitutionCard, phantom.Name));
				return;
			}
			var normalUser = GetUserWithAuthCard(substitutionCard);
			if (normalUser != null)
			{
				MessageBox.ShowWarning(String.Format(CommonLocalResources.KeyIsBusy, normalUser.Name));
				return;
			}

			model.SubstitutionCard = substitutionCard;
			UpdateNextStepAvailable();
			UpdatePrevStepAvailable();
		}

		public void AfterInitialize()
		{
			// The employee search opens as soon as the screen is ready, so step 1 starts with the
			// search dialog.
			ShowEmployeeDialog();
		}

		public void Reset()
		{
			// Any step subscriptions that are open are disposed here.
			WizardStepChanged(prevStep: currentSubstitutionStep, curStep: StepChooseUser);
			currentSubstitutionStep = StepChooseUser;
			model.ResetModel();
		}

		/// <summary>
		/// Only the subscription of the step being shown is open at this point, so only that one is
		/// disposed; the key subscription is disposed in every case.
		/// </summary>
		protected override void DisposeCore()
		{
			base.DisposeCore();
			if (currentSubstitutionStep == StepChooseCard)
			{
				cardRolledSubscription?.Dispose();
			}
			else if (currentSubstitutionStep == StepConfirmSubstitution)
			{
				confirmCardSubscription?.Dispose();
			}

			keyInsertedSubscription?.Dispose();
		}
	}
}
