/*
 * Pairs a user with the cash rest they entered. Both are set once by the constructor into readonly
 * fields and exposed through get-only properties.
 */
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Data
{
    public sealed class UncompleteRecalculateInfo : IUncompleteRecalculateInfo
    {
        private readonly IUser user;

        private readonly decimal enteredCashRest;

        public UncompleteRecalculateInfo(
            IUser user,
            decimal enteredCashRest)
        {
            this.user = user;
            this.enteredCashRest = enteredCashRest;
        }

        public IUser User => user;
        public decimal EnteredCashRest => enteredCashRest;
    }
}
