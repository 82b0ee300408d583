/*
 * Tells whether two users, or a team and a user, belong to the same waiter team; any null argument
 * gives false.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;

namespace Brarovo.CashServer.Services.Helpers
{
    public static class WaiterTeamHelper
    {
        public static bool IsSameWaiterTeam(IUser left, IUser right)
        {
            if (left == null || right == null)
            {
                return false;
            }

            return IsSameWaiterTeam(left.TryGetWaiterTeam(), right);
        }

        public static bool IsSameWaiterTeam(IWaiterTeam team, IUser user)
        {
            if (team == null || user == null)
            {
                return false;
            }

            // Two users who both have no team compare false, because the null team is rejected
            // above.
            return team == user.TryGetWaiterTeam();
        }
    }
}
