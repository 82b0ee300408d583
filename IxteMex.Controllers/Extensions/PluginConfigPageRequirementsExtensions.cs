/*
 * Tells whether the current user's session state meets a set of requirement flags. PersonalSession
 * needs a personal session for the active user. CafeSession needs all cafe sessions open plus a
 * personal session. No flags gives true.
 */
using Brarovo.CashServer.Services;

namespace IxteMex.Controllers.Extensions
{
    /// <summary>
    /// методы расширения для <see cref="PluginConfigPageRequirements"/>
    /// </summary>
    public static class PluginConfigPageRequirementsExtensions
    {
        /// <summary>
        /// Удовлетворяет ли настоящий пользователь заданным условиям
        /// </summary>
        public static bool IsMatch(this PluginConfigPageRequirements requirements)
        {
            var currentUser = ServiceFactory.Instance.CurrentUser.ActiveSession.User;

            // Flags are tested by masking, so a value with both flags set must pass both checks.
            if ((requirements & PluginConfigPageRequirements.PersonalSession) == PluginConfigPageRequirements.PersonalSession)
            {
                if (!ServiceFactory.Instance.Users.HasPersonalSession(currentUser))
                {
                    return false;
                }
            }

            if ((requirements & PluginConfigPageRequirements.CafeSession) == PluginConfigPageRequirements.CafeSession)
            {
                if (!ServiceFactory.Instance.CafeSessions.IsAllCafeSessionsOpen ||
                    !ServiceFactory.Instance.Users.HasPersonalSession(currentUser))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
