using System;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Kitchen
{
    /// <summary>
    /// Комментарий к блюду в печатаемом чеке для кухни.
    /// </summary>
    [CashServerDataClass]
    public sealed class KitchenOrderProductItemComment : IKitchenOrderProductItemComment
    {
        #region Fields

        /// <summary>
        /// Содержимое комментария
        /// </summary>
        private readonly string comment;

        /// <summary>
        /// Удален ли комментарий.
        /// </summary>
        [DontSerializeIfDefaultValue]
        private readonly bool deleted;

        #endregion

        #region Constructors

        /// <summary>
        /// Parameterless constructor leaves comment null, although the public constructor rejects
        /// null.
        /// </summary>
        private KitchenOrderProductItemComment() { }

        public KitchenOrderProductItemComment(string comment, bool deleted)
        {
            // An empty string is accepted; only null is rejected.
            if (comment == null)
                throw new ArgumentNullException(nameof(comment));

            this.comment = comment;
            // A deleted comment is kept with its text, so the kitchen can still show what was
            // removed.
            this.deleted = deleted;
        }

        #endregion

        #region IKitchenOrderProductItemComment

        /// <summary>
        /// Содержимое комментария.
        /// </summary>
        public string Comment => comment;

        /// <summary>
        /// Удален ли комментарий.
        /// </summary>
        public bool Deleted => deleted;

        #endregion
    }
}
