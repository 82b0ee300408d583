/*
 * Turns a magnetic card swipe into an employee login card by matching track 2 against users' card
 * numbers. The constructor tracks whether the application is active, and Parse refuses swipes
 * while it is inactive unless configuration allows them.
 */
using System;
using System.Linq;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.CardParsers;
using Brarovo.Framework.Common.CardProcessor;
using Brarovo.Framework.Common.Core.Services;
using JetBrains.Annotations;
using IxteMex.Common.Core.CardParser;

namespace IxteMex.Common.Ui.Core.AuthCardParser
{
    /// <summary>
    /// Разбирает карту авторизации сотрудника по второй дорожке.
    /// </summary>
    public sealed class AuthCardParser : BaseCardParser
    {
        private bool isActive = true;

        public AuthCardParser()
        {
            // Without a current Application no events are hooked, so isActive stays true and the
            // inactive check never blocks.
            if (Application.Current != null)
            {
                Application.Current.Activated += Current_Activated;
                Application.Current.Deactivated += Current_Deactivated;
            }
        }

        private void Current_Deactivated(object sender, EventArgs e)
        {
            isActive = false;
        }

        private void Current_Activated(object sender, EventArgs e)
        {
            isActive = true;
        }

        [NotNull, PublicAPI]
        public override string CardType
        {
            get { return "auth"; }
        }

        [CanBeNull, PublicAPI]
        public override ICardInfo Parse(MagnetTrackData trackData)
        {
            // Rejection needs both conditions: the application is inactive and the setting is off.
            if (!isActive && !Services.Config.AllowLoginWithInactiveApplication)
                return null;

            var cardNumber = trackData.Track2;

            if (String.IsNullOrEmpty(cardNumber))
                return null;

            var usersToAuthorize = Services.Users.SearchUserToAuthorize(user => user.Card == cardNumber);

            // Exactly one match is required: no match throws CardNotFound, and two or more users
            // with the same card throw AmbiguousCardNumber.
            switch (usersToAuthorize.Count)
            {
                case 0:
                    throw new CardParserException(UserAuthorizationFailReason.CardNotFound);
                case 1:
                    var userToAuthorize = usersToAuthorize.Single();
                    return new AuthCard(userToAuthorize);
                default:
                    throw new CardParserException(UserAuthorizationFailReason.AmbiguousCardNumber);
            }
        }
    }
}
