/*
 * Binds users to substitution cards and their comments, all stored in one SubstitutionCards front
 * entity that maps each user to its card info. Writes fetch the singleton through the property and
 * save it only after a change. The single-user lookup goes through a static cache that keeps the
 * entity once found, while the other methods fetch it anew each time. GetSessionCloseComment turns
 * a user's card and comment into a localized text.
 */
using System;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    ///     Методы для управления подстновочными картами
    /// </summary>
    internal sealed class SubstitutionCardService : ServiceBase, ISubstitutionCardService
    {
        private IEntitiesManager entitiesManager;

        /// <summary>
        /// Fetched anew on each access, unlike the cached copy that TryGetSubstitutionCards
        /// returns.
        /// </summary>
        private SubstitutionCards SubstitutionCards
        {
            get
            {
                return entitiesManager.FrontEntities.GetSingleton<SubstitutionCards>();
            }
        }

        public SubstitutionCardService(IEntitiesManager entitiesManager, IServiceProvider serviceProvider)
            : base(serviceProvider, null)
        {
            this.entitiesManager = entitiesManager;
        }

        /// <summary>
        /// Returns the FrontEntity of SubstitutionCards. It will be null if SubstitutionCards are not stored.
        /// </summary>
        private SubstitutionCards TryGetSubstitutionCards()
        {
            // A null result is not cached, so lookups keep retrying until the entity exists. Once
            // found, the entity is reused for the rest of the process.
            if (cachedSubstitutionCards != null)
            {
                return cachedSubstitutionCards;
            }
            cachedSubstitutionCards = entitiesManager.FrontEntities.TryGetSingleton<SubstitutionCards>();
            return cachedSubstitutionCards;
        }

        /// <summary>
        /// Static, so it is shared by every instance of the service.
        /// </summary>
        private static SubstitutionCards cachedSubstitutionCards;

        /// <summary>
        ///     Получить подстановочную карту, привязанную к пользователю
        /// </summary>
        /// <param name="user">Пользователь</param>
        /// <returns>Подстановочная карта</returns>
        public ISubstitutionCardInfo GetUserSubstitutionCard(IUser user)
        {
            if (user == null) throw new ArgumentNullException(nameof(user));
            var substCards = TryGetSubstitutionCards();
            // With no stored entity there are no bindings. An unbound user also yields null,
            // because TryGetValue leaves result at its default.
            if (substCards == null)
                return null;

            SubstitutionCardInfo result;
            substCards.SubstitutionCard.TryGetValue(user, out result);
            return result;
        }

        /// <summary>
        ///     Добавить запись в реестр привязки подстановочных карт к пользователю
        /// </summary>
        /// <param name="user">Пользователь</param>
        /// <param name="substitutionCard">Подстановочная карта</param>
        /// <param name="substitutionComment">Комментарий к подстановочной карте</param>
        public void AddSubstitutionCard(IUser user, string substitutionCard, string substitutionComment)
        {
            if (user == null) throw new ArgumentNullException(nameof(user));
            var subsCards = SubstitutionCards;

            SubstitutionCardInfo result;
            // Each user holds at most one card, so a second add throws BrarovoException instead of
            // replacing the binding.
            if (subsCards.SubstitutionCard.TryGetValue(user, out result))
            {
                throw new BrarovoException(string.Format(
                    "User {0} already has substitutionCard №{1}", user.Name, result));
            }

            subsCards.SubstitutionCard.Add(
                user, new SubstitutionCardInfo(substitutionCard, substitutionComment));
            subsCards.Save();
        }

        /// <summary>
        ///     Удалить запись о подстановочной карте пользователя
        /// </summary>
        public void RemoveSubstitutionCard(IUser user)
        {
            if (user == null) throw new ArgumentNullException(nameof(user));

            var subsCards = SubstitutionCards;
            // Saves only when the user had a binding, so removing an unbound user writes nothing.
            if (subsCards.SubstitutionCard.Remove(user))
            {
                subsCards.Save();
            }
        }

        /// <summary>
        ///     Проверяет, есть ли у пользователя привязка к карте
        /// </summary>
        public bool UserHasSubstitutionCard(IUser user)
        {
            if (user == null) throw new ArgumentNullException(nameof(user));

            return SubstitutionCards.SubstitutionCard.ContainsKey(user);
        }

        public IUser GetUserBySubstitutionCard(string substCard)
        {
            return SubstitutionCards.GetUserBySubstitutionCard(substCard);
        }

        public string GetSessionCloseComment(IUser user)
        {
            var substitionCardInfo = GetUserSubstitutionCard(user);
            // A user without a card, or with an empty comment, gets an empty string rather than
            // null.
            if (substitionCardInfo == null || string.IsNullOrEmpty(substitionCardInfo.SubstitutionComment))
                return string.Empty;

            // Otherwise the localized format receives the card as its first argument and the
            // comment as its second.
            return string.Format(
                CommonLocalResources.SubstitutionCardCommentString,
                substitionCardInfo.SubstitutionCard,
                substitionCardInfo.SubstitutionComment);
        }
    }
}
