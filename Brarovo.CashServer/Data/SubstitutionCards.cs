/*
 * Single root entity mapping each user to a substitution card and comment, with a reverse lookup
 * from a card string to its user. SubstitutionCardInfo is the immutable value stored per user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data
{
    [FrontRootEntity]
    public sealed class SubstitutionCards : SynchronizedFrontEntity
    {
        private ICloneableDictionary<IUser, SubstitutionCardInfo> substitutionCard =
            new CloneSafeSynchronizedDictionary<IUser, SubstitutionCardInfo>();

        public static readonly Guid InstanceId = new Guid("2b64db10-5996-11de-8a39-0800200c9a66");

        public SubstitutionCards() : base(InstanceId) { }

        public IDictionary<IUser, SubstitutionCardInfo> SubstitutionCard => substitutionCard;

        /// <summary>
        /// Linear scan over all users, comparing card strings ordinally and with case mattering. It
        /// returns the first match or null. If several users share a card, the key order decides
        /// which one comes back. A null card matches a user whose card is also null.
        /// </summary>
        public IUser GetUserBySubstitutionCard(string substCard) =>
            substitutionCard.Keys.FirstOrDefault(user =>
                string.Equals(substitutionCard[user].SubstitutionCard, substCard, StringComparison.Ordinal));
    }

    /// <summary>
    /// Immutable: both fields are set only by the constructor. The parameterless constructor leaves
    /// them null.
    /// </summary>
    [DataClass("SubstitutionCardInfo")]
    public sealed class SubstitutionCardInfo : ISubstitutionCardInfo
    {
        private readonly string substitutionCard;
        private readonly string substitutionComment;

        public string SubstitutionCard => substitutionCard;

        public string SubstitutionComment => substitutionComment;

        public SubstitutionCardInfo()
        {
        }

        public SubstitutionCardInfo(string substitutionCard, string substitutionComment)
        {
            this.substitutionCard = substitutionCard;
            this.substitutionComment = substitutionComment;
        }
    }
}
