using System;
using Brarovo.Framework.Common.CardProcessor;

namespace Brarovo.CashServer.Services.Data.CardParsers
{
    /// <summary>
    /// A swiped card that identified exactly one employee to authorize.
    /// </summary>
    public sealed class AuthCard : ICardInfo
    {
        public AuthCard(IUser user)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }
            User = user;
        }

        public IUser User { get; }
    }
}
