/*
 * Lets the user pick an employee in a string search popup, either with the OK button or by rolling
 * an authorization card. Both paths go through TrySelectUser, which closes the popup with the
 * choice only if the optional validation callback accepts it. A failed validation keeps the popup
 * open.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data.CardParsers;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.CardProcessor;
using IxteMex.Common.MessageBox;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers
{
    internal sealed class UserSearchCustomButtonController
        : StringSearchDefaultButtonController<UserSelectionResult, StringSearchModel<UserSelectionResult>>
    {
        [NotNull] private readonly Func<UserSelectionResult, ValidationResult> validationCallback;

        public UserSearchCustomButtonController(
            [NotNull] IPopup popup,
            [NotNull] IStringSearchModel<UserSelectionResult, StringSearchModel<UserSelectionResult>> model,
            [NotNull] IInputObservable inputEvents,
            Func<UserSelectionResult, ValidationResult> validationCallback)
            : base(model, popup)
        {
            if (inputEvents == null)
                throw new ArgumentNullException("inputEvents");

            // The callback is stored without a null check. A null callback makes TrySelectUser
            // accept any selection.
            this.validationCallback = validationCallback;

            AddDisposable(inputEvents.SubscribeToCardRolled(OnUserCardRolled, "auth", 100));
        }

        protected override void OnStringSearchOkButtonClick()
        {
            TrySelectUser(this.Model.SelectedItem.Matches.Object);
        }

        private void OnUserCardRolled(object sender, CardRolledEventArgs e)
        {
            var userCard = e.CardInfo as AuthCard;
            if (userCard == null)
                return;

            var user = userCard.User;
            // A card whose user is not among the popup's source items is ignored, so a card cannot
            // pick someone outside the offered list.
            if (!Model.SourceItems.Any(r => r.User.Equals(user)))
                return;

            TrySelectUser(new UserSelectionResult(user) { SelectedByCardRolling = true });
        }

        private void TrySelectUser(UserSelectionResult userSelectionResult)
        {
            if (validationCallback != null)
            {
                var validateResult = validationCallback(userSelectionResult);
                // A failure with an empty message stays silent. Otherwise the message is shown,
                // titled with the result's Title, or with the generic Attention text when Title is
                // empty. In both cases the method returns without closing the popup.
                if (validateResult.Success == false)
                {
                    if (!string.IsNullOrEmpty(validateResult.Message))
                    {
                        var title = validateResult.Title.IsNullOrEmpty() ? CommonUILocalResources.Attention : validateResult.Title;
                        MessageBox.ShowOk(validateResult.Message, title);
                    }

                    return;
                }
            }

            // Закрыть всплывающее окно
            ExitWithManualSelectedAnswer(userSelectionResult);
        }
    }
}
